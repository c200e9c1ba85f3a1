/*
 * A practice run of the plane chosen in the shop. Awake points the player controller at
 * viewedPlane at level 9. StartGame loads spawners and the first mission from levelData. Combo
 * updates are ignored. Finishing freezes time, waits two real-time seconds, writes the plane index
 * back to viewedPlane and returns to the plane shop. Pausing offers to quit, and quitting finishes
 * the run with no revive.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TryOutSceneController : MainPlaySceneController
{
    public LevelData levelData;

    protected override void Awake()
    {
        base.Awake();
        // viewedPlane is written by the shop's TryOut before this scene loads.
        gameController.playerController.playerIndex = PlayerPrefsManager.viewedPlane;
        gameController.playerController.playerLevel = 9;
    }

    public override void StartGame()
    {
        base.StartGame();
        gameController.spawners = levelData.spawners;
        gameController.currentMission = levelData.missions[0];
        gameController.StartGame(10);
    }
    public override void UpdateCombo()
    {
    }
    public override void FinishGame(bool canRevive)
    {
        base.FinishGame(canRevive);
        StartCoroutine(Finishing());
    }

    private IEnumerator Finishing()
    {
        // With timeScale at 0, only a real-time wait can end, so the coroutine still reaches the
        // scene change.
        Time.timeScale = 0;
        yield return new WaitForSecondsRealtime(2);
        // Writes the plane back so the shop reopens on the plane just tried.
        PlayerPrefsManager.viewedPlane = gameController.playerController.playerIndex;
        QuickGoToScreen(QuickViewScreen.PlaneShop, false);
    }
    public override void PauseGame()
    {
        base.PauseGame();
        InfoPopup popup = Instantiate(DataManager.Instance.infoPopupPrefab);
        popup.Show(string.Empty, "Are you sure you want to quit?", delegate ()
        {
            // Quitting passes false so no revive is offered.
            FinishGame(false); 
        }, "YES", null, false);
    }
}
