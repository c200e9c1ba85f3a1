using System;
using UnityEngine;

/// <summary>
/// Checks that the player can pay before a purchase. The caller takes the money itself.
/// </summary>
public static class PlayerWallet
{
    /// <summary>
    /// Enough of that currency: callback(true). Otherwise an InfoPopup offers that currency's shop
    /// and callback(false).
    /// </summary>
    public static void RequestBalance(GameCurrencyType type, int value, SceneController sceneController, Action<bool> callback)
    {
        if (PlayerPrefsManager.GetMoneyWithType(type) >= value)
        {
            callback(true);
            return;
        }
        QuickViewScreen shop = type == GameCurrencyType.Gold ? QuickViewScreen.GoldShop
            : type == GameCurrencyType.Diamond ? QuickViewScreen.DiamondShop
            : type == GameCurrencyType.Energy ? QuickViewScreen.EnergyShop : QuickViewScreen.None;
        string name = type.ToString().ToLower();
        InfoPopup popup = UnityEngine.Object.Instantiate(DataManager.Instance.infoPopupPrefab);
        if (shop == QuickViewScreen.None)
        {
            popup.Show("Not enough " + name, "You don't have enough " + name + ".", null, "GET");
        }
        else
        {
            popup.Show("Not enough " + name, "Do you want to get more " + name + "?", () =>
            {
                sceneController.QuickGoToScreen(shop, true);
            }, "GET");
        }
        callback(false);
    }
}
