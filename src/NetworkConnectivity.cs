/*
 * Keeps a single persistent instance across scene loads and reports whether a network route
 * exists.
 */
using UnityEngine;

public class NetworkConnectivity : MonoBehaviour
{
    public static NetworkConnectivity Instance { get; private set; }

    private void Awake()
    {

        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);

    }

    public bool IsInternetAvailable()
    {
        // True for any carrier or local-network reachability, even without actual internet access.
        return Application.internetReachability != NetworkReachability.NotReachable;
    }
}
