/*
 * Results screen for a won level. UpdateView fills in score, kills, health and gold. It grants the
 * first-pass gift when the chosen difficulty is not yet cleared, banks the gold, and records
 * score, quest and achievement counters through SaveScore. OnView sets the stars, hooks the
 * rewarded-video events and may show a rating prompt. ViewAd and OnFinishVideoReward pay the gold
 * once more as the x2 bonus, so UpdateView must run first to set goldBonus.
 */
using System.Collections.Generic;
using System.Linq;
using ZALDATO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class WinPopup : MonoBehaviour {

    public Text scoreText;
    public GameObject newHighscoreIndicator;
    public Toggle star1, star2, star3;
    public Text killText, healthText, goldText;
    public Button normalGoldButton;
    public Text x2GoldText;
    public Button x2GoldButton;
    public MyButton firstPassButton;
    public Button nextButton;
    int goldBonus = 0;
    // Set while this popup's own rewarded ad is showing.
    bool watchingAd;
    public void UpdateView(int score, int killTotal, int enemyTotal, float healthPoint, int gold) {
        scoreText.text = score.ToFullNumberString();
        killText.text = killTotal + "/" + enemyTotal;
        // Negative health is shown as 0; 0.456 reads "45%".
        healthPoint = Mathf.Max(0, healthPoint);
        healthText.text = Mathf.FloorToInt(healthPoint * 100) + "%";
        goldText.text = gold.ToFullNumberString();
        int level = PlayerPrefsManager.selectedLevel;
        List<PlayerLevelData> levelData = PlayerPrefsManager.selectedLevelType == LevelType.Special 
            ? PlayerPrefsManager.playerSpecialLevelDataList 
            : PlayerPrefsManager.playerLevelDataList;
        PlayerLevelData playerLevelData = level < levelData.Count ? levelData[level] : new PlayerLevelData();
        int difficulty = PlayerPrefsManager.selectedLevelDifficulty;
        // Reads the stored star before SaveScore passes difficulty + 1, so it must stay ahead of
        // that call: star 1 with difficulty 1 grants the gift, with difficulty 0 it doesn't.
        if (difficulty >= playerLevelData.star) {
            firstPassButton.gameObject.SetActive(true);
            LevelData data = PlayerPrefsManager.selectedLevelType == LevelType.Special
                ? DataManager.Instance.specialLevels[level]
                : DataManager.Instance.gameLevels[level];
            // Gifts are indexed by difficulty.
            GameCurrency gift = data.winGifts[difficulty];
            firstPassButton.mainText.text = gift.value.ToFullNumberString();
            firstPassButton.leftImage.sprite = DataManager.Instance.currencySprites[gift.type];
            PlayerPrefsManager.AddMoney(gift, 1);
        } else {
            firstPassButton.gameObject.SetActive(false);
        }
        SaveScore(score);
        // The gold is banked here already; the ad only adds a second share.
        PlayerPrefsManager.AddMoney(GameCurrencyType.Gold, gold, 1);
        PlayerPrefsManager.AddIntValue(AchievementCounter.CollectedGold.ToString(), gold);
        PlayerPrefsManager.AddIntValue(DailyQuestCounter.DailyCollectedGold.ToString(), gold);
        this.goldBonus = gold;
        // E.g. 150 gold: 150 is banked now, the label reads 300, and the ad adds the other 150.
        x2GoldText.text = (goldBonus * 2).ToFullNumberString();

        LevelData[] levels = PlayerPrefsManager.selectedLevelType == LevelType.Special 
            ? DataManager.Instance.specialLevels
            : DataManager.Instance.gameLevels;
        // Disabled on the last level, e.g. index 19 of 20.
        nextButton.interactable = PlayerPrefsManager.selectedLevel < levels.Length-1;
    }

    private void SaveScore(int score) {
        int level = PlayerPrefsManager.selectedLevel;
        int difficulty = PlayerPrefsManager.selectedLevelDifficulty;
        // difficulty + 1 is the star count saved for this clear.
        bool isNewHighScore = PlayerPrefsManager.UpdatePlayerLevelData(score, difficulty + 1, level, PlayerPrefsManager.selectedLevelType);

        if (PlayerPrefsManager.selectedLevelType == LevelType.Special) {
            PlayerPrefsManager.AddIntValue(DailyQuestCounter.DailyPassedSpecialStage.ToString());
        }
        // Difficulties 0, 1 and 2 count as easy, normal and hard; others update no daily counter.
        switch (difficulty) {
            case 0:
            PlayerPrefsManager.AddIntValue(DailyQuestCounter.DailyPassedEasyStage.ToString());
            break;

            case 1:
            PlayerPrefsManager.AddIntValue(DailyQuestCounter.DailyPassedNormalStage.ToString());
            break;

            case 2:
            PlayerPrefsManager.AddIntValue(DailyQuestCounter.DailyPassedHardStage.ToString());
            break;

            default:
                break;
        }
        PlayerPrefsManager.SetIntValue(AchievementCounter.CollectedStar.ToString(), PlayerPrefsManager.PlayerTotalStar());
        // "All levels with N stars" holds once the fewest stars of any normal level reach N.
        PlayerPrefsManager.SetIntValue(AchievementCounter.AllMap.ToString(), PlayerPrefsManager.playerLevelDataList.Min(d => d.star));
        LeaderboardManager.Instance.ReportScore(PlayerPrefsManager.PlayerTotalScore());
        // Alpha hides or shows the indicator without deactivating it.
        Color c = newHighscoreIndicator.GetComponent<Image>().color;
        if (isNewHighScore) {
            c.a = 1f;
        } else {
            c.a = 0f;
        }
        newHighscoreIndicator.GetComponent<Image>().color = c;
    }

    public void OnView() {
        List<PlayerLevelData> levelData = PlayerPrefsManager.selectedLevelType == LevelType.Special 
            ? PlayerPrefsManager.playerSpecialLevelDataList 
            : PlayerPrefsManager.playerLevelDataList;
        PlayerLevelData playerLevelData = PlayerPrefsManager.selectedLevel < levelData.Count ? levelData[PlayerPrefsManager.selectedLevel] : new PlayerLevelData();
        switch (playerLevelData.star) {
            default:
            star1.isOn = false;
            star2.isOn = true;
            star3.isOn = false;
            break;

            case 2:
            star1.isOn = true;
            star2.isOn = true;
            star3.isOn = false;
            break;

            case 3:
            star1.isOn = true;
            star2.isOn = true;
            star3.isOn = true;
            break;
        }
        // Removed in OnDisable, so OnView must run once per showing to avoid doubled handlers.
        ZALDATOScripts.THIS.OnZALDATOBonusHandler += OnFinishVideoReward;
        ZALDATOScripts.THIS.OnZALDATOAdsLoadFailHandler += OnUnfinishVideoReward;

        if (PlayerPrefsManager.selectedLevelType == LevelType.Normal 
            && PlayerPrefsManager.ratePoint == PlayerPrefsManager.selectedLevel) {
            PlayerPrefsManager.ratePoint += 5;
            InfoPopup infoPopup = Instantiate(DataManager.Instance.infoPopupPrefab);
            infoPopup.Show("Rate us", "If you love our game, please take a moment to rate it", () => {
                // -1 matches no level index, so accepting ends the prompts.
                PlayerPrefsManager.ratePoint = -1;
                Application.OpenURL("https://play.google.com/store/apps/details?id=os.zaldato.airforcex.spaceshooter");
            }, "RATE");
        }
    }

    public void ViewAd() {
        watchingAd = true;
        ZALDATOScripts.THIS.ShowVideoReward();
        // Re-enabled only if the video fails to load.
        x2GoldButton.interactable = false;
    }

    /// <summary>
    /// Second half of the x2 reward, for this popup's own ad only. The normal button is disabled
    /// because the gold is already granted.
    /// </summary>
    void OnFinishVideoReward() {
        if (!watchingAd) {
            return;
        }
        watchingAd = false;
        GameCurrency bonus = new GameCurrency(GameCurrencyType.Gold, goldBonus);
        PlayerPrefsManager.AddMoney(bonus, 1);
        GameAnalytics.Instance.LogFinishVideoReward();
        normalGoldButton.interactable = false;        
    }

    void OnDisable() {
        ZALDATOScripts.THIS.OnZALDATOBonusHandler -= OnFinishVideoReward;
        ZALDATOScripts.THIS.OnZALDATOAdsLoadFailHandler -= OnUnfinishVideoReward;
    }

    void OnUnfinishVideoReward(ZALDATOScripts.AD_TYPE type, string error) {
        if (type != ZALDATOScripts.AD_TYPE.VIDEO) {
            return;
        }
        InfoPopup infoPopup = Instantiate(DataManager.Instance.infoPopupPrefab);
        infoPopup.Show(string.Empty, error, null, "GET");
        // Clearing the flag and the button lets the player try again.
        watchingAd = false;
        x2GoldButton.interactable = true;
    }
}
