/*
 * Switches an on-screen keyboard between a username panel and a password panel when either button
 * is clicked, and in the login manager's combined mode copies typed text into combined input
 * fields and previews. Start wires the buttons and opens the username panel. Every frame, Update
 * calls CheckForTextChanges, which compares each field against its cached last value and calls the
 * matching OnXTextChanged method only when the text differs. Those methods write into
 * loginManager's combined fields and previews, and they bracket the write with loginManager's
 * isUpdating flags.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class keyboardManager : MonoBehaviour
{
    /// <summary>
    /// Each button's click shows its own panel and hides the other one, so at most one panel is
    /// active after a click.
    /// </summary>
    public Button m_userNameKeyboard, m_passwordKeyboard;

    public GameObject m_UsernameKeyboardPanel, m_PasswordKeyboardPanel;
    
    [Header("Login Manager Reference")]
    public UserLoginManager loginManager;
    
    void Start()
    {
        // Listeners are added once and never removed.
        m_userNameKeyboard.onClick.AddListener(ShowUserNameKeyboard);
        m_passwordKeyboard.onClick.AddListener(ShowPasswordKeyboard);
        
        // Username keyboard default on (active), Password default off
        m_UsernameKeyboardPanel.SetActive(true);
        // Starting with the username panel open means the first keys go to the username.
        m_PasswordKeyboardPanel.SetActive(false);
        
        Debug.Log("KeyboardManager initialized - Username keyboard enabled by default");
    }
    
    void Update()
    {
        // Check for text changes while in combined mode
        if (loginManager != null && loginManager.useCombined)
        {
            // Polling only happens in combined mode, so the cached values go stale outside it, and
            // the first frame after combined mode turns on pushes any text that changed in the
            // meantime.
            CheckForTextChanges();
        }
    }

    void ShowUserNameKeyboard() 
    { 
        m_UsernameKeyboardPanel.SetActive(true); 
        m_PasswordKeyboardPanel.SetActive(false);
        
        // Sync with login manager when showing username keyboard
        if (loginManager != null)
        {
            // SyncToCombined runs whether or not combined mode is on; only the focusing below
            // depends on useCombined.
            loginManager.SyncToCombined();
            
            // Focus the combined username input field if in combined mode
            if (loginManager.useCombined && loginManager.combinedUsernameInput != null)
            {
                // Select makes the field the event system's selection, and ActivateInputField then
                // starts editing in it.
                loginManager.combinedUsernameInput.Select();
                loginManager.combinedUsernameInput.ActivateInputField();
                Debug.Log("Combined username input field activated and focused");
            }
        }
        Debug.Log("Username keyboard activated - Password keyboard disabled");
    }
    
    void ShowPasswordKeyboard() 
    { 
        m_PasswordKeyboardPanel.SetActive(true); 
        m_UsernameKeyboardPanel.SetActive(false);
        
        // Sync with login manager when showing password keyboard
        if (loginManager != null)
        {
            loginManager.SyncToCombined();
            
            // Focus the combined password input field if in combined mode
            if (loginManager.useCombined && loginManager.combinedPasswordInput != null)
            {
                loginManager.combinedPasswordInput.Select();
                loginManager.combinedPasswordInput.ActivateInputField();
                Debug.Log("Combined password input field activated and focused");
            }
        }
        Debug.Log("Password keyboard activated - Username keyboard disabled");
    }
    
    public void HideAllKeyboards()
    {
        // Hide both keyboards
        m_UsernameKeyboardPanel.SetActive(false);
        m_PasswordKeyboardPanel.SetActive(false);
        
        // Deactivate input fields ONLY when hiding keyboards
        if (loginManager != null && loginManager.useCombined)
        {
            if (loginManager.combinedUsernameInput != null)
            {
                // Editing stops only here, so switching between panels leaves the previously
                // focused field active.
                loginManager.combinedUsernameInput.DeactivateInputField();
            }
            if (loginManager.combinedPasswordInput != null)
            {
                loginManager.combinedPasswordInput.DeactivateInputField();
            }
            
            // Clear focus from any input field
            EventSystem.current.SetSelectedGameObject(null);
        }
        
        Debug.Log("All keyboards hidden and input fields deactivated");
    }
    
    void CheckForTextChanges()
    {
        // Check for username changes
        if (loginManager.usernameInput != null)
        {
            string currentUsernameText = loginManager.usernameInput.text;
            // The cache starts empty, so an empty field never fires, while text already present on
            // the first polled frame is pushed at once.
            if (currentUsernameText != lastUsernameText)
            {
                lastUsernameText = currentUsernameText;
                OnUsernameTextChanged(currentUsernameText);
            }
        }
        
        // Check for password changes
        if (loginManager.passwordInput != null)
        {
            string currentPasswordText = "";
            
            // Check if password keyboard is active and use its actual text
            if (loginManager.m_passwordKeyboardManager != null && loginManager.m_passwordKeyboardManager.isPassword)
            {
                // When the password keyboard manager reports isPassword, the text comes from
                // GetActualText instead of the input field's displayed text.
                currentPasswordText = loginManager.m_passwordKeyboardManager.GetActualText();
            }
            else
            {
                currentPasswordText = loginManager.passwordInput.text;
            }
            
            if (currentPasswordText != lastPasswordText)
            {
                lastPasswordText = currentPasswordText;
                OnPasswordTextChanged(currentPasswordText);
            }
        }
    }
    
    void OnUsernameTextChanged(string newText)
    {
        // Update the combined input field without triggering events
        if (loginManager.combinedUsernameInput != null && !loginManager.isUpdatingUsername)
        {
            loginManager.isUpdatingUsername = true;
            loginManager.combinedUsernameInput.SetTextWithoutNotify(newText);
            
            // Update username preview
            if (loginManager.finalUsernamePreview != null)
            {
                loginManager.finalUsernamePreview.text = newText;
                // ForceMeshUpdate rebuilds the TextMeshPro mesh now instead of waiting for the
                // next render.
                loginManager.finalUsernamePreview.ForceMeshUpdate();
            }
            
            loginManager.isUpdatingUsername = false;
        }
    }
    
    void OnPasswordTextChanged(string newText)
    {
        // Update the combined input field without triggering events
        if (loginManager.combinedPasswordInput != null && !loginManager.isUpdatingPassword)
        {
            loginManager.isUpdatingPassword = true;
            loginManager.combinedPasswordInput.SetTextWithoutNotify(newText);
            
            // Show/hide password preview based on setting
            if (loginManager.finalPasswordPreview != null)
            {
                if (loginManager.showPasswordPreview)
                {
                    loginManager.finalPasswordPreview.text = newText;
                }
                else
                {
                    // Masks by length only: "abc12" becomes "*****", five asterisks.
                    loginManager.finalPasswordPreview.text = new string('*', newText.Length);
                }
                loginManager.finalPasswordPreview.ForceMeshUpdate();
            }
            
            loginManager.isUpdatingPassword = false;
        }
    }
    
    // Track previous text values to detect changes
    private string lastUsernameText = "";
    /// <summary>
    /// These caches hold the last text pushed to the combined fields and the previews.
    /// </summary>
    private string lastPasswordText = "";
}
