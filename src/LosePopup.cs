/*
 * Fills the loss screen with the round's results and credits the gold earned. It also offers the
 * same amount again through a rewarded video. ViewAd starts the video and disables the double
 * button. The ZALDATOScripts events are hooked only while the popup is enabled; they either grant
 * goldBonus a second time or show the load error and re-enable the button.
 */
using UnityEngine;
using UnityEngine.UI;

public class LosePopup : MonoBehaviour {

	public Text scoreText;
	public Text killText;
	public Text healthText;
	public Text goldText;
	public Button normalGoldButton;
	public Text x2GoldText;
	public Button x2GoldButton;

	int goldBonus;
	/// <summary>
	/// Gold is credited as soon as the view is filled, so each call pays out again. healthPoint is
	/// a fraction: 0.456 shows as 45%, and a negative value shows as 0%.
	/// </summary>
	public void UpdateView(int score, int killTotal, int enemyTotal, float healthPoint, int gold){
		scoreText.text = score.ToFullNumberString();
		killText.text = killTotal + "/" + enemyTotal;
		healthPoint = Mathf.Max(0, healthPoint);
		healthText.text = Mathf.FloorToInt(healthPoint*100) + "%";
		goldText.text = gold.ToFullNumberString();

		PlayerPrefsManager.AddMoney(GameCurrencyType.Gold, gold, 1);
		PlayerPrefsManager.AddIntValue(AchievementCounter.CollectedGold.ToString(), gold, 1);
		PlayerPrefsManager.AddIntValue(DailyQuestCounter.DailyCollectedGold.ToString(), gold, 1);
		goldBonus = gold;
		// The button shows double the gold because the video grants goldBonus once more on top of
		// the amount already credited.
		x2GoldText.text = (goldBonus*2).ToFullNumberString();
	}

	public void ViewAd(){
		ZALDATO.ZALDATOScripts.THIS.ShowVideoReward();
		
		x2GoldButton.interactable = false;
	}

	void OnFinishVideoReward()
	{
		GameCurrency gold = new GameCurrency(GameCurrencyType.Gold, goldBonus);
		PlayerPrefsManager.AddMoney(gold, 1);

        GameAnalytics.Instance.LogFinishVideoReward();

		// Once the video reward is paid, the normal button is disabled as well.
		normalGoldButton.interactable = false;
	}

	private void OnEnable()
	{
		ZALDATO.ZALDATOScripts.THIS.OnZALDATOBonusHandler += OnFinishVideoReward;
		ZALDATO.ZALDATOScripts.THIS.OnZALDATOAdsLoadFailHandler += OnUnfinishVideoReward;
	}

	private void OnDisable()
	{
		ZALDATO.ZALDATOScripts.THIS.OnZALDATOBonusHandler -= OnFinishVideoReward;
		ZALDATO.ZALDATOScripts.THIS.OnZALDATOAdsLoadFailHandler -= OnUnfinishVideoReward;
	}
	void OnUnfinishVideoReward(ZALDATO.ZALDATOScripts.AD_TYPE type,string error){
		// Load failures for other ad types are ignored, and the double button stays disabled.
		if(type != ZALDATO.ZALDATOScripts.AD_TYPE.VIDEO){
			
			return;
		}
		InfoPopup ip = Instantiate<InfoPopup>(DataManager.Instance.infoPopupPrefab);
		ip.Show(string.Empty, error, null, "GET", null, false);
		x2GoldButton.interactable = true;
	}
}
