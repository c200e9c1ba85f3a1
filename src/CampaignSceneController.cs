/*
 * Runs one campaign stage. On load it reads the chosen stage, mission and plane from saved
 * preferences and hooks the ad callbacks. It then shows the tutorial or the mission text before
 * starting the game controller. When the game controller finishes, CheckMission decides win or
 * lose. Each path records progress and analytics, waits in real time, hides the player and runs
 * the ad step. The win and lose popups are opened only from OnFinishAd or OnFailLoadAd, so the
 * result screen comes after the ad step. It also checks locks and opens stage selection for replay
 * and next stage.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CampaignSceneController : MainPlaySceneController {
    public GameObject cloudConcrete;

    public PausePopup pausePanel;
    public UIController missionText;

    public UIController winPanel;
    public UIController losePanel;
    public GameObject loseText;
    public GameObject winText;

    public RescuePopup rescuePanel;

    public LevelPanel levelPanel;
    public UIController levelCanvas;

    public PreItemShopPanel preItemShopPanel;

    public GameObject tutorial;
    /// <summary>
    /// Most rescue offers allowed in one scene. revivedCount is only ever incremented, so with the
    /// default 2 a third revivable loss goes straight to the ad step.
    /// </summary>
    public int revive = 2;
    int revivedCount = 0;

    private LevelData currentLevel;
    private Mission currentMission;

    protected override void Awake() {
        base.Awake();
        // Special and normal stages sit in separate arrays indexed by the same selectedLevel. The
        // mission is taken from that stage's missions by difficulty index.
        int selectedLevelIndex = PlayerPrefsManager.selectedLevel;
        currentLevel = PlayerPrefsManager.selectedLevelType == LevelType.Special ? 
            DataManager.Instance.specialLevels[selectedLevelIndex] : 
            DataManager.Instance.gameLevels[selectedLevelIndex];
        currentMission = currentLevel.missions[PlayerPrefsManager.selectedLevelDifficulty];
        gameController.playerController.playerIndex = PlayerPrefsManager.selectedAirplane;

        // assign ads
        ZALDATO.ZALDATOScripts.THIS.OnZALDATOAdsClose += OnFinishAd;
        // A closed ad and a failed ad load both end in the same win or lose check, so a failed
        // interstitial still leads to a result popup.
        ZALDATO.ZALDATOScripts.THIS.OnZALDATOAdsLoadFailHandler += OnFailLoadAd;

        // Counted on every load of this scene. ShowIntersialAd uses its parity to show an
        // interstitial only on alternate plays.
        PlayerPrefsManager.playCount++;
    }

    protected override void OnDestroy() {
        base.OnDestroy();
        // The handlers stay registered on the ad object's events until removed here. Without this,
        // a later ad event would reach this destroyed controller.
        ZALDATO.ZALDATOScripts.THIS.OnZALDATOAdsClose -= OnFinishAd;
        ZALDATO.ZALDATOScripts.THIS.OnZALDATOAdsLoadFailHandler -= OnFailLoadAd;
    }

    public override void StartGame() {
        // On the first play the tutorial opens with time frozen and Back disabled. The mission is
        // not started on this path.
        if (!PlayerPrefsManager.viewHelpMainPlay) { // first time
            PlayerPrefsManager.viewHelpMainPlay = true;
            disableBack = true;
            Time.timeScale = 0;
            tutorial.SetActive(true);
        } else {
            // timeScale has to be 1 before ShowMission runs, because its WaitForSeconds uses
            // scaled time and would never finish while time is frozen.
            Time.timeScale = 1;
            disableBack = false;
            StartCoroutine(ShowMission());
        }
    }

    #region callback button
    /// <summary>
    /// Shows the mission text for 3 seconds and waits 1 more. Then it hands the stage's spawners
    /// and mission to the game controller and starts it.
    /// </summary>
    IEnumerator ShowMission() {
        missionText.Show();
        yield return new WaitForSeconds(3f);
        missionText.Hide();
        yield return new WaitForSeconds(1f);
        gameController.spawners = currentLevel.spawners;
        gameController.currentMission = currentMission;
        int level = PlayerPrefsManager.selectedLevel;
        // Each difficulty step adds 5 to the value passed on. Stage index 3 at difficulty 2 starts
        // with 3 + 10 = 13.
        int diff = PlayerPrefsManager.selectedLevelDifficulty * 5;
        gameController.StartGame(level + diff);
    }

    /// <summary>
    /// Does nothing once the game has ended or while time is already frozen, so it cannot stack
    /// over the tutorial or a pending rescue. Otherwise it freezes time and fills the pause popup
    /// with the mission description.
    /// </summary>
    public override void PauseGame() {
        lock (this) {
            if (gameController.gameEnded) { // not work while game finished
                return;
            } else if (Time.timeScale == 0) { // pause game when rescue in here
                return;
            }
            Time.timeScale = 0;
            pausePanel.UpdateView(currentMission.Description());
            pausePanel.GetComponent<UIController>().Show();
        }
    }

    /// <summary>
    /// The base class runs first. The outcome then rests on CheckMission alone, so a finish with
    /// the player alive is still a loss if the mission goal was missed.
    /// </summary>
    public override void FinishGame(bool canRevive) {
        base.FinishGame(canRevive);
        bool success = CheckMission();
        if (success) {
            WinGame();
        } else {
            LoseGame(canRevive);
        }
    }
    #endregion

    #region lose win game
    /// <summary>
    /// When a revive is possible, time freezes at once so the field stops while the rescue offer is
    /// pending. Then the streak counters, stage lose count and analytics are updated before the
    /// delayed lose sequence starts.
    /// </summary>
    public void LoseGame(bool canRevive) {
        lock (this) {
            SoundManager.instance.PlayMusic(DataManager.Instance.defaultSounds[SoundType.LoseSound],false);
            // can revive
            if (canRevive) {
                Time.timeScale = 0;
            }
            // A loss clears the win streak and extends the losing streak, which is logged below.
            PlayerPrefsManager.winCount = 0;
            PlayerPrefsManager.loseContinuous++;
            // increase lose count + unlock
            PlayerPrefsManager.IncreasePlayerLevelLoseCount(PlayerPrefsManager.selectedLevel, PlayerPrefsManager.selectedLevelDifficulty,
                PlayerPrefsManager.selectedLevelType);
            // track failed level
            int levelIndex = PlayerPrefsManager.selectedLevel;
            List<PlayerLevelData> dataList = PlayerPrefsManager.selectedLevelType == LevelType.Special ? PlayerPrefsManager.playerSpecialLevelDataList : PlayerPrefsManager.playerLevelDataList;
            // Saved data may hold fewer entries than there are stages. A stage with no entry falls
            // back to a new PlayerLevelData.
            PlayerLevelData playerLevelData = levelIndex < dataList.Count ? dataList[levelIndex] : new PlayerLevelData();
            int diff = PlayerPrefsManager.selectedLevelDifficulty;
            // Loss analytics are sent only when the played difficulty index is at or above the
            // stage's star count. Difficulties below it are not logged.
            if (diff >= playerLevelData.star) {
                int airplaneIndex = PlayerPrefsManager.selectedAirplane;
                PlaneSpec currentAirplane = PlayerPrefsManager.playerPlaneDataList[airplaneIndex];
                // Applied pre-items are packed into a bit mask. With ammo and skill applied it is
                // Damange | Skill, sent as its int value.
                PreItemType preItems = PreItemType.None;
                if (PlayerPrefsManager.appliedPreItemAmmo > 0) {
                    preItems |= PreItemType.Damange;
                }
                if (PlayerPrefsManager.appliedPreItemHealth > 0) {
                    preItems |= PreItemType.Health;
                }
                if (PlayerPrefsManager.appliedPreItemSkill > 0) {
                    preItems |= PreItemType.Skill;
                }
                if (PlayerPrefsManager.appliedPreItemSupport > 0) {
                    preItems |= PreItemType.Support;
                }
                // Stage and difficulty are sent 1-based, so stage index 0 at difficulty 0 is
                // logged as 1 and 1.
                GameAnalytics.Instance.LogLoseStage(levelIndex + 1, diff + 1, PlayerPrefsManager.selectedLevelType,
                    canRevive ? gameController.spawnerCount : 1000, // distinguish quitted game
                    airplaneIndex, currentAirplane.currentLevel, (int)preItems, playerLevelData.diffLoseCounts[diff]
                );
            }
            // track lose continuous
            GameAnalytics.Instance.LogLoseContinuous(PlayerPrefsManager.loseContinuous);
            // The 2-second value serves as both the wait before the lose text and the wait after
            // it.
            StartCoroutine(ShowLosePanelAfterSecond(2, canRevive));
        }
    }

    /// <summary>
    /// Time is not frozen here. The win coroutine freezes it after the win text has shown.
    /// </summary>
    public void WinGame() {
        lock (this) {
            SoundManager.instance.PlayMusic(DataManager.Instance.defaultSounds[SoundType.WinSound], false);
            PlayerPrefsManager.winCount ++;
            PlayerPrefsManager.loseContinuous = 0;
            // unlock level
            int levelIndex = PlayerPrefsManager.selectedLevel;
            // Only a normal stage equal to the highest unlocked one raises playerMaxLevel.
            // Replaying an earlier stage or winning a special stage unlocks nothing. The
            // achievement value is set to the new maximum.
            if (PlayerPrefsManager.selectedLevelType == LevelType.Normal && levelIndex == PlayerPrefsManager.playerMaxLevel) {
                Debug.LogError("win");
                PlayerPrefsManager.playerMaxLevel ++;
                // notify unlock new level
                PlayerPrefsManager.unlockNewLevel = true;
                // check achievement
                PlayerPrefsManager.SetIntValue(AchievementCounter.GotLevel.ToString(), PlayerPrefsManager.playerMaxLevel);
            }
            // track passed level; like losses, only at difficulties not yet starred
            List<PlayerLevelData> dataList = PlayerPrefsManager.selectedLevelType == LevelType.Special ? PlayerPrefsManager.playerSpecialLevelDataList : PlayerPrefsManager.playerLevelDataList;
            PlayerLevelData playerLevelData = levelIndex < dataList.Count ? dataList[levelIndex] : new PlayerLevelData();
            int diff = PlayerPrefsManager.selectedLevelDifficulty;
            if (diff >= playerLevelData.star) {
                GameAnalytics.Instance.LogPassStage(levelIndex + 1, diff + 1, PlayerPrefsManager.selectedLevelType,
                    System.DateTime.UtcNow.ToJavaTimeStamp().DeltaHour(PlayerPrefsManager.firstRun), playerLevelData.diffLoseCounts[diff]);
            }

            StartCoroutine(ShowWinPanelAfterSecond(2f));

            // After the win sequence starts, the field is cleared. Enemies are destroyed, enemy
            // bullets return to their pools, and leftover items are pooled; a gold buff is first
            // applied to the player's object.
            GameObject[] enemyObjects = GameObject.FindGameObjectsWithTag("Enemy");
            foreach (GameObject enemy in enemyObjects) {
                Destroy(enemy);
            }
            // resolve enemy bullet
            GameObject[] enemyBullets = GameObject.FindGameObjectsWithTag("EnemyBullet");
            foreach (GameObject enemyBullet in enemyBullets) {
                enemyBullet.GetComponent<PooledObject>().ReturnToPool();
            }
            // resolve enemy bullet hitable
            GameObject[] enemyBulletHitables = GameObject.FindGameObjectsWithTag("EnemyBulletHitable");
            foreach (GameObject b in enemyBulletHitables) {
                b.GetComponent<PooledObject>().ReturnToPool();
            }
            // resolve gold
            GameObject[] gameObjs = GameObject.FindGameObjectsWithTag("Item");
            foreach (GameObject obj in gameObjs) {
                GoldBuff goldBuff = obj.GetComponentInChildren<GoldBuff>();
                if (goldBuff != null) {
                    goldBuff.Apply(gameController.playerController.player.gameObject);
                    goldBuff.ReturnToPool();
                } else {
                    obj.GetComponent<PooledObject>().ReturnToPool();
                }
            }
        }
    }

    /// <summary>
    /// Uses realtime waits because LoseGame may already have frozen time. It also holds until the
    /// pause popup is closed, so the sequence never runs beneath it.
    /// </summary>
    IEnumerator ShowLosePanelAfterSecond(float sec, bool canRevive) {
        yield return new WaitUntil(() => !pausePanel.gameObject.activeInHierarchy);
        yield return new WaitForSecondsRealtime(sec);
        gameController.playerController.OnGameFinish();
        // With no revive, the lose text shows and time freezes after a second delay. Once the
        // player is hidden, the ad step runs, and the lose popup then comes from the ad callbacks.
        if (!canRevive) {
            loseText.SetActive(true);
            // ads -> reset game
            yield return new WaitForSecondsRealtime(sec);
            Time.timeScale = 0;
            gameController.playerController.HidePlayer(()=> {
                loseText.SetActive(false);
                ShowIntersialAd();
            });
        } else {
            // Once the rescue offers are used up, the ad step runs at once. With revive = 2, the
            // third revivable loss in this scene skips the rescue popup.
            if (revivedCount >= revive) {
                ShowIntersialAd();
                yield break;
            }
            revivedCount++;
            // The first callback goes on to the ad and the result popup. The second resumes play
            // through Continue.
            rescuePanel.Show(()=> { ShowIntersialAd(); }, () => { // watch to prolong game
                gameController.Continue();
            });
        }

    }

    /// <summary>
    /// Gold shown is collected gold times one plus the plane level's bonus fraction, floored. With
    /// a fraction of 0.25, 37 gold gives 46.25, shown as 46. Time is frozen here as well.
    /// </summary>
    void ShowLosePanel() {
        Time.timeScale = 0;
        LosePopup losePopup = losePanel.gameObject.GetComponent<LosePopup>();
        PlayerPlane plane = DataManager.Instance.playerPlanes[PlayerPrefsManager.selectedAirplane];
        PlaneSpec planeSpec = PlayerPrefsManager.playerPlaneDataList[PlayerPrefsManager.selectedAirplane];
        // bonusPoint is a percent: 50 gives 0.5, which scales 40 gold to 60.
        float bonusPointPercent = plane.levels[planeSpec.currentLevel].bonusPoint / 100;
        losePopup.UpdateView(gameController.score, gameController.killedCount, gameController.enemyTotal,
            gameController.playerController.RemainPercentPlayerHP(), Mathf.FloorToInt(gameController.playerController.goldCollected * (1 + bonusPointPercent)));
        losePanel.Show();
    }

    IEnumerator ShowWinPanelAfterSecond(float sec) {
        yield return new WaitUntil(() => !pausePanel.gameObject.activeInHierarchy);
        yield return new WaitForSecondsRealtime(sec);
        gameController.playerController.OnGameFinish();
        winText.SetActive(true);
        yield return new WaitForSecondsRealtime(sec);
        Time.timeScale = 0;
        gameController.playerController.HidePlayer(()=> {
            winText.SetActive(false);
            ShowIntersialAd();
        });
    }

    /// <summary>
    /// Uses the same floored gold-with-bonus figure as ShowLosePanel. Time is already frozen by the
    /// win coroutine.
    /// </summary>
    void ShowWinPanel() {
        WinPopup winPopup = winPanel.gameObject.GetComponent<WinPopup>();
        PlayerPlane plane = DataManager.Instance.playerPlanes[PlayerPrefsManager.selectedAirplane];
        PlaneSpec planeSpec = PlayerPrefsManager.playerPlaneDataList[PlayerPrefsManager.selectedAirplane];
        float bonusPointPercent = plane.levels[planeSpec.currentLevel].bonusPoint / 100;
        winPopup.UpdateView(gameController.score, gameController.killedCount, gameController.enemyTotal,
            gameController.playerController.RemainPercentPlayerHP(), Mathf.FloorToInt(gameController.playerController.goldCollected * (1 + bonusPointPercent)));
        winPanel.Show();
    }
    #endregion

    #region mission
    /// <summary>
    /// A mission passes only with health above zero. After that the check depends on the exact
    /// runtime type through GetType equality, so a subclass of these mission types falls to the
    /// last branch.
    /// </summary>
    bool CheckMission() {
        float healthPercent = gameController.playerController.RemainPercentPlayerHP();
        if (healthPercent <= 0) {
            return false;
        }
        if (currentMission.GetType() == typeof(SurvivalMission)) {
            if (healthPercent < ((SurvivalMission)currentMission).percentHP) {
                return false;
            }
        }
        else if (currentMission.GetType() == typeof(KilledMission)) {
            if (gameController.killedCount < ((KilledMission)currentMission).killedTotal ) {
                return false;
            }
        }
        else {
            // Kills are divided as floats: 18 of 20 gives 0.9, which passes a percentKilled of 0.8
            // and fails one of 0.95. Any other mission type passes here.
            float percent = (float)gameController.killedCount / gameController.enemyTotal;
            if (currentMission.GetType() == typeof(PercentKilledMission) && percent < ((PercentKilledMission)currentMission).percentKilled) {
                return false;
            }
        }
        return true;
    }
    #endregion
    /// <summary>
    /// Backs to map.
    /// </summary>
    public void BackToMap() {
        QuickGoToScreen(QuickViewScreen.Map, false);
    }

    #region ad
    /// <summary>
    /// An interstitial is shown only on odd play counts, and only for a normal stage at index 5 or
    /// higher or for any non-normal stage. The result popup then waits for the ad callbacks. In
    /// every other case the popup opens at once.
    /// </summary>
    public void ShowIntersialAd() {
        if (PlayerPrefsManager.noAd) { // remove ads
            OnFinishAd(ZALDATO.ZALDATOScripts.AD_TYPE.INTERSTITIAL);
            return;
        }
        if (PlayerPrefsManager.playCount % 2 == 1 && (PlayerPrefsManager.selectedLevel >= 5 || PlayerPrefsManager.selectedLevelType != LevelType.Normal)) {
            ZALDATO.ZALDATOScripts.THIS.ShowInterstitial();
        } else {
            // Resetting to 0 makes the next scene load count 1, which is odd. The next play that
            // meets the stage condition then shows an ad.
            PlayerPrefsManager.playCount = 0;
            OnFinishAd(ZALDATO.ZALDATOScripts.AD_TYPE.INTERSTITIAL);
        }
    }

    public void ShowBanner() {
        if (PlayerPrefsManager.noAd) { // remove ads
            // OnFinishAd has no banner case, so with ads removed this call has no effect.
            OnFinishAd(ZALDATO.ZALDATOScripts.AD_TYPE.BANNER);
            return;
        }
        ZALDATO.ZALDATOScripts.THIS.ShowBanner();
    }

    /// <summary>
    /// Ignored until the game has ended, so an ad closed mid-game opens no popup. Only an
    /// interstitial leads on, and the mission is checked again at that moment to pick the win or
    /// lose popup.
    /// </summary>
    void OnFinishAd(ZALDATO.ZALDATOScripts.AD_TYPE type) {
        if (!gameController.gameEnded) {
            return;
        }
        switch (type) {
            case ZALDATO.ZALDATOScripts.AD_TYPE.INTERSTITIAL:
                if (CheckMission()) {
                    ShowWinPanel();
                } else {
                    ShowLosePanel();
                }
                break;
        }
    }

    /// <summary>
    /// Mirrors OnFinishAd, so a failed interstitial load still shows the result. The message is not
    /// used.
    /// </summary>
    void OnFailLoadAd(ZALDATO.ZALDATOScripts.AD_TYPE type, string mess) {
        if (!gameController.gameEnded) {
            return;
        }
        switch (type) {
            case ZALDATO.ZALDATOScripts.AD_TYPE.INTERSTITIAL:
                if (CheckMission()) {
                    ShowWinPanel();
                }
                else {
                    ShowLosePanel();
                }
                break;
        }
    }
    #endregion


    #region level
    /// <summary>
    /// Three gates run in order: a stage past the highest unlocked one, a special stage whose
    /// unlockLevel exceeds it, then the star requirement. Each gate shows a locked popup and stops.
    /// </summary>
    public void SelectLevel(int index) {
        if (index > PlayerPrefsManager.playerMaxLevel) {
            InfoPopup popup = Instantiate(DataManager.Instance.infoPopupPrefab);
            popup.Show("Stage locked", "Complete previous stages first", null, "GET", null, false);
            return;
        }
        if (PlayerPrefsManager.selectedLevelType == LevelType.Special) {
            var level = DataManager.Instance.specialLevels[index];
            if (level.unlockLevel > PlayerPrefsManager.playerMaxLevel) {
                InfoPopup popup = Instantiate(DataManager.Instance.infoPopupPrefab);
                // unlockLevel is the number of the stage whose pass opens this one.
                popup.Show("Stage locked", string.Format("Pass stage {0} to unlock this stage", level.unlockLevel), null, "GET", null, false);
                return;
            }
        }
        int remainStars;
        if (!Extension.isLevelAvailable(index, PlayerPrefsManager.selectedLevelType, out remainStars)) {
            InfoPopup popup = Instantiate(DataManager.Instance.infoPopupPrefab);
            // With remainStars of 1 the popup reads "star"; any larger count reads "stars".
            popup.Show("Stage locked", string.Format("Need {0} star{1} more to unlock this stage", remainStars, remainStars > 1 ? "s" : string.Empty), null, "GET", null, false);
            return;
        }
        // Once the stage is open, the banner is hidden and the level panel is filled when its
        // canvas shows.
        ZALDATO.ZALDATOScripts.THIS.HideBanner();
        LevelData levelData = PlayerPrefsManager.selectedLevelType ==  LevelType.Special ?
            DataManager.Instance.specialLevels[index] : DataManager.Instance.gameLevels[index];
        List<PlayerLevelData> playerDataList = PlayerPrefsManager.selectedLevelType == LevelType.Special ?
            PlayerPrefsManager.playerSpecialLevelDataList : PlayerPrefsManager.playerLevelDataList;
        PlayerLevelData playerLevelData = index < playerDataList.Count ? playerDataList[index] : new PlayerLevelData();

        // Listeners are cleared first, so repeated selections do not stack handlers from earlier
        // stages on the same canvas event.
        levelCanvas.onShow.RemoveAllListeners();
        levelCanvas.onShow.AddListener(() => {
            // The panel receives the stage number 1-based. Its first callback loads MainPlay and
            // the second opens the plane shop.
            levelPanel.UpdateViewWithLevel(playerLevelData, levelData, index + 1, PlayerPrefsManager.selectedLevelType, () => {
                LoadScene("MainPlay");
            }, () => {
                QuickGoToScreen(QuickViewScreen.PlaneShop, false);
            });
        });
        levelCanvas.Show();
    }

    /// <summary>
    /// Reopens the selection panel for the stage just played, through the same lock checks.
    /// </summary>
    public void Replay() {
        SelectLevel(PlayerPrefsManager.selectedLevel);
    }

    public void Next() {
        // find levelData
        LevelData[] arr = PlayerPrefsManager.selectedLevelType == LevelType.Special ? DataManager.Instance.specialLevels :
            DataManager.Instance.gameLevels;
        // Stops at the last stage of the current list. With 10 stages, index 9 has no next stage.
        if (PlayerPrefsManager.selectedLevel >= arr.Length - 1) {
            return;
        }
        SelectLevel(PlayerPrefsManager.selectedLevel + 1);
    }

    public void OpenPreItemShop(PreItem item) {
        preItemShopPanel.UpdateView(item);
    }
    #endregion
}
