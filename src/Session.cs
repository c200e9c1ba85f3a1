/*
 * Keeps one persistent session object that resets the popup index and, when Play services are
 * available, fetches Remote Config in the background. FetchComplete activates the fetched values
 * only on success, so a failed or pending fetch leaves the previous values in place.
 */
using UnityEngine;
using Firebase.RemoteConfig;
using System.Threading.Tasks;

public class Session : MonoBehaviour
{
    public FirstPresent[] popups;
    public int currentPopupIndex;

    #region MonoBehaviour

    /// <summary>
    /// Later copies destroy their own object, so only the first instance runs OnCreated and starts
    /// the fetch.
    /// </summary>
    void Awake()
    {
        //keep it as singleton
        if (Instance == null)
        {
            Instance = this;
            OnCreated();
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }
        DontDestroyOnLoad(gameObject);
    }

    #endregion

    #region Data

    public static Session Instance;

    #endregion

    void OnCreated()
    {
        currentPopupIndex = 0;


        if (Extension.IsPlayServicesAvailable())
        {
            // The TimeSpan is the cache expiration: values fetched less than 10 seconds ago are
            // reused rather than fetched again.
            Task fetchTask = FirebaseRemoteConfig.FetchAsync(new System.TimeSpan(0, 0, 10));
            fetchTask.ContinueWith(FetchComplete);
        }
    }

    void FetchComplete(Task fetchTask)
    {
        ConfigInfo info = FirebaseRemoteConfig.Info;
        switch (info.LastFetchStatus)
        {
            case LastFetchStatus.Success:
                // Activation makes the fetched values the ones that Remote Config getters return.
                FirebaseRemoteConfig.ActivateFetched();
                break;

            case LastFetchStatus.Failure:
                switch (info.LastFetchFailureReason)
                {
                    case FetchFailureReason.Error:
                        break;
                    case FetchFailureReason.Throttled:
                        break;
                    default:
                        break;
                }
                break;

            case LastFetchStatus.Pending:
                break;
        }
    }
}
