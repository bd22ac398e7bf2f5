/*
 * Unit tests that build the login scene the way the example host does, then drive frames, clicks,
 * key presses, permission answers, location fixes and network changes. Permissions, the location
 * device, PlayerPrefs and kept objects are static and outlive each test object. The constructor
 * therefore clears the pending dialog, the location grant and the device before it reloads and
 * builds the scene. Console output is captured so that tests can check logged messages.
 */
using UnityEngine;
using UnityEngine.Android;
using UnityEngine.EventSystems;
using Xunit;

// Each test builds the scene as the example does and runs frames through the player loop.
public class LoginSceneTests
{
    const string FineLocation = "android.permission.ACCESS_FINE_LOCATION";
    readonly StringWriter log = new();
    LoginScene scene;

    public LoginSceneTests()
    {
        // Debug.Log writes to Console, so this captures every message that the tests search with
        // Contains.
        Console.SetOut(log);
        // Answering false closes a dialog left pending by an earlier test without granting.
        Permission.Answer(false);
        Permission.Revoke(FineLocation);
        Input.location.isEnabledByUser = true;
        Input.location.Stop();
        // Clears the previous test's objects, except kept ones, before the new scene is built.
        PlayerLoop.Reload();
        scene = LoginScene.Build();
    }

    static void Run(int frames, float step = 1f / 60)
    {
        for (; frames > 0; frames--) PlayerLoop.Frame(step);
    }

    [Fact]
    public void Loader_TurnsClockwiseByTheSameAngleAtAnyFrameRate()
    {
        // Both runs cover 0.5 s of game time, 30 × 1/60 and then 15 × 1/30, so equal angles show
        // that the turn follows elapsed time, not the frame count.
        Run(30);
        var at60 = scene.spinner.transform.eulerAngles.Z;
        PlayerLoop.Reload();
        scene = LoginScene.Build();
        Run(15, 1f / 30);
        Assert.Equal(270, at60, 0.01);
        Assert.Equal(270, scene.spinner.transform.eulerAngles.Z, 0.01);
    }

    [Fact]
    public void LoginHoverEffects_SwapsOnEnterAndExit_AndLeavesAnUnassignedPairAlone()
    {
        Assert.True(scene.defaultObj.activeSelf);
        Assert.False(scene.glowObj.activeSelf);
        scene.loginButton.GetComponent<IPointerEnterHandler>().OnPointerEnter(new PointerEventData());
        Assert.False(scene.defaultObj.activeSelf);
        Assert.True(scene.glowObj.activeSelf);
        scene.loginButton.GetComponent<IPointerExitHandler>().OnPointerExit(new PointerEventData());
        Assert.True(scene.defaultObj.activeSelf);
        Assert.False(scene.glowObj.activeSelf);

        // Only defaultObj is set and glowObj is left null; after Load runs this component's Awake,
        // the hidden object must still be inactive.
        var hidden = new GameObject("Default");
        hidden.SetActive(false);
        LoginScene.Serialize(new GameObject("Button").AddComponent<LoginHoverEffects>(), "defaultObj", hidden);
        PlayerLoop.Load();
        Assert.False(hidden.activeSelf);
    }

    [Fact]
    public void NetworkConnectivity_OneInstanceOutlivesAReload_AndOnlyNotReachableIsOffline()
    {
        // A second reload and build in the same process, then one frame; Assert.Single requires
        // exactly one live NetworkConnectivity, and it must be Instance.
        PlayerLoop.Reload();
        LoginScene.Build();
        Run(1);
        Assert.Same(NetworkConnectivity.Instance, Assert.Single(UnityEngine.Object.FindObjectsOfType<NetworkConnectivity>()));

        // Only NotReachable counts as offline; carrier data and local area both count as online.
        Application.internetReachability = NetworkReachability.NotReachable;
        Assert.False(NetworkConnectivity.Instance.IsInternetAvailable());
        Application.internetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
        Assert.True(NetworkConnectivity.Instance.IsInternetAvailable());
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Assert.True(NetworkConnectivity.Instance.IsInternetAvailable());
    }

    [Fact]
    public void LocationManager_AsksUntilGranted_ThenStoresTheGrant_AndFollowsARevocation()
    {
        scene.locationManager.RequestLocationPermission();
        Assert.Equal(FineLocation, Permission.asked);
        // A frame with the dialog still unanswered must leave location disabled and no stored
        // grant.
        Run(1);
        Assert.False(scene.locationManager.isLocationEnabled);
        Assert.Equal(0, PlayerPrefs.GetInt("LocationPermission"));

        Permission.Answer(true);
        // After the grant, a second request takes the granted branch, logs it and stores 1.
        scene.locationManager.RequestLocationPermission();
        Assert.Contains("Location Permission Granted.", log.ToString());
        Assert.Equal(1, PlayerPrefs.GetInt("LocationPermission"));
        Assert.True(scene.locationManager.isLocationEnabled);

        Permission.Revoke(FineLocation);
        // One frame after the revocation, the manager must have noticed it and cleared both the
        // flag and the stored value.
        Run(1);
        Assert.Equal(0, PlayerPrefs.GetInt("LocationPermission"));
        Assert.False(scene.locationManager.isLocationEnabled);
    }

