using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One purchasable bundle of a pre-battle item, priced at unit price times quantity.
/// </summary>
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
        image.sprite = SingletonScriptableObject<DataManager>.Instance.preitemSprites[item.type];

        // For example, a unit price of 50 with quantity 3 shows 150.
        int price = item.price.value * quantity;
        buyButton.mainText.text = price.ToFullNumberString();
        buyButton.leftImage.sprite = SingletonScriptableObject<DataManager>.Instance.currencySprites[item.price.type];
    }

    public void BuyItem()
    {
    }
    #endregion
}
