/*
 * Waits until fine-location permission is granted, then starts the device location service and
 * logs one latitude/longitude reading. Start and GetPlayerLocation each begin their own
 * independent chain of coroutines, and the GPS coroutine stops the service after its reading.
 */
using UnityEngine;
using UnityEngine.Android;
using System.Collections;
public class PlayerLocation : MonoBehaviour
{
    void Start()
    {
        StartCoroutine(RequestLocationPermission());
    }
    public void GetPlayerLocation()
    {
        StartCoroutine(RequestLocationPermission());
    }

    IEnumerator RequestLocationPermission()
    {
        if (!Permission.HasUserAuthorizedPermission("android.permission.ACCESS_FINE_LOCATION"))
        {
            Debug.Log("Requesting location permission...");
            Permission.RequestUserPermission("android.permission.ACCESS_FINE_LOCATION");

            while (!Permission.HasUserAuthorizedPermission("android.permission.ACCESS_FINE_LOCATION"))
            {
                // Checks again once per frame, for as long as the permission is not granted.
                yield return null;
            }
        }

        Debug.Log("Location permission granted!");
        // Runs as a separate coroutine, so this one ends immediately.
        StartCoroutine(GetGPSLocation());
    }

    IEnumerator GetGPSLocation()
    {
        // The location service is not started when the user has location services switched off.
        if (!Input.location.isEnabledByUser)
        {
            Debug.LogError("Location services are disabled.");
            yield break;
        }

        Input.location.Start();
        // Up to ten one-second waits, so about ten seconds pass before the status checks below.
        int maxWait = 10;

        while (Input.location.status == LocationServiceStatus.Initializing && maxWait > 0)
        {
            yield return new WaitForSeconds(1);
            maxWait--;
        }

        if (Input.location.status == LocationServiceStatus.Initializing)
        {
            Debug.LogError("Timed out initializing location services.");
            Input.location.Stop();
            yield break;
        }

        if (Input.location.status == LocationServiceStatus.Failed)
        {
            Debug.LogError("Failed to obtain location.");
            yield break;
        }

        float latitude = Input.location.lastData.latitude;
        float longitude = Input.location.lastData.longitude;
        Debug.Log($"Latitude: {latitude}, Longitude: {longitude}");

        // Stopping after one reading releases the location service until the next request.
        Input.location.Stop();
    }

    string ExtractValue(string json, string start, string end)
    {
        int startIndex = json.IndexOf(start);
        if (startIndex == -1) return "Unknown";
        startIndex += start.Length;
        int endIndex = json.IndexOf(end, startIndex);
        // Returns the text between the first start marker and the next end marker. For example,
        // "a=5;b=7;" with "b=" and ";" gives startIndex 4+2=6, endIndex 7, result "7".
        return json.Substring(startIndex, endIndex - startIndex);
    }
}
