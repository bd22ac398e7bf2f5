/*
 * Holds the login scene's username and password fields, the combined fields and previews, and the
 * password keyboard. SyncToCombined copies the current username and password into the combined
 * fields and previews, bracketing each write with its isUpdating flag as keyboardManager does.
 */
using TMPro;
using UnityEngine;

public class UserLoginManager : MonoBehaviour
{
    [Header("Keyboard Inputs")]
    public TMP_InputField usernameInput, passwordInput;
    public KeyboardInputManager m_passwordKeyboardManager;

    [Header("Combined View")]
    public TMP_InputField combinedUsernameInput, combinedPasswordInput;
    public TMP_Text finalUsernamePreview, finalPasswordPreview;
    public bool useCombined, showPasswordPreview;

    [HideInInspector] public bool isUpdatingUsername, isUpdatingPassword;

    public void SyncToCombined()
    {
        if (usernameInput != null)
        {
            isUpdatingUsername = true;
            if (combinedUsernameInput != null) combinedUsernameInput.SetTextWithoutNotify(usernameInput.text);
            if (finalUsernamePreview != null) finalUsernamePreview.text = usernameInput.text;
            isUpdatingUsername = false;
        }

        if (passwordInput != null)
        {
            // The password keyboard shows '*' in passwordInput, so its actual text is read instead.
            string password = m_passwordKeyboardManager != null && m_passwordKeyboardManager.isPassword
                ? m_passwordKeyboardManager.GetActualText()
                : passwordInput.text;
            isUpdatingPassword = true;
            if (combinedPasswordInput != null) combinedPasswordInput.SetTextWithoutNotify(password);
            if (finalPasswordPreview != null)
                finalPasswordPreview.text = showPasswordPreview ? password : new string('*', password.Length);
            isUpdatingPassword = false;
        }
    }
}
