/*
 * Gift that adds a currency reward to the player's money, shown with its own or a default sprite.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Custom/Giftable/Money")]
public class MoneyGift : Giftable { 
    public Sprite thumbnail;
    public GameCurrency reward;

    public override Sprite Thumbnail() {
        // Without an assigned thumbnail, the icon falls back to DataManager's sprite for the
        // reward's currency type.
        if (thumbnail == null) {
            return DataManager.Instance.currencySprites[reward.type];
        }

        return thumbnail;
    }

    public override string Total() {
        return reward.value.ToShortNumberString();
    }

    public override void Apply() {
        PlayerPrefsManager.AddMoney(reward);
    }
}
