/*
 * Keeps a single persistent instance through the static THIS and initializes Unity Ads with adsKey
 * on Start. ShowVideo plays the "rewardedVideo" placement when ready and routes the result to
 * HandleShowResult.
 */
using UnityEngine;
using UnityEngine.Advertisements;

namespace ZALDATO
{
    public class ZALDATOUnityAds : MonoBehaviour
    {

        public string adsKey;

        /// <summary>
        /// Set by the first instance to wake; any later instance destroys its own GameObject.
        /// </summary>
        public static ZALDATOUnityAds THIS;
        // Use this for initialization
        void Awake()
        {
            if (THIS == null)
            {
                THIS = this;
                // Keeps the instance alive across scene loads so THIS stays valid.
                DontDestroyOnLoad(this);
            }
            else if (THIS != this)
            {
                Destroy(this.gameObject);
            }
        }

        void Start()
        {
            
            Advertisement.Initialize(adsKey);
            
        }

        // Update is called once per frame
        void Update()
        {

        }
        public void ShowVideo()
        {
            // If the placement is not ready, only a log line is written; nothing retries.
            if (Advertisement.IsReady("rewardedVideo"))
            {
                var options = new ShowOptions { resultCallback = HandleShowResult};
                Advertisement.Show("rewardedVideo", options);
            }
            else
            {
                Debug.LogError("----------");
            }
        }
        void HandleShowResult(ShowResult result)
        {
            // Only Finished reaches the bonus log; Skipped and Failed do nothing.
            switch (result)
            {
                case ShowResult.Finished:
                    Debug.LogError("Add Bonus Here");
                    break;
                case ShowResult.Skipped:
                    break;
                case ShowResult.Failed:
                  
                    break;
            }
        }
    }
}
