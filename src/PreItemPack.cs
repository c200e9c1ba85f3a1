/*
 * Sells one fixed-size bundle of a pre-item. UpdateView stores the item and shows the bundle
 * price, which is the unit price times quantity; it must run before BuyItem, which reads the
 * stored item. Buying asks the wallet to check the balance, and only on approval deducts the price
 * and adds quantity to the stock for the item's type.
 */
using UnityEngine;
using UnityEngine.UI;

public class PreItemPack : MonoBehaviour
{
    // Quantity of Pre Items that will be bought
    public int quantity = 0;
    public Image image;
    public MyButton buyButton;

    private PreItem preItem;

    #region Public methods
    public void UpdateView(PreItem item)
    {
        preItem = item;
        image.sprite = DataManager.Instance.preitemSprites[item.type];

        // A unit price of 50 with quantity 3 shows 150.
        int price = item.price.value * quantity;
        buyButton.mainText.text = price.ToFullNumberString();
        buyButton.leftImage.sprite = DataManager.Instance.currencySprites[item.price.type];
    }

    public void BuyItem()
    {
        // Recomputed at buy time from the same fields, so it matches the displayed price.
        int price = preItem.price.value * quantity;
        // The shop is built under its scene's controller, which the wallet's shop offer needs.
        PlayerWallet.RequestBalance(preItem.price.type, price, GetComponentInParent<SceneController>(), delegate (bool isAllowed)
        {
            // A denied request changes neither money nor stock.
            if (!isAllowed)
            {
                return;
            }
            PlayerPrefsManager.AddMoney(preItem.price.type, price, -1);
            switch (preItem.type)
            {
                case PreItemType.Damange:
                    PlayerPrefsManager.playerPreItemAmmo += quantity;
                    break;
                case PreItemType.Health:
                    PlayerPrefsManager.playerPreItemHealth += quantity;
                    break;
                case PreItemType.Skill:
                    PlayerPrefsManager.playerPreItemSkill += quantity;
                    break;
                default:
                    break;
            }
        });
    }
    #endregion
}
