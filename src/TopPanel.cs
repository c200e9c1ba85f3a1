/*
 * The top bar: it shows gold, diamonds and energy with a countdown to the next energy refill.
 * Currency and energy events redraw the labels while the panel exists. While enabled, a coroutine
 * refills energy: each pass, if at least energyDeltaSec has passed since lastEnergyTime, it grants
 * whole intervals capped at the maximum. Otherwise it waits one real-time second. The coroutine
 * ends when energy reaches the maximum and starts again on the next OnEnable.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;

public class TopPanel : MonoBehaviour
{
    public MyButton goldButton;
    public MyButton diamondButton;
    public Text energyText;
    public Text energyInfoText;

    /// <summary>
    /// Kept so OnDisable can stop the refill loop.
    /// </summary>
    private Coroutine energyCoroutine;

    private void Awake()
    {
        // Money is drawn once up front, because the listeners only fire on later changes.
        DisplayMoney();
        EventDispatcher.Instance.RegisterListener(EventID.OnPlayerGoldChanged,DisplayMoney);
        EventDispatcher.Instance.RegisterListener(EventID.OnPlayerDiamondChanged, DisplayMoney);
        EventDispatcher.Instance.RegisterListener(EventID.OnPlayerEnergyChanged, DisplayEnergy);
    }

    private void OnDestroy()
    {
        EventDispatcher.Instance.RemoveListener(EventID.OnPlayerGoldChanged, DisplayMoney);
        EventDispatcher.Instance.RemoveListener(EventID.OnPlayerDiamondChanged, DisplayMoney);
        EventDispatcher.Instance.RemoveListener(EventID.OnPlayerEnergyChanged, DisplayEnergy);
    }

    private void OnEnable()
    {
        energyCoroutine = StartCoroutine(EnergyUpdate());
    }

    private void OnDisable()
    {
        if (energyCoroutine != null)
        {
            StopCoroutine(energyCoroutine);
            energyCoroutine = null;
        }
    }

    /// <summary>
    /// The unused parameter matches the event listener signature.
    /// </summary>
    public void DisplayMoney(object param = null)
    {
        goldButton.mainText.text = PlayerPrefsManager.GetMoneyWithType(GameCurrencyType.Gold).ToShortNumberString();
        diamondButton.mainText.text = PlayerPrefsManager.GetMoneyWithType(GameCurrencyType.Diamond).ToShortNumberString();
    }

    public void DisplayEnergy(object param = null)
    {
        double now = NetworkSync.Instance.currentTime;
        // Seconds since the last energy grant, measured on NetworkSync's clock.
        double delta = now.DeltaSecond(PlayerPrefsManager.lastEnergyTime);

        energyText.text = PlayerPrefsManager.GetMoneyWithType(GameCurrencyType.Energy).ToString() + "/" + DataManager.Instance.maxEnergy;
        if(PlayerPrefsManager.GetMoneyWithType(GameCurrencyType.Energy) >= DataManager.Instance.maxEnergy)
        {
            energyInfoText.text = string.Empty;
        }
        else
        {
            // Remaining time to the next point. Example: energyDeltaSec 300 and delta 75 give 225
            // seconds, shown as "03:45". Hours are not displayed.
            TimeSpan t = TimeSpan.FromSeconds(DataManager.Instance.energyDeltaSec - delta);
            energyInfoText.text = string.Format("{0:D2}:{1:D2}", t.Minutes, t.Seconds);
        }
    }

    private IEnumerator EnergyUpdate()
    {
        while(PlayerPrefsManager.GetMoneyWithType(GameCurrencyType.Energy) < DataManager.Instance.maxEnergy)
        {
            DisplayEnergy();
            double now = NetworkSync.Instance.currentTime;
            double delta = now.DeltaSecond(PlayerPrefsManager.lastEnergyTime);
            if (delta >= DataManager.Instance.energyDeltaSec)
            {
                // Energy is capped at maxEnergy. Example: energyDeltaSec 300, delta 650, energy 3
                // of 5 gives floor(2.16) = 2 intervals and room for 2, so 2 are added.
                int maxCanGeive = DataManager.Instance.maxEnergy - PlayerPrefsManager.GetMoneyWithType(GameCurrencyType.Energy);
                PlayerPrefsManager.AddMoney(GameCurrencyType.Energy, Mathf.Min(maxCanGeive, Convert.ToInt32(Math.Floor(delta / DataManager.Instance.energyDeltaSec))), 1);
            }
            else
            {
                // Real-time waiting keeps the countdown ticking even when timeScale is 0.
                yield return new WaitForSecondsRealtime(1);
            }
        }
        // A final redraw clears the countdown once energy is full.
        DisplayEnergy();
    }
}
