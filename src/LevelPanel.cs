/*
 * Drives a stage-selection panel: UpdateViewWithLevel fills it for one stage from the player's
 * progress and stage data, and button handlers then let the player pick a difficulty, browse
 * planes, toggle paid boosts, and start the stage or open the shop. Choices are written into
 * PlayerPrefsManager as they are made. Play commits the stage and plane only after both the gold
 * check and the energy check approve, then runs the play callback. ViewPlane rebuilds the plane
 * preview and stats, and plane events rerun parts of it while the panel is enabled. A walkthrough
 * steps through walkthroughButtons one at a time, locking the other buttons it finds until the
 * highlighted one is clicked.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LevelPanel : MonoBehaviour
{
    public SceneController sceneController;
    public Text description;

    public Text level;
    public Toggle star1;
    public Toggle star2;
    public Toggle star3;
    public GameItem easyButton;
    public GameItem normalButton;
    public GameItem hardButton;
    public GameObject diffInfo;

    public Button playButton;
    public Button shopButton;

    public Transform planeThumb;
    public GameObject nextPlaneButton;
    public GameObject prevPlaneButton;
    public GameObject lockImage;
    public Text planeLevelText;
    public Text planeNameText;
    public Text planeHPText;
    public Text planeAttackText;
    public Text planeBulletText;
    public Text planeBonusText;

    public MyButton preItemPriceButton;
    public GameItem supportPreItem;
    public GameItem ammoPreItem;
    public GameItem healthPreItem;
    public GameItem skillPreItem;
    public GameObject preItemInfo;
    public Text preItemDes;
    public Text preItemType;

    private PlayerLevelData playerLevelData;
    private LevelData levelData;
    /// <summary>
    /// Zero-based stage index, one less than the number shown in the title.
    /// </summary>
    private int selectedIndex;
    private LevelType levelType;

    /// <summary>
    /// Indexes both DataManager.Instance.playerPlanes and PlayerPrefsManager.playerPlaneDataList;
    /// NextPlane and PrevPlane keep it within the first array's bounds.
    /// </summary>
    private int planeIndex;
    private int _preItemPrice = 0;
    /// <summary>
    /// Total gold for boosts bought on this panel. Setting it redraws the price label: orange when
    /// current gold covers it, red otherwise, so 500 gold against 800 shows red. The colour is
    /// rechecked only on assignment.
    /// </summary>
    private int preItemPrice
    {
        get
        {
            return _preItemPrice;

        }
        set
        {
            _preItemPrice = value;
            preItemPriceButton.mainText.text = _preItemPrice.ToFullNumberString();
            int gold = PlayerPrefsManager.GetMoneyWithType(GameCurrencyType.Gold);
            preItemPriceButton.mainText.color = gold >= _preItemPrice ? new Color(1f, 0.7f, 0f) : Color.red;
        }
    }

    /// <summary>
    /// Must run before the other handlers, since they read the stage data, callbacks and selection
    /// stored here. index is one-based: 3 shows "STAGE 3" and stores 2.
    /// </summary>
    public void UpdateViewWithLevel(PlayerLevelData aPlayerLevelData, LevelData aLevelData, int index, LevelType type, Action playAction, Action buyAction)
    {
        playBlock = playAction;
        buyBlock = buyAction;
        playerLevelData = aPlayerLevelData;
        levelData = aLevelData;
        selectedIndex = index - 1;
        levelType = type;

        // Star counts above 2 are clamped so the description and saved difficulty use the hardest
        // of the three missions.
        int viewStar = Mathf.Min(aPlayerLevelData.star, 2);
        description.text = aLevelData.missions[viewStar].Description();
        switch (type)
        {
            case LevelType.Normal:
                level.text = "STAGE " + index;
                break;
            case LevelType.Special:
                level.text = "SPECIAL STAGE " + index;
                break;
        }

        easyButton.isSelected = false;
        normalButton.isSelected = false;
        hardButton.isSelected = false;

        // Each earned star unlocks the next difficulty, and the hardest unlocked one starts
        // selected: 0 stars leaves only easy, 1 opens normal, 2 or more opens hard.
        switch (aPlayerLevelData.star)
        {
            case 0:
                easyButton.isUnavailable = false;
                easyButton.isSelected = true;
                normalButton.isUnavailable = true;
                hardButton.isUnavailable = true;
                break;
            case 1:
                easyButton.isUnavailable = false;
                normalButton.isUnavailable = false;
                normalButton.isSelected = true;
                hardButton.isUnavailable = true;
                break;
            case 2:
            default:
                easyButton.isUnavailable = false;
                normalButton.isUnavailable = false;
                hardButton.isUnavailable = false;
                hardButton.isSelected = true;
                break;
        }

        PlayerPrefsManager.selectedLevelDifficulty = viewStar;

        planeIndex = PlayerPrefsManager.selectedAirplane;
        ViewPlane();

        playButton.interactable = true;

        // Cleared first so a stage with fewer stars than the previous one keeps no stale stars
        // lit.
        star1.isOn = false;
        star2.isOn = false;
        star3.isOn = false;
        if (aPlayerLevelData.star > 0)
        {
            star1.isOn = true;
        }
        if (aPlayerLevelData.star > 1)
        {
            star2.isOn = true;
        }
        if (aPlayerLevelData.star > 2)
        {
            star3.isOn = true;
        }

        // Opening a stage discards boosts chosen for a previous one, both applied values and
        // price.
        PlayerPrefsManager.appliedPreItemSupport = 0;
        PlayerPrefsManager.appliedPreItemAmmo = 0;
        PlayerPrefsManager.appliedPreItemHealth = 0;
        PlayerPrefsManager.appliedPreItemSkill = 0;
        preItemPrice = 0;
        supportPreItem.isSelected = false;
        ammoPreItem.isSelected = false;
        healthPreItem.isSelected = false;
        skillPreItem.isSelected = false;
        // Lets WaitTilFinish skip its one-second delay.
        hasShow = true;
        preItemInfo.SetActive(false);
    }

    /// <summary>
    /// A diff above the earned star count is refused and diffInfo shown instead; with 1 star,
    /// asking for 2 only shows the info.
    /// </summary>
    public void SelectDiff(int diff)
    {
        if (diff > playerLevelData.star)
        {
            diffInfo.SetActive(true);
            return;
        }
        PlayerPrefsManager.selectedLevelDifficulty = Mathf.Min(diff, 2);
        description.text = levelData.missions[diff].Description();

        easyButton.isSelected = false;
        normalButton.isSelected = false;
        hardButton.isSelected = false;

        switch (diff)
        {
            case 0:
            // Any value other than 1 or 2 highlights easy.
            default:
                easyButton.isSelected = true;
                break;
            case 1:
                normalButton.isSelected = true;
                break;
            case 2:
                hardButton.isSelected = true;
                break;
        }
    }

    public void NextPlane()
    {
        // Stops at the last plane instead of wrapping; ViewPlane then hides the next button.
        planeIndex = Mathf.Min(planeIndex + 1, DataManager.Instance.playerPlanes.Length - 1);
        ViewPlane();
    }

    public void PrevPlane()
    {
        planeIndex = Mathf.Max(planeIndex - 1, 0);
        ViewPlane();
    }

    /// <summary>
    /// Old thumbnails go to Destroy, which Unity carries out at frame end, so the new model briefly
    /// shares the parent with them.
    /// </summary>
    public void ViewPlane()
    {
        foreach (Transform child in planeThumb)
        {
            Destroy(child.gameObject);
        }

        Airplane plane = Instantiate(DataManager.Instance.playerPlanes[planeIndex].planePrefab);
        MeshRenderer renderer = plane.GetComponentInChildren<MeshRenderer>();
        if (renderer != null)
        {
            // The mesh goes on the canvas's sorting layer, one order above it, so it draws over
            // the UI.
            Canvas canvas = planeThumb.transform.GetComponentInParent<Canvas>();
            renderer.sortingLayerName = canvas.sortingLayerName;
            renderer.sortingOrder = canvas.sortingOrder + 1;
        }
        // worldPositionStays false keeps the prefab's local position, rotation and scale relative
        // to the slot.
        plane.transform.SetParent(planeThumb, false);
        if (plane.animator != null)
        {
            plane.animator.SetBool("present", true);
        }

        PlaneSpec planeSpec = PlayerPrefsManager.playerPlaneDataList[planeIndex];
        // activeSelf does not depend on the parents, so the shop and play buttons follow the lock
        // state even while this panel is hidden.
        lockImage.SetActive(planeSpec.state != PlaneSpec.PlayerPlaneState.Available);
        shopButton.gameObject.SetActive(lockImage.activeSelf);
        playButton.gameObject.SetActive(!lockImage.activeSelf);

        nextPlaneButton.SetActive(planeIndex < DataManager.Instance.playerPlanes.Length - 1);
        prevPlaneButton.SetActive(planeIndex > 0);

        planeNameText.text = DataManager.Instance.playerPlanes[planeIndex].planePrefab.name.ToUpper();
        // currentLevel is zero-based, both for display and as the index into owner.levels; 0 shows
        // "LV.1".
        planeLevelText.text = "LV." + (planeSpec.currentLevel + 1);

        PlayerPlane owner = DataManager.Instance.playerPlanes[planeIndex];
        PlaneLevel levelConfig = owner.levels[planeSpec.currentLevel];
        // Floored for display, so 123.7 shows as 123.
        planeHPText.text = Mathf.FloorToInt(levelConfig.healthPoint).ToString();
        planeAttackText.text = Mathf.FloorToInt(levelConfig.attackPoint).ToString();
        planeBulletText.text = Mathf.FloorToInt(levelConfig.bulletCount).ToString();
        planeBonusText.text = levelConfig.bonusPoint + "%";
    }

    /// <summary>
    /// Flips one boost between bought and not bought; value and price follow the new state.
    /// Selecting boosts priced 200 and 300 totals 500, and deselecting the first leaves 300.
    /// </summary>
    public void TogglePreItem(PreItem item)
    {
        GameItem gameItem = null;
        switch (item.type)
        {
            case PreItemType.Support:
                gameItem = supportPreItem;
                break;
            case PreItemType.Damange:
                gameItem = ammoPreItem;
                break;
            case PreItemType.Health:
                gameItem = healthPreItem;
                break;
            case PreItemType.Skill:
                gameItem = skillPreItem;
                break;
            default:
                break;
        }

        gameItem.isSelected = !gameItem.isSelected;

        float point = gameItem.isSelected ? item.value : 0;
        switch (item.type)
        {
            case PreItemType.Support:
                PlayerPrefsManager.appliedPreItemSupport = point;
                break;
            case PreItemType.Damange:
                PlayerPrefsManager.appliedPreItemAmmo = point;
                break;
            case PreItemType.Health:
                PlayerPrefsManager.appliedPreItemHealth = point;
                break;
            case PreItemType.Skill:
                PlayerPrefsManager.appliedPreItemSkill = point;
                break;
            default:
                break;
        }
        preItemPrice += gameItem.isSelected ? item.price.value : -item.price.value;

        // Describes the boost just toggled, whether turned on or off; only skill boosts are
        // labelled active.
        preItemDes.text = item.Description();
        preItemType.text = item.type == PreItemType.Skill ? "Active" : "Passive";
        preItemInfo.SetActive(true);
    }

    /// <summary>
    /// Gold for boosts is checked first and energy second. Each callback continues only when
    /// allowed, so a refusal at either step leaves the saved choices and balances untouched.
    /// </summary>
    public void Play()
    {
        int energyCost = levelType == LevelType.Special ? DataManager.Instance.energyCostSpecial : DataManager.Instance.energyCostNormal;
        PlayerWallet.RequestBalance(GameCurrencyType.Gold, preItemPrice, sceneController, (bool isAllowed) =>
        {
            if (!isAllowed)
            {
                return;
            }

            PlayerWallet.RequestBalance(GameCurrencyType.Energy, energyCost, sceneController, (bool isAllAllowed) =>
            {
                if (!isAllAllowed)
                {
                    return;
                }

                // The stage, type and plane are saved only here, so browsing planes alone does not
                // change the saved airplane.
                PlayerPrefsManager.selectedLevel = selectedIndex;
                PlayerPrefsManager.viewedLevel = selectedIndex;
                PlayerPrefsManager.selectedLevelType = levelType;
                PlayerPrefsManager.selectedAirplane = planeIndex;

                PlayerPrefsManager.AddMoney(GameCurrencyType.Gold, preItemPrice, -1);
                PlayerPrefsManager.AddMoney(GameCurrencyType.Energy, energyCost, -1);
                // A boost applied from the stock rather than bought here uses one from the stock.
                if (PlayerPrefsManager.appliedPreItemAmmo > 0 && !ammoPreItem.isSelected)
                {
                    PlayerPrefsManager.playerPreItemAmmo--;
                }
                if (PlayerPrefsManager.appliedPreItemHealth > 0 && !healthPreItem.isSelected)
                {
                    PlayerPrefsManager.playerPreItemHealth--;
                }
                if (PlayerPrefsManager.appliedPreItemSkill > 0 && !skillPreItem.isSelected)
                {
                    PlayerPrefsManager.playerPreItemSkill--;
                }

                // Runs after the saves and charges above.
                playBlock();
            });
        });
    }

    public void GoToShop()
    {
        // The previewed plane may be locked; the shop callback can read it from viewedPlane.
        PlayerPrefsManager.viewedPlane = planeIndex;
        buyBlock();
    }

    /// <summary>
    /// Added here and removed in OnDisable in matching pairs, so plane events refresh the panel
    /// only while it is enabled.
    /// </summary>
    private void OnEnable()
    {
        EventDispatcher.Instance.RegisterListener(EventID.OnPlayerPlaneStateChanged, PlaneUpdated);
        EventDispatcher.Instance.RegisterListener(EventID.OnPlayerPlaneChanged, PlaneChanged);
    }

    private void OnDisable()
    {
        EventDispatcher.Instance.RemoveListener(EventID.OnPlayerPlaneStateChanged, PlaneUpdated);
        EventDispatcher.Instance.RemoveListener(EventID.OnPlayerPlaneChanged, PlaneChanged);

        // The next walkthrough waits a second unless UpdateViewWithLevel runs first.
        hasShow = false;
    }

    /// <summary>
    /// Refreshes only the lock overlay and shop/play buttons, leaving model and stats alone. It
    /// tests activeInHierarchy, so an inactive ancestor of lockImage shows the play button.
    /// </summary>
    private void PlaneUpdated(object param)
    {
        PlaneSpec planeSpec = PlayerPrefsManager.playerPlaneDataList[planeIndex];
        lockImage.SetActive(planeSpec.state != PlaneSpec.PlayerPlaneState.Available);
        shopButton.gameObject.SetActive(lockImage.activeInHierarchy);
        playButton.gameObject.SetActive(!lockImage.activeInHierarchy);
    }

    private void PlaneChanged(object param)
    {
        // Replaces whatever plane was being browsed with the one chosen elsewhere.
        planeIndex = PlayerPrefsManager.selectedAirplane;
        ViewPlane();
    }
    /// <summary>
    /// Set by UpdateViewWithLevel and invoked by Play and GoToShop, so that call must come first.
    /// </summary>
    Action playBlock;
    Action buyBlock;

    public Button[] walkthroughButtons;
    /// <summary>
    /// Current walkthrough step; it only increases.
    /// </summary>
    int walkthroughIndex = 0;
    Action<Vector3> walkthroughCallback;

    /// <summary>
    /// pointButton receives each step's button world position.
    /// </summary>
    public void ShowTutorial(Action<Vector3> pointButton)
    {
        StartCoroutine(WaitTilFinish(pointButton));
    }

    bool hasShow = false;
    IEnumerator WaitTilFinish(Action<Vector3> pointButton)
    {
        if (!hasShow)
        {
            yield return new WaitForSeconds(1);
        }
        walkthroughCallback = pointButton;
        ShowTutorialButton();
    }

    /// <summary>
    /// Past the last button, posts OnNextStepWalkthrough and stops; an empty array posts at once.
    /// With two buttons, clicks move the index 0, 1, 2, and the third call posts.
    /// </summary>
    public void ShowTutorialButton()
    {
        if (walkthroughIndex >= walkthroughButtons.Length)
        {
            EventDispatcher.Instance.PostEvent(EventID.OnNextStepWalkthrough, null);
            return;
        }
        Button button = walkthroughButtons[walkthroughIndex];
        // FindObjectsOfType returns only active buttons, so ones activated later stay usable.
        // Other buttons are locked through their own CanvasGroup when present, otherwise
        // Button.interactable.
        Button[] allButtons = FindObjectsOfType<Button>();
        foreach (Button child in allButtons)
        {
            if (child.GetInstanceID() == button.GetInstanceID())
            {
                child.onClick.AddListener(OnEndTutorial);
            }
            else
            {
                CanvasGroup cv = child.GetComponent<CanvasGroup>();
                if (cv != null)
                {
                    cv.interactable = false;
                }
                else
                {
                    child.interactable = false;
                }
            }
        }

        walkthroughCallback(button.transform.position);
    }

    /// <summary>
    /// Removing the listener first keeps each click from advancing more than one step.
    /// </summary>
    public void OnEndTutorial()
    {
        Button button = walkthroughButtons[walkthroughIndex];
        button.onClick.RemoveListener(OnEndTutorial);

        // Every active button is unlocked with the same CanvasGroup-or-Button choice before the
        // next step starts.
        Button[] allButtons = FindObjectsOfType<Button>();
        foreach (Button child in allButtons)
        {
            CanvasGroup cv = child.GetComponent<CanvasGroup>();
            if (cv != null)
            {
                cv.interactable = true;
            }
            else
            {
                child.interactable = true;
            }
        }

        walkthroughIndex++;
        ShowTutorialButton();
    }
}
