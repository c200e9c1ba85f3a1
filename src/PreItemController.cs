/*
 * Controls one pre-game item slot, showing its sprite, its stock count and one of the buy, stock
 * or select buttons. Enabling registers for the change event matching the item type and resets the
 * slot: the stock is read, the applied value is cleared to 0 and the buttons are shown unselected.
 * Disabling removes the same listener. Selecting writes the item's value into the applied setting
 * for its type.
 */
using UnityEngine;
using UnityEngine.UI;

public class PreItemController : MonoBehaviour
{
    public PreItem item;
    public Image itemImage;
    public Button buyButton;
    public Button stockButton;
    public Button selectButton;

    /// <summary>
    /// Last stock count read by UpdateView. UpdateButton depends on it, so UpdateView must run
    /// first; an unknown type leaves it unchanged.
    /// </summary>
    private int total;
    private void OnEnable()
    {
        // Setup basic view of item
        itemImage.sprite = DataManager.Instance.preitemSprites[item.type];

        // Listen for update number of item
        switch (item.type)
        {
            // The Damange type maps to the ammo change event and the ammo stock and applied fields
            // throughout.
            case PreItemType.Damange:
                EventDispatcher.Instance.RegisterListener(EventID.OnPlayerPreItemAmmoChanged, UpdateView);
                break;
            case PreItemType.Health:
                EventDispatcher.Instance.RegisterListener(EventID.OnPlayerPreItemHealthChanged, UpdateView);
                break;
            case PreItemType.Skill:
                EventDispatcher.Instance.RegisterListener(EventID.OnPlayerPreItemSkillChanged, UpdateView);
                break;
            default:
                break;
        }

        // Order matters: UpdateView sets total before UpdateButton reads it.
        UpdateView();
        // Writing 0 clears any value left applied from before the slot was enabled.
        SelectItem(false);
        UpdateButton(false);
    }

    private void OnDisable()
    {
        switch (item.type)
        {
            case PreItemType.Damange:
                EventDispatcher.Instance.RemoveListener(EventID.OnPlayerPreItemAmmoChanged, UpdateView);
                break;
            case PreItemType.Health:
                EventDispatcher.Instance.RemoveListener(EventID.OnPlayerPreItemHealthChanged, UpdateView);
                break;
            case PreItemType.Skill:
                EventDispatcher.Instance.RemoveListener(EventID.OnPlayerPreItemSkillChanged, UpdateView);
                break;
            default:
                break;
        }
    }

    #region Update view
    void UpdateView(object param = null)
    {
        // Update view
        switch (item.type)
        {
            case PreItemType.Damange:
                total = PlayerPrefsManager.playerPreItemAmmo;
                break;
            case PreItemType.Health:
                total = PlayerPrefsManager.playerPreItemHealth;
                break;
            case PreItemType.Skill:
                total = PlayerPrefsManager.playerPreItemSkill;
                break;
            default:
                break;
        }
        stockButton.GetComponentInChildren<Text>().text = total.ToString();
        // Any stock change drops the slot back to the unselected buttons.
        UpdateButton(false);
    }

    // stockButton = true will display select button, active = false
    public void UpdateButton(bool selected)
    {
        // Exactly one of the three buttons ends up active: select when selected, otherwise stock
        // if total is above 0, else buy. For example, a total of 0 shows buy.
        if (selected)
        {
            selectButton.gameObject.SetActive(true);
            stockButton.gameObject.SetActive(false);
            buyButton.gameObject.SetActive(false);
        }
        else
        {
            selectButton.gameObject.SetActive(false);

            if (total > 0)
            {
                stockButton.gameObject.SetActive(true);
                buyButton.gameObject.SetActive(false);
            }
            else
            {
                stockButton.gameObject.SetActive(false);
                buyButton.gameObject.SetActive(true);
            }
        }
    }

    #endregion

    // called when select button on click
    public void SelectItem(bool selected)
    {
        // Either the item's full value or 0, so deselecting clears the applied setting instead of
        // leaving the old value.
        float value = selected ? item.value : 0;

        switch (item.type)
        {
            case PreItemType.Damange:
                PlayerPrefsManager.appliedPreItemAmmo = value;
                break;
            case PreItemType.Health:
                PlayerPrefsManager.appliedPreItemHealth = value;
                break;
            case PreItemType.Skill:
                PlayerPrefsManager.appliedPreItemSkill = value;
                break;
            default:
                break;
        }
    }
}
