using UnityEngine;
using System.Collections;

/// <summary>
/// Checks reachability by fetching a page and gives up after thirty seconds of frame time.
/// </summary>
public class WWTimeOut : MonoBehaviour
{
	IEnumerator Start ()
    {
        WWW wwwTimeOUT = new WWW("https://www.google.com");

        float timer = 0.0f;
        float timeOut = 30f;
        bool failed = false;

        while (!wwwTimeOUT.isDone)
        {
            if (timer > timeOut)
            {
                failed = true;
                Debug.LogError("Request Timeout");
                break;
            }

            // Time.deltaTime is summed per frame, so the limit follows game time rather than
            // wall-clock time.
            timer += Time.deltaTime;
            yield return null;
        }

        // The request is disposed in every case; on a timeout or an error that is logged.
        if (failed || !string.IsNullOrEmpty(wwwTimeOUT.error))
        {
            Debug.LogError("Dispose");
        }
        wwwTimeOUT.Dispose();
    }
}
