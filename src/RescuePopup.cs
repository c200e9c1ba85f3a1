/*
 * Timed offer to continue after the player dies. Show stores the pass and success callbacks and
 * refills the slider to 5. Enabling hooks the rewarded-video events and starts the countdown.
 * Watching an ad or paying 2 diamonds hides the popup and calls success; running out of time hides
 * it and calls pass. `purchasing` blocks a second request and, like `isInvisible`, pauses the
 * countdown; `disable` locks both buttons near the end.
 */
using System;
using System.Collections;
using ZALDATO;
using UnityEngine;
using UnityEngine.UI;

public class RescuePopup : MonoBehaviour {

    public SceneController sceneController;
    public Slider timeSlider;
    private Action pass;
    private Action success;
    private bool purchasing;
    private bool isInvisible;
    private bool disable;

    public void Show(Action passBlock, Action successBlock) {
        pass = passBlock;
        success = successBlock;
        // The countdown takes 0.1 off every 0.1 s of real time, so 5 gives about five seconds of
        // unpaused time.
        timeSlider.value = 5;
        disable = false;
        UIController uiController = gameObject.GetComponent<UIController>();
        if (uiController) {
            uiController.Show();
        }
        else {
            gameObject.SetActive(true);
        }
    }

    private void OnEnable() {
        ZALDATOScripts.THIS.OnZALDATOBonusHandler += OnFinishVideoReward;
        ZALDATOScripts.THIS.OnZALDATOAdsLoadFailHandler += OnUnfinishVideoReward;
        // The countdown restarts on every enabling; OnDisable removes the handlers.
        StartCoroutine(CountDown());
    }

    private void OnDisable() {
        ZALDATOScripts.THIS.OnZALDATOBonusHandler -= OnFinishVideoReward;
        ZALDATOScripts.THIS.OnZALDATOAdsLoadFailHandler -= OnUnfinishVideoReward;
    }

    private IEnumerator CountDown() {
        while (timeSlider.value > 0) {

            // The countdown freezes while a request is in progress or the popup is hidden.
            yield return new WaitWhile(() => { return purchasing || isInvisible; });
            timeSlider.value = timeSlider.value - 0.1f;
            // Below 0.5, roughly the last half second, WatchAd and PayForLife stop responding.
            if (timeSlider.value < 0.5f) {
                disable = true;
            }
            // Real time, so the countdown still runs at timeScale 0.
            yield return new WaitForSecondsRealtime(0.1f);
        }
        // Waits again so a request still in progress when time runs out settles before pass can
        // run.
        yield return new WaitWhile(() => { return purchasing || isInvisible; });

        UIController uiController = gameObject.GetComponent<UIController>();
        if (uiController) {
            uiController.Hide();
        }
        else {
            gameObject.SetActive(false);
        }
        // No wait here: hiding deactivated this object, which ends the coroutine at its next yield.
        pass();
    }

    public void WatchAd() {
        lock (this) {
            if (disable || purchasing) {
                return;
            }
            // Cleared by a finished video or by closing the failure popup.
            purchasing = true;
            ZALDATOScripts.THIS.ShowVideoReward();
        }
    }

    private void OnFinishVideoReward() {
        UIController uiController = gameObject.GetComponent<UIController>();
        if (uiController) {
            uiController.Hide();
        }
        else {
            gameObject.SetActive(false);
        }
        purchasing = false;
        GameAnalytics.Instance.LogFinishVideoReward();
        success();
    }

    private void OnUnfinishVideoReward(ZALDATOScripts.AD_TYPE type, string error) {
        // Failures of other ad types are ignored.
        if (type != ZALDATOScripts.AD_TYPE.VIDEO) {
            return;
        }
        InfoPopup infoPopup = Instantiate(DataManager.Instance.infoPopupPrefab);
        infoPopup.Show(string.Empty, error, null, "", () => {
            // The countdown stays paused until the failure popup calls this.
            purchasing = false;
        });
    }

    public void PayForLife() {
        lock (this) {
            if (disable || purchasing) {
                return;
            }
            purchasing = true;
            GameCurrency price = new GameCurrency(GameCurrencyType.Diamond, 2);
            PlayerWallet.RequestBalance(price.type, price.value, sceneController, (isAllowed) => {
                if (isAllowed) {
                    PlayerPrefsManager.AddMoney(price, -1);
                    UIController uiController = gameObject.GetComponent<UIController>();
                    if (uiController) {
                        uiController.Hide();
                    }
                    else {
                        gameObject.SetActive(false);
                    }
                    purchasing = false;
                    success();
                } else {
                    // On refusal the countdown resumes and the buttons work again, unless
                    // `disable` is already set.
                    purchasing = false;
                }
            });
        }
    }

    public void OnVisionChange(bool _isInvisible) {
        isInvisible = _isInvisible;
    }
}
