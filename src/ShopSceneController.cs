/*
 * Runs the plane shop screen. Start builds one GameItem button per plane in
 * DataManager.Instance.playerPlanes, then OnView syncs availability from saved specs and shows the
 * plane stored in PlayerPrefsManager.viewedPlane. currentIndex tracks the viewed plane.
 * DisplayAirplane redraws everything for it: it spawns a live preview plane under thumbnail and
 * fills in stats, the next-level preview, skill info and the buy/select/upgrade buttons. Unlock,
 * upgrade and skill purchases each ask PlayerWallet.RequestBalance. When allowed, their callback
 * deducts the price, writes the plane spec through UpdatePlayerPlane and redraws.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopSceneController : MonoBehaviour
{
    public SceneController sceneController;

    public Transform thumbnail;
    public Text levelText, nameText;
    public Text healthText, mainGunText, subGunText, skillText;
    public Text upgradeHealthText, upgradeMainGunText, upgradeSubGunText, upgradeSkillText;
    public Text medal1Text, medal2Text, medal3Text;
    public GameObject[] upgradeItems;
    public MyButton buyButton;
    public Button selectButton;
    public GameObject selectedImage;
    public MyButton upgradeButton;
    public Button tryoutButton;
    public GameObject upgradeEffect;

    public MyButton skillPriceButton;
    public MyButton skillUnavailable;
    public Image skillImage;
    public Text skillDescriptionText;

    public GameItem itemPrefab;
    public GameObject itemContainer;

    /// <summary>
    /// Positions match plane indices in DataManager.Instance.playerPlanes and
    /// PlayerPrefsManager.playerPlaneDataList.
    /// </summary>
    private List<GameItem> itemObjects = new List<GameItem>();
    /// <summary>
    /// Index of the plane currently shown. It is also used by every purchase and selection action.
    /// </summary>
    private int currentIndex;

    private void Start()
    {
        PlayerPlane[] airplaneData = DataManager.Instance.playerPlanes;
        for (int i = 0; i < airplaneData.Length; i++)
        {
            SetUpItem(i);
        }
        // The first visit's onShow came before the items existed.
        OnView();
    }

    public void OnView()
    {
        // Resumes on the plane stored in viewedPlane, which TryOut and the try-out scene write
        // before leaving.
        currentIndex = PlayerPrefsManager.viewedPlane;
        for (int i = 0; i < itemObjects.Count; i++)
        {
            GameItem item = itemObjects[i];
            PlaneSpec playerPlaneData = PlayerPrefsManager.playerPlaneDataList[i];
            // Only Available planes are shown as usable. Every other state marks the item
            // unavailable.
            switch (playerPlaneData.state)
            {
                case PlaneSpec.PlayerPlaneState.Available:
                    item.isUnavailable = false;
                    break;
                default:
                    item.isUnavailable = true;
                    break;
            }
        }
        // currentIndex already equals the target here, so ViewItem clears and then sets the
        // highlight on the same item, which leaves it highlighted.
        ViewItem(currentIndex);
    }

    public void OnUnview()
    {
        GameItem currentItem = itemObjects[currentIndex];
        currentItem.isHighlight = false;
    }

    public void OnVisionChange(bool isInvisible)
    {
        // The preview plane is the Player spawned under thumbnail by DisplayAirplane. Nothing
        // happens if there is none or it is inactive.
        Player p =  thumbnail.GetComponentInChildren<Player>();
        if (p == null)
        {
            return;
        }
        if (!p.gameObject.activeInHierarchy)
        {
            return;
        }
        if (isInvisible)
        {
            p.CeaseFire();
        }
        else
        {
            p.Fire(false);
        }
    }

    private void SetUpItem(int index)
    {
        PlayerPlane[] airplaneData = DataManager.Instance.playerPlanes;
        // Each item's image, availability and selected mark come from the plane data at the same
        // index.
        GameItem item = Instantiate(itemPrefab);
        item.itemImage.sprite = airplaneData[index].thumb;
        PlaneSpec playerPlaneData = PlayerPrefsManager.playerPlaneDataList[index];
        switch (playerPlaneData.state)
        {
            case PlaneSpec.PlayerPlaneState.Available:
                item.isUnavailable = false;
                break;
            default:
                item.isUnavailable = true;
                break;
        }
        item.isSelected = index == PlayerPrefsManager.selectedAirplane;
        // The lambda captures this call's index parameter, so each button views its own plane.
        item.GetComponent<Button>().onClick.AddListener(delegate
        {
            ViewItem(index);
        });
        // false keeps the prefab's local layout under the container instead of preserving its
        // world position.
        item.transform.SetParent(itemContainer.transform, false);
        itemObjects.Add(item);
    }

    private void ViewItem(int index)
    {
        // Guards against views made before Start has created the items, when itemObjects is still
        // empty.
        if (currentIndex >= itemObjects.Count)
        {
            return;
        }
        GameItem currentItem = itemObjects[currentIndex];
        GameItem newItem = itemObjects[index];
        // The old highlight is cleared before the new one is set, so viewing the same index again
        // leaves it highlighted.
        currentItem.isHighlight = false;
        newItem.isHighlight = true;
        currentIndex = index; 
        // Hides the effect shown by a previous purchase when switching planes.
        upgradeEffect.SetActive(false);
        DisplayAirplane();
    }

    public void SelectItem()
    {
        // Selecting the already selected plane changes nothing.
        if (PlayerPrefsManager.selectedAirplane == currentIndex)
        {
            return;
        }
        GameItem currentItem = itemObjects[PlayerPrefsManager.selectedAirplane];
        GameItem newItem = itemObjects[currentIndex];
        currentItem.isSelected = false;
        newItem.isSelected = true;
        PlayerPrefsManager.selectedAirplane = currentIndex;
        // Matches the layout DisplayAirplane uses for the selected plane: the selected mark is
        // shown and the select and buy buttons are hidden.
        selectedImage.SetActive(true);
        selectButton.gameObject.SetActive(false);
        buyButton.gameObject.SetActive(false);
    }

    public void UnlockItem()
    {
        PlayerPlane airplaneData = DataManager.Instance.playerPlanes[currentIndex];
        // Unlocking costs the level-0 price, the same value shown on the buy button.
        PlaneLevel planeLevelData = airplaneData.levels[0];
        PlayerWallet.RequestBalance(planeLevelData.price.type, planeLevelData.price.value, sceneController, delegate (bool isAllowed)
        {
            if (isAllowed)
            {
                // The price is passed with -1, the opposite of the 1 used when granting gold at
                // first run.
                PlayerPrefsManager.AddMoney(planeLevelData.price, -1);
                // With no saved spec for this plane, one is created at level 0 without the skill.
                // Otherwise the saved level and skill flag are kept and only the state changes.
                if (currentIndex >= PlayerPrefsManager.playerPlaneDataList.Count)
                {
                    PlayerPrefsManager.UpdatePlayerPlane(currentIndex, 0, PlaneSpec.PlayerPlaneState.Available, false);
                }
                else
                {
                    PlaneSpec playerPlaneData = PlayerPrefsManager.playerPlaneDataList[currentIndex];
                    PlayerPrefsManager.UpdatePlayerPlane(currentIndex, playerPlaneData.currentLevel, PlaneSpec.PlayerPlaneState.Available, playerPlaneData.unlockSkill);
                }
                GameItem item = itemObjects[currentIndex];
                item.isUnavailable = false;
                ViewItem(currentIndex);
            }
        });
    }

    private void DisplayAirplane()
    {
        if (currentIndex >= itemObjects.Count)
        {
            return;
        }
        // Destroy last thumbnail
        foreach (Transform child in thumbnail)
        {
            // Destroy takes effect at the end of the frame, so the old preview is gone before the
            // next frame renders alongside the new one.
            Destroy(child.gameObject);
        }
        // Load new thumbnail
        Player p = Instantiate(DataManager.Instance.playerPlanes[currentIndex].planePrefab);
        p.transform.SetParent(thumbnail, false);
        // Display infomation
        nameText.text = DataManager.Instance.playerPlanes[currentIndex].planePrefab.name.ToUpper();
        PlayerPlane planeData = DataManager.Instance.playerPlanes[currentIndex];
        PlaneSpec playerData = PlayerPrefsManager.playerPlaneDataList[currentIndex];
        // Levels are zero-based and displayed plus one. Saved level 0 shows "LV. 1".
        int viewLevel = playerData.currentLevel;
        PlaneLevel planeDataLevel = planeData.levels[viewLevel];
        healthText.text = Mathf.FloorToInt(planeDataLevel.healthPoint).ToString();
        mainGunText.text = Mathf.FloorToInt(planeDataLevel.attackPoint).ToString();
        subGunText.text = Mathf.FloorToInt(planeDataLevel.bulletCount).ToString();
        skillText.text = planeDataLevel.bonusPoint + "%";
        skillImage.sprite = planeData.skillSprite;
        skillDescriptionText.text = planeData.skillDescription;
        skillPriceButton.mainText.text = planeData.skillPrice.value.ToFullNumberString();
        skillPriceButton.leftImage.sprite = DataManager.Instance.currencySprites[planeData.skillPrice.type];


        // The skill is locked until the plane reaches skillActiveLevel. Example: skillActiveLevel
        // 4 shows "Available at Lv5" while currentLevel is 0 to 3.
        if(playerData.currentLevel < planeData.skillActiveLevel)
        {
            skillUnavailable.mainText.text = $"Available\nat Lv{planeData.skillActiveLevel + 1}";
            skillUnavailable.gameObject.SetActive(true);
            skillPriceButton.gameObject.SetActive(false);
        }
        else
        {
            skillUnavailable.gameObject.SetActive(false);
            // Past that level, the price button shows only while the skill is still unbought.
            skillPriceButton.gameObject.SetActive(!playerData.unlockSkill);
        }


        // Display button
        PlaneLevel baseLevel = planeData.levels[0];
        // The buy button is filled in every time, and its visibility is decided further down.
        buyButton.mainText.text = baseLevel.price.value.ToShortNumberString();
        buyButton.leftImage.sprite = DataManager.Instance.currencySprites[baseLevel.price.type];
        // Display upgrade button
        if (viewLevel < planeData.levels.Length - 1)
        {
            switch (playerData.state)
            {
                case PlaneSpec.PlayerPlaneState.Available:
                    int upgradeLevel = viewLevel + 1;
                    PlaneLevel upgradeData = planeData.levels[upgradeLevel];
                    upgradeHealthText.text = Mathf.FloorToInt(upgradeData.healthPoint).ToString();
                    upgradeMainGunText.text = Mathf.FloorToInt(upgradeData.attackPoint).ToString();
                    upgradeSubGunText.text = Mathf.FloorToInt(upgradeData.bulletCount).ToString();
                    upgradeSkillText.text = upgradeData.bonusPoint + "%";
                    foreach (GameObject item in upgradeItems)
                    {
                        item.SetActive(true);
                    }
                    upgradeButton.mainText.text = upgradeData.price.value.ToShortNumberString();
                    upgradeButton.leftImage.sprite = DataManager.Instance.currencySprites[upgradeData.price.type];
                    // An owned plane shows its upgrade price and next stats. A locked plane hides
                    // them, shows "?" and offers a try-out instead.
                    tryoutButton.gameObject.SetActive(false);
                    break;
                default:
                    upgradeHealthText.text = "?";
                    upgradeMainGunText.text = "?";
                    upgradeSubGunText.text = "?";
                    upgradeSkillText.text = "?";
                    foreach (GameObject item in upgradeItems)
                    {
                        item.SetActive(false);
                    }
                    tryoutButton.gameObject.SetActive(true);
                    break;
            }
            levelText.text = "LV. " + (playerData.currentLevel + 1);
        }
        else
        {
            foreach (GameObject item in upgradeItems)
            {
                item.SetActive(false);
            }
            upgradeHealthText.text = "MAX";
            upgradeMainGunText.text = "MAX";
            upgradeSubGunText.text = "MAX";
            upgradeSkillText.text = "MAX";
            levelText.text = "LV. MAX";
        }


        // Ownership picks between buy and select. The selected-plane check that follows then hides
        // both and shows the selected mark instead.
        switch (playerData.state)
        {
            case PlaneSpec.PlayerPlaneState.Available:
                buyButton.gameObject.SetActive(false);
                selectButton.gameObject.SetActive(true);
                break;
            default:
                buyButton.gameObject.SetActive(true);
                selectButton.gameObject.SetActive(false);
                break;
        }
        if (currentIndex == PlayerPrefsManager.selectedAirplane)
        {
            selectedImage.SetActive(true);
            selectButton.gameObject.SetActive(false);
            buyButton.gameObject.SetActive(false);
        }
        else
        {
            selectedImage.SetActive(false);
        }
        // The preview is built from the same data and level as the displayed stats, then set
        // firing.
        p.SetUpPlayer(planeData, playerData, 0, -1);
        p.skillActiveLevel = planeData.skillActiveLevel;
        p.Fire(true);
    }

    public void UpgradePlane()
    {
        PlayerPlane planeData = DataManager.Instance.playerPlanes[currentIndex];
        PlaneSpec planeSpec = PlayerPrefsManager.playerPlaneDataList[currentIndex];
        // No purchase is offered once the plane is at its last level.
        if (planeSpec.currentLevel >= planeData.levels.Length - 1)
        {
            return;
        }
        // The upgrade costs the price stored on the next level.
        PlaneLevel newPlaneData = planeData.levels[planeSpec.currentLevel + 1];
        PlayerWallet.RequestBalance(newPlaneData.price.type, newPlaneData.price.value, sceneController, delegate (bool isAllowed)
        {
            if (!isAllowed)
            {
                return;
            }
            upgradeEffect.SetActive(true);
            PlayerPrefsManager.AddMoney(newPlaneData.price, -1);
            // The new level is computed from planeSpec as read before the purchase, keeping its
            // skill flag and setting the state to Available.
            PlayerPrefsManager.UpdatePlayerPlane(currentIndex, planeSpec.currentLevel + 1, PlaneSpec.PlayerPlaneState.Available, planeSpec.unlockSkill);
            DisplayAirplane();
            // Counts toward the MaxUpgrade counter that Achievement.value reads, when planeSpec's
            // level is within one of the top index. With 10 levels that means a level of 8 or
            // more.
            if (planeSpec.currentLevel >= planeData.levels.Length - 2)
            {
                PlayerPrefsManager.AddIntValue(AchievementCounter.MaxUpgrade.ToString(), 1, 1);
            }
        });
    }
    public void TryOut()
    {
        // Stores the viewed plane so the try-out scene plays it. That scene writes the same index
        // back so OnView returns here.
        PlayerPrefsManager.viewedPlane = currentIndex;
    }
    public void UnlockSkill()
    {
        PlayerPlane planeData = DataManager.Instance.playerPlanes[currentIndex];
        PlaneSpec planeSpec = PlayerPrefsManager.playerPlaneDataList[currentIndex];

        PlayerWallet.RequestBalance(planeData.skillPrice.type, planeData.skillPrice.value, sceneController, delegate (bool isAllowed)
        {
            if (!isAllowed)
            {
                return;
            }
            PlayerPrefsManager.AddMoney(planeData.skillPrice, -1);
            // Keeps level and state and only marks the skill as bought. The skill button's
            // visibility in DisplayAirplane depends on this flag.
            PlayerPrefsManager.UpdatePlayerPlane(currentIndex, planeSpec.currentLevel, planeSpec.state, true);
            skillPriceButton.gameObject.SetActive(false);
            upgradeEffect.SetActive(true);
            DisplayAirplane();
        });
    }
}
