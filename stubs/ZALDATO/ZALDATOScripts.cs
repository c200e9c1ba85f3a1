// Stand-in for the game maker's ad SDK (namespace ZALDATO): shows no ad. A shown interstitial or rewarded video
// is reported on the next frame as closed (a rewarded one raises the bonus first), or as not loaded when ADS_NO_FILL=1.
using System;
using System.Collections;
using UnityEngine;

namespace ZALDATO
{
    public class ZALDATOScripts : MonoBehaviour
    {
        public enum AD_TYPE { BANNER, INTERSTITIAL, VIDEO }

        public static ZALDATOScripts THIS;

        public event Action<AD_TYPE> OnZALDATOAdsClose;
        public event Action<AD_TYPE, string> OnZALDATOAdsLoadFailHandler;
        public event Action OnZALDATOBonusHandler;

        // Stand-in only: whether the banner is up.
        public bool bannerShown;

        static ZALDATOScripts()
        {
            Engine.Resetting += () => THIS = null;
        }

        static bool NoFill => Environment.GetEnvironmentVariable("ADS_NO_FILL") == "1";

        void Awake()
        {
            if (THIS != null && THIS != this)
            {
                Destroy(gameObject);
                return;
            }
            THIS = this;
            DontDestroyOnLoad(gameObject);
        }

        IEnumerator Start()
        {
            yield return null;
            if (THIS != this)
                yield break;
            string message = Environment.GetEnvironmentVariable("ADS_UPDATE_MESSAGE");
            if (!string.IsNullOrEmpty(message))
                ZALDATOInitAds.acCheckUpdate?.Invoke(new ZALDATOUpdataGame
                {
                    updateMessage = message,
                    forceUpdate = Environment.GetEnvironmentVariable("ADS_FORCE_UPDATE") == "1"
                });
            ZALDATOInitAds.acFinish?.Invoke();
        }

        public void ShowInterstitial() => StartCoroutine(Report(AD_TYPE.INTERSTITIAL));

        public void ShowVideoReward() => StartCoroutine(Report(AD_TYPE.VIDEO));

        public void ShowBanner() => bannerShown = true;

        public void HideBanner() => bannerShown = false;

        // Like a real SDK, the outcome arrives after the call returns (callers change their buttons right after it).
        IEnumerator Report(AD_TYPE type)
        {
            yield return null;
            if (NoFill)
            {
                OnZALDATOAdsLoadFailHandler?.Invoke(type, "No ad is available right now. Please try again later.");
                yield break;
            }
            if (type == AD_TYPE.VIDEO)
                OnZALDATOBonusHandler?.Invoke();
            OnZALDATOAdsClose?.Invoke(type);
        }
    }
}
