/*
 * Starts the device location service once and lets callers poll it through a static instance. Each
 * poll copies the latest coordinates into PlayerPrefs and reports whether a usable fix exists.
 */
using UnityEngine;

public class LatLongUnity : MonoBehaviour
{

    public static LatLongUnity Instance;
    // Use this for initialization
    void Start()
    {
        Instance = this;
        Input.location.Start();

    }

    public bool GetLatLong()
    {
        // First, check if user has location service enabled
        if (!Input.location.isEnabledByUser)
        {

            return false;
        }

        // Location service failed
        if (Input.location.status == LocationServiceStatus.Failed)
        {

            return false;
        }


        print("Location: " + Input.location.lastData.latitude + " " + Input.location.lastData.longitude + " " + Input.location.lastData.altitude + " " + Input.location.lastData.horizontalAccuracy + " " + Input.location.lastData.timestamp);
        PlayerPrefs.SetString("Latitude", Input.location.lastData.latitude.ToString());
        PlayerPrefs.SetString("Longitude", Input.location.lastData.longitude.ToString());
        // A zero latitude or longitude counts as no fix, and the service keeps running so that a
        // later call can succeed.
        if (Input.location.lastData.latitude == 0 || Input.location.lastData.longitude == 0)
        {
            return false;
        }

        // The service is stopped only after a usable fix has been stored.
        Input.location.Stop();
        return true;

    }
}
