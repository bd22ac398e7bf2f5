/*
 * Requests Android fine-location permission on demand and mirrors the permission state into
 * isLocationEnabled and PlayerPrefs every frame.
 */
using UnityEngine;
using UnityEngine.Android;
public class LocationManager : MonoBehaviour
{
    [HideInInspector] public bool isLocationEnabled;
    public void RequestLocationPermission()
    {
        if (!Permission.HasUserAuthorizedPermission("android.permission.ACCESS_FINE_LOCATION"))
        {
            // The request is asynchronous, so the flag is not set here. Update picks up the grant
            // on a later frame.
            Permission.RequestUserPermission("android.permission.ACCESS_FINE_LOCATION");
        }
        else
        {
            Debug.Log("Location Permission Granted.");
            PlayerPrefs.SetInt("LocationPermission", 1);
            isLocationEnabled = true;
        }
    }

    void Update()
    {
        // Rechecked every frame, so a permission revoked in settings turns the flag off and stores
        // 0 in PlayerPrefs.
        if (Permission.HasUserAuthorizedPermission("android.permission.ACCESS_FINE_LOCATION"))
        {
            isLocationEnabled = true;
            PlayerPrefs.SetInt("LocationPermission", 1);
        }
        else
        {
            PlayerPrefs.SetInt("LocationPermission", 0);
            isLocationEnabled = false;
        }
    }
}
