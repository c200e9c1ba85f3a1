/*
 * Fills every pack with the same pre-item so their prices and sprites match, then shows that
 * item's description.
 */
using UnityEngine;
using UnityEngine.UI;

public class PreItemShopPanel : MonoBehaviour
{
    public Text description;

    public PreItemPack[] packs;
    #region Public methods
    public void UpdateView(PreItem item)
    {
        foreach (PreItemPack pack in packs) {
            pack.UpdateView(item);
        }

        description.text = item.Description();
    }
    #endregion
}
