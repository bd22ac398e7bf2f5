/*
 * The host: does Unity's part for the login scene and no more. LoginScene.Build makes the scene
 * from the real classes; the program then reads a player's commands from standard input, one a
 * line, runs frames at a fixed step and prints what the screen shows after each command.
 */
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Android;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// Builds the login scene once, then reads standard input one line at a time until it ends, turning
// each command into what a player or the device would do: frames, pointer events, keyboard button
// clicks, key presses, toggles, permission answers, location fixes, network changes or a reload.
// After each command that parsed and ran, it prints three status lines drawn from the scene's
// objects and the engine's static state. An unknown command, or one whose arguments cannot be
// parsed, prints a message and skips the status lines. LoginScene.Build wires the components the
// way loading a scene would, and ends by running Awake through PlayerLoop.Load.
var scene = LoginScene.Build();
string line;
while ((line = Console.ReadLine()) != null)
{
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0) continue;
    // Reads the second word; a word other than "on" or "off" throws FormatException, and a missing
    // word throws IndexOutOfRangeException, so both end in "cannot read".
    bool On() => words[1] switch { "on" => true, "off" => false, _ => throw new FormatException() };
    try
    {
        switch (words[0])
        {
            // "run 30" steps 30 frames of 1/60 s each, which is half a second of game time; Start,
            // Update and waiting coroutines advance only inside these frames.
            case "run": for (int i = int.Parse(words[1]); i > 0; i--) PlayerLoop.Frame(1f / 60); break;
            // Sends a pointer-enter event to each handler on the button straight away, without
            // running a frame.
            case "hover": foreach (var h in scene.loginButton.GetComponents<IPointerEnterHandler>()) h.OnPointerEnter(new PointerEventData()); break;
            case "leave": foreach (var h in scene.loginButton.GetComponents<IPointerExitHandler>()) h.OnPointerExit(new PointerEventData()); break;
            case "username": scene.keyboard.m_userNameKeyboard.onClick.Invoke(); break;
            case "password": scene.keyboard.m_passwordKeyboard.onClick.Invoke(); break;
            // Takes everything after the command word, so inner spaces are kept: "type a b"
            // presses 'a', ' ' and 'b'.
            case "type": if (!scene.Type(line.Trim().Substring(4).Trim())) Console.WriteLine("no keyboard panel is open"); break;
            case "hide": scene.keyboard.HideAllKeyboards(); break;
            case "combined": scene.login.useCombined = On(); break;
            case "preview": scene.login.showPasswordPreview = On(); break;
            case "request": scene.locationManager.RequestLocationPermission(); break;
            case "locate": scene.playerLocation.GetPlayerLocation(); break;
            // A grant with no pending request grants nothing and only closes the dialog.
            case "grant": case "deny": Permission.Answer(words[0] == "grant"); break;
            case "revoke": Permission.Revoke("android.permission.ACCESS_FINE_LOCATION"); break;
            // Changes only the user's location switch; the device status stays as it is.
            case "location": Input.location.isEnabledByUser = On(); break;
            case "fix": Input.location.Fix(float.Parse(words[1]), float.Parse(words[2])); break;
            case "fail": Input.location.Fail(); break;
            case "network":
                // "carrier" picks the carrier network; any other word goes through On(), so
                // "network on" means local area network and "network off" means no network.
                Application.internetReachability = words[1] == "carrier" ? NetworkReachability.ReachableViaCarrierDataNetwork
                    : On() ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
                break;
            case "internet": Console.WriteLine($"internet available: {NetworkConnectivity.Instance.IsInternetAvailable()}"); break;
            // Reload keeps only objects marked by DontDestroyOnLoad, while permissions,
            // PlayerPrefs and the location device are static and carry over into the rebuilt
            // scene.
            case "reload": PlayerLoop.Reload(); scene = LoginScene.Build(); break;
            // continue skips the status lines, because nothing ran.
            default: Console.WriteLine($"unknown command: {line}"); continue;
        }
    }
    catch (Exception e) when (e is FormatException or IndexOutOfRangeException)
    {
        Console.WriteLine($"cannot read: {line}");
        continue;
    }
    var l = scene.login;
    // Shows the spinner's Z angle with at most two decimals, which Transform keeps within 0 to
    // 360.
    Console.WriteLine($"  spinner {scene.spinner.transform.eulerAngles.Z:0.##} deg | default {(scene.defaultObj.activeSelf ? "on" : "off")}, glow {(scene.glowObj.activeSelf ? "on" : "off")}"
        + $" | panel {(scene.usernamePanel.activeSelf ? "username" : scene.passwordPanel.activeSelf ? "password" : "none")}");
    Console.WriteLine($"  username '{l.usernameInput.text}' password '{l.passwordInput.text}' | combined '{l.combinedUsernameInput.text}' '{l.combinedPasswordInput.text}'"
        + $" | previews '{l.finalUsernamePreview.text}' '{l.finalPasswordPreview.text}' | selected {EventSystem.current.currentSelectedGameObject?.name ?? "none"}");
    // LocationPermission reads 0 until a value has been stored.
    Console.WriteLine($"  dialog {(Permission.asked == null ? "closed" : "asking")} | isLocationEnabled {scene.locationManager.isLocationEnabled}"
        + $" | LocationPermission {PlayerPrefs.GetInt("LocationPermission")} | location {Input.location.status} | NetworkConnectivity objects {UnityEngine.Object.FindObjectsOfType<NetworkConnectivity>().Length}");
}

