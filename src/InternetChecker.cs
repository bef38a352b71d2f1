using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Checks that the device is online, and that the back end answers quickly enough to play.
/// </summary>
public class InternetChecker
{
    /// <summary>Seconds a reply may take before the connection counts as too slow.</summary>
    public const float MaxResponseSeconds = 5f;

    public static bool CheckInternet()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }

    /// <summary>Times a request to the back end; calls Success, or Failure with the reason.</summary>
    public IEnumerator CheckConnectionSpeed(Action<string> Success, Action<string> Failure)
    {
        float startTime = Time.realtimeSinceStartup;
        WWW www = new WWW(Constants.BET_LIST, new byte[1]);
        yield return www;
        float elapsed = Time.realtimeSinceStartup - startTime;
        if (!string.IsNullOrEmpty(www.error))
        {
            Failure(www.error);
        }
        else if (elapsed > MaxResponseSeconds)
        {
            Failure("Internet speed is too slow");
        }
        else
        {
            Success(elapsed.ToString());
        }
    }
}