    [Fact]
    public void PlayerLocation_WaitsForTheGrant_ThenLogsOneFixAndStops()
    {
        // Three frames open the dialog but must not start the device before the grant.
        Run(3);
        Assert.Equal(FineLocation, Permission.asked);
        Assert.Equal(LocationServiceStatus.Stopped, Input.location.status);

        Permission.Answer(true);
        Run(1);
        Assert.Equal(LocationServiceStatus.Initializing, Input.location.status);
        // Fix moves the device from Initializing to Running; 120 frames give 2 s of game time for
        // PlayerLocation's waits before the log is checked.
        Input.location.Fix(48, 2);
        Run(120);
        Assert.Contains("Latitude: 48, Longitude: 2", log.ToString());
        Assert.Equal(LocationServiceStatus.Stopped, Input.location.status);
    }

    [Fact]
    public void PlayerLocation_WithLocationOffAFailingOrASilentDevice_LogsTheError()
    {
        // With the user's switch off, the grant alone must lead to the disabled error and leave
        // the device stopped.
        Input.location.isEnabledByUser = false;
        Run(1);
        Permission.Answer(true);
        Run(1);
        Assert.Contains("Location services are disabled.", log.ToString());
        Assert.Equal(LocationServiceStatus.Stopped, Input.location.status);

        Input.location.isEnabledByUser = true;
        scene.playerLocation.GetPlayerLocation();
        // Failing after the device has started sets status to Failed, which the waiting routine
        // must report.
        Input.location.Fail();
        Run(120);
        Assert.Contains("Failed to obtain location.", log.ToString());

        scene.playerLocation.GetPlayerLocation();
        // With no Fix and no Fail, the device stays Initializing; 700 frames, about 11.7 s, must
        // reach PlayerLocation's time-out.
        Run(700);
        Assert.Contains("Timed out initializing location services.", log.ToString());
        Assert.Equal(LocationServiceStatus.Stopped, Input.location.status);
        Assert.DoesNotContain("Latitude", log.ToString());
    }

    [Fact]
    public void KeyboardManager_OpensUsername_SwapsPanelsAndFocus_AndHidesAll()
    {
        // The first frame's Start must show the username panel only.
        Run(1);
        Assert.True(scene.usernamePanel.activeSelf);
        Assert.False(scene.passwordPanel.activeSelf);

        var login = scene.login;
        login.useCombined = true;
        // In combined mode, the password button must select and focus the combined password field.
        scene.keyboard.m_passwordKeyboard.onClick.Invoke();
        Assert.False(scene.usernamePanel.activeSelf);
        Assert.True(scene.passwordPanel.activeSelf);
        Assert.Same(login.combinedPasswordInput.gameObject, EventSystem.current.currentSelectedGameObject);
        Assert.True(login.combinedPasswordInput.isFocused);

        scene.keyboard.m_userNameKeyboard.onClick.Invoke();
        Assert.True(scene.usernamePanel.activeSelf);
        Assert.False(scene.passwordPanel.activeSelf);
        Assert.Same(login.combinedUsernameInput.gameObject, EventSystem.current.currentSelectedGameObject);
        Assert.True(login.combinedUsernameInput.isFocused);

        // Hiding must close both panels, unfocus both combined fields and clear the selection.
        scene.keyboard.HideAllKeyboards();
        Assert.False(scene.usernamePanel.activeSelf || scene.passwordPanel.activeSelf);
        Assert.False(login.combinedUsernameInput.isFocused || login.combinedPasswordInput.isFocused);
        Assert.Null(EventSystem.current.currentSelectedGameObject);
    }

    [Fact]
    public void KeyboardManager_CopiesTypedTextInCombinedModeOrOnAClick_MaskingThePasswordUnlessPreviewed()
    {
        var login = scene.login;
        login.useCombined = true;
        Run(1);
        scene.Type("ann");
        // In combined mode a frame copies the typed username into the combined field and the
        // preview.
        Run(1);
        Assert.Equal("ann", login.combinedUsernameInput.text);
        Assert.Equal("ann", login.finalUsernamePreview.text);

        scene.keyboard.m_passwordKeyboard.onClick.Invoke();
        scene.Type("pw1");
        Run(1);
        // The password panel is isPassword, so its field shows one '*' for each key, while the
        // combined field holds the real "pw1".
        Assert.Equal("***", login.passwordInput.text);
        Assert.Equal("pw1", login.combinedPasswordInput.text);
        Assert.Equal("***", login.finalPasswordPreview.text);

        login.showPasswordPreview = true;
        scene.Type("x");
        Run(1);
        Assert.Equal("pw1x", login.finalPasswordPreview.text);

        // With combined mode off, frames no longer copy, so "y" stays out of the combined field
        // until a button click syncs.
        login.useCombined = false;
        scene.Type("y");
        Run(1);
        Assert.Equal("pw1x", login.combinedPasswordInput.text);
        Assert.Equal("pw1x", login.finalPasswordPreview.text);

        login.showPasswordPreview = false;
        // The click syncs "pw1xy", and with the preview off its 5 characters show as "*****".
        scene.keyboard.m_userNameKeyboard.onClick.Invoke();
        Assert.Equal("pw1xy", login.combinedPasswordInput.text);
        Assert.Equal("*****", login.finalPasswordPreview.text);
    }
}
