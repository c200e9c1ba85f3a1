/*
 * Shows an indicator when the player can afford the next upgrade level of the selected plane.
 * Start checks the selected plane, then subscribes to gold and plane change events, and OnDestroy
 * removes both listeners. Each check hides the indicator first. It shows it again only if the
 * plane is Available, not at its last level, and the player's money in the price's currency covers
 * the price.
 */
using UnityEngine;

public class UpgradeCheck : MonoBehaviour
{
    public GameObject indicator;
    /// <summary>
    /// Stays -1 until CheckPlane runs, and is used to index both plane lists.
    /// </summary>
    private int planeIndex = -1;
    private void Start()
    {
        CheckPlane(PlayerPrefsManager.selectedAirplane);
        EventDispatcher.Instance.RegisterListener(EventID.OnPlayerGoldChanged, OnPlayerGoldChanged);
        EventDispatcher.Instance.RegisterListener(EventID.OnPlayerPlaneChanged, OnPlayerPlaneChanged);
    }

    private void OnDestroy()
    {
        EventDispatcher.Instance.RemoveListener(EventID.OnPlayerGoldChanged, OnPlayerGoldChanged);
        EventDispatcher.Instance.RemoveListener(EventID.OnPlayerPlaneChanged, OnPlayerPlaneChanged);
    }

    void OnPlayerGoldChanged(object param)
    {
        indicator.SetActive(false);
        PlaneSpec playerPlane = PlayerPrefsManager.playerPlaneDataList[planeIndex];
        if (playerPlane.state != PlaneSpec.PlayerPlaneState.Available)
            return;
        PlayerPlane dataPlane = DataManager.Instance.playerPlanes[planeIndex];
        // With 5 levels the last index is 4, so a plane at level 4 cannot upgrade.
        if (playerPlane.currentLevel >= dataPlane.levels.Length - 1) return;
        PlaneLevel nextLevel = dataPlane.levels[playerPlane.currentLevel + 1];
        int curMoney = PlayerPrefsManager.GetMoneyWithType(nextLevel.price.type);
        if (curMoney >= nextLevel.price.value)
        {
            indicator.SetActive(true);
        }
    }

    void OnPlayerPlaneChanged(object param)
    {
        CheckPlane(PlayerPrefsManager.selectedAirplane);
    }

    public void CheckPlane(int index)
    {
        planeIndex = index;
        OnPlayerGoldChanged(null);
    }
}
