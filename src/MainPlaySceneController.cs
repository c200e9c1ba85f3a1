/*
 * Runs the main play scene's presentation side of a game driven by the referenced gameController.
 * Awake builds a weighted power-up table from the inspector array and hands it to gameController,
 * prewarms object pools, starts the play music and registers this scene controller on
 * gameController. Start then starts the player. UpdateCombo reads gameController.combo to drive
 * the combo label, its animation, praise pop-ups and the saved daily best combo. UpdateScore reads
 * gameController.score. Pausing, leaving the scene and shop shortcuts restore or change shared
 * state such as Time.timeScale and music.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class MainPlaySceneController : SceneController, IGameController
{
    public GameController gameController;
    public PooledObject[] prepareObjects;
    public WeightedPowerUp[] weightedPowerUps;
    public UIController praiseText;
    public Animator comboAnim;
    public Text comboText;
    public DisplayScore scoreDisplay;
    public UIController allItemShopCanvas;
    public AllItemShopController allItemShopController;

    #region IGameController implementation

    /// <summary>
    /// The three lifecycle hooks have empty bodies here, so they do nothing unless a subclass
    /// overrides them; OnApplicationPause and the back button rely on PauseGame.
    /// </summary>
    public virtual void StartGame()
    {
    }

    public virtual void FinishGame(bool canRevive)
    {
    }

    public virtual void PauseGame()
    {
    }

    public virtual void UpdateCombo()
    {
        int combo = gameController.combo;
        if (comboText != null)
        {
            comboText.text = "x" + combo;
        }
        if (comboAnim != null)
        {
            // Hides the combo widget at zero and replays its trigger on every multiple of ten,
            // e.g. 10, 60, 200.
            comboAnim.gameObject.SetActive(combo > 0);
            if (combo > 0 && combo % 10 == 0)
            {
                comboAnim.SetTrigger("isOn");
            }
        }
        if (praiseText != null)
        {
            // Checked first so 100, 150, 200 show AWESOME; below 100 only the exact values 50, 30,
            // 20 and 10 get a word, and 60 or 40 show nothing.
            if (combo >= 100 && combo % 50 == 0)
            {
                praiseText.gameObject.GetComponentInChildren<Text>().text = "AWESOME";
                praiseText.Show();
            }
            else if(combo == 50)
            {
                praiseText.gameObject.GetComponentInChildren<Text>().text = "FANTASTIC";
                praiseText.Show();
            }
            else if(combo == 30)
            {
                praiseText.gameObject.GetComponentInChildren<Text>().text = "WONDERFUL";
                praiseText.Show();
            }
            else if (combo == 20)
            {
                praiseText.gameObject.GetComponentInChildren<Text>().text = "GREAT";
                praiseText.Show();
            }
            else if (combo == 10)
            {
                praiseText.gameObject.GetComponentInChildren<Text>().text = "GOOD";
                praiseText.Show();
            }
        }
        // Keeps the larger of the stored value (default 0) and the current combo, so the daily
        // record never decreases within a stored day.
        PlayerPrefsManager.SetIntValue(DailyQuestCounter.DailyMaxCombo.ToString(), Mathf.Max(PlayerPrefsManager.GetIntValue(DailyQuestCounter.DailyMaxCombo.ToString(), 0), combo));
    }

    #endregion

    public void UpdateScore()
    {
        if (scoreDisplay != null)
        {
            scoreDisplay.ShowScore(gameController.score);
        }
    }

    protected override void Awake()
    {
        base.Awake();
        Dictionary<PowerUp, int> dictPowerUps = new Dictionary<PowerUp, int>();
        foreach (WeightedPowerUp weightedPowerUp in weightedPowerUps)
        {
            // Dictionary.Add throws if two entries share the same prefab, so each prefab may
            // appear only once in weightedPowerUps.
            dictPowerUps.Add(weightedPowerUp.powerUpPrefab, weightedPowerUp.weight);
        }
        gameController.powerUps = dictPowerUps;

        foreach (PooledObject po in prepareObjects)
        {
            // Each listed prefab gets a pool created with a size argument of 20 before play
            // starts.
            po.InitPool<PooledObject>(20);
        }

        SoundManager.instance.PlayMusic(DataManager.Instance.defaultSounds[SoundType.MainplayMusic], true);
        // Assigned last in Awake, after power-ups and pools are ready.
        gameController.sceneController = this;
    }

    void Start()
    {
        gameController.playerController.StartGame();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Restores normal time so later scenes do not inherit a paused or scaled clock.
        Time.timeScale = 1f;
        SoundManager.instance.PlayMusic(DataManager.Instance.defaultSounds[SoundType.MenuMusic], true);
    }

    private void OnApplicationPause(bool pause)
    {
        // No pause once the game has ended, so the end screen is not replaced by the pause flow.
        if (pause && !gameController.gameEnded)
        {
            PauseGame();
        }
    }

    protected override void OnPhysicalBackClicked ()
    {
        base.OnPhysicalBackClicked ();
        // The back button reuses the pause path, so it also does nothing after the game ends.
        OnApplicationPause (true);
    }

    public override void QuickGoToScreen(QuickViewScreen screen, bool animated)
    {
        switch (screen)
        {
            case QuickViewScreen.GoldShop:
                if (animated)
                {
                    allItemShopCanvas.Show();
                }
                else
                {
                    // Without animation the canvas is activated directly and onShow is invoked by
                    // hand so its listeners still run.
                    allItemShopCanvas.gameObject.SetActive(true);
                    allItemShopCanvas.onShow.Invoke();
                }
                // The tab is selected after the canvas is shown, in both branches.
                allItemShopController.SelectTab((int)AllItemTab.Gold);
                break;
            case QuickViewScreen.DiamondShop:
                if (animated)
                {
                    allItemShopCanvas.Show();
                }
                else
                {
                    allItemShopCanvas.gameObject.SetActive(true);
                    allItemShopCanvas.onShow.Invoke();
                }
                allItemShopController.SelectTab((int)AllItemTab.Diamond);
                break;
            case QuickViewScreen.EnergyShop:
                if (animated)
                {
                    allItemShopCanvas.Show();
                }
                else
                {
                    allItemShopCanvas.gameObject.SetActive(true);
                    allItemShopCanvas.onShow.Invoke();
                }
                allItemShopController.SelectTab((int)AllItemTab.Energy);
                break;
            default:
                // Screens other than the three shops fall through to the base scene controller.
                base.QuickGoToScreen(screen, animated);
                break;
        }
    }
}