public class LoginScene
{
    public GameObject spinner, loginButton, defaultObj, glowObj, usernamePanel, passwordPanel;
    public UserLoginManager login;
    public keyboardManager keyboard;
    public LocationManager locationManager;
    public PlayerLocation playerLocation;

    /// <summary>
    /// EventSystem is created first, so when Load runs Awake in creation order, the Awake that sets
    /// EventSystem.current comes before the Awake of each later object in the scene.
    /// </summary>
    public static LoginScene Build()
    {
        var s = new LoginScene();
        Make<EventSystem>("EventSystem");
        s.spinner = Make<Loader>("Spinner").gameObject;
        var hover = Make<LoginHoverEffects>("LoginButton");
        s.loginButton = hover.gameObject;
        // defaultObj and glowObj are private fields, so they are set through reflection, as scene
        // loading would.
        Serialize(hover, "defaultObj", s.defaultObj = new GameObject("Default"));
        Serialize(hover, "glowObj", s.glowObj = new GameObject("Glow"));

        var l = s.login = Make<UserLoginManager>("UserLoginManager");
        l.usernameInput = Make<TMP_InputField>("UsernameInput");
        l.passwordInput = Make<TMP_InputField>("PasswordInput");
        l.combinedUsernameInput = Make<TMP_InputField>("CombinedUsernameInput");
        l.combinedPasswordInput = Make<TMP_InputField>("CombinedPasswordInput");
        l.finalUsernamePreview = Make<TMP_Text>("FinalUsernamePreview");
        l.finalPasswordPreview = Make<TMP_Text>("FinalPasswordPreview");
        // Each keyboard panel is itself a KeyboardInputManager object, so showing a panel is what
        // Type later looks for.
        var usernameKeys = Make<KeyboardInputManager>("UsernameKeyboardPanel");
        usernameKeys.targetInput = l.usernameInput;
        // Only the password panel is handed to the login manager and marked isPassword, so
        // SyncToCombined reads its unmasked text.
        var passwordKeys = l.m_passwordKeyboardManager = Make<KeyboardInputManager>("PasswordKeyboardPanel");
        passwordKeys.targetInput = l.passwordInput;
        passwordKeys.isPassword = true;

        var k = s.keyboard = Make<keyboardManager>("KeyboardManager");
        k.m_userNameKeyboard = Make<Button>("UsernameKeyboardButton");
        k.m_passwordKeyboard = Make<Button>("PasswordKeyboardButton");
        k.m_UsernameKeyboardPanel = s.usernamePanel = usernameKeys.gameObject;
        k.m_PasswordKeyboardPanel = s.passwordPanel = passwordKeys.gameObject;
        k.loginManager = l;

        s.locationManager = Make<LocationManager>("LocationManager");
        s.playerLocation = Make<PlayerLocation>("PlayerLocation");
        Make<NetworkConnectivity>("NetworkConnectivity");
        // Runs Awake for the new components; Start waits for the first Frame.
        PlayerLoop.Load();
        return s;
    }

    // Presses text's keys on the open keyboard panel; false when no panel is open.
    public bool Type(string text)
    {
        // The username panel is checked first, so if both panels are active, the keys go to the
        // username field.
        var panel = new[] { usernamePanel, passwordPanel }.FirstOrDefault(p => p.activeSelf);
        if (panel == null) return false;
        var keys = panel.GetComponent<KeyboardInputManager>();
        foreach (var key in text) keys.OnKeyPressed(key.ToString());
        return true;
    }

    /// <summary>
    /// The GameObject constructor registers the object with PlayerLoop, so the component takes part
    /// in Load and Frame.
    /// </summary>
    static T Make<T>(string name) where T : MonoBehaviour, new() => new GameObject(name).AddComponent<T>();

    // Sets a private [SerializeField] field, as Unity does when it loads a scene.
    public static void Serialize(object component, string field, object value) =>
        component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, value);
}
