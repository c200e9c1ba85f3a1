/*
 * Builds the level map and handles navigation on it: placing level markers, linking normal levels
 * with lines, scrolling to a level, moving the plane marker and opening the level panel. Awake
 * creates one marker for each position that has level data, and SetUpLevel parents it, wires its
 * click to SelectLevel and, for normal levels, draws the link line and reveals unlock areas.
 * OnView reads and clears the saved unlock flag to choose between the highest unlocked level and
 * the last viewed one, then scrolls, may place a gift and positions the plane. ShowTutorial and
 * OnEndTutorial are meant to run in that order, sharing firstLevelButton and tutorialButtons to
 * lock the other buttons and later restore them.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using DG.Tweening;

/// <summary>
/// Maps a normal level index to an object that SetUpLevel activates once that index is at or below
/// playerMaxLevel.
/// </summary>
[Serializable]
public class UnlockArea : SerializableDictionaryBase<int, GameObject>
{
}

public class MapSceneController : MonoBehaviour
{
    public SceneController sceneController;
    public ScrollRect scrollRect;
    public RectTransform contentRect;
    public Level levelNormalPrefab;
    public Level levelBossPrefab;
    public Level levelSpecialPrefab;
    public RectTransform[] levelPositions;
    public RectTransform[] giftPositions;
    public RectTransform[] specialPositions;
    public LevelPanel levelPanel;
    public UIController levelCanvas;
    public PreItemShopPanel preItemShopPanel;
    public GameObject lineContainer;
    public RawImage linePrefab;
    public RectTransform planeThumb;
    public UnlockArea unlockAreaDict;
    public GameObject giftPrefab;
    public UIController feedbackCanvas;
    public Text starTotal;
    /// <summary>
    /// Set by SetUpLevel for normal index 0; the tutorial points at this button and uses it to end
    /// the walkthrough.
    /// </summary>
    private Button firstLevelButton;
    private Button[] tutorialButtons;

    void Awake()
    {
        // Markers are created only where both a position and level data exist, so the shorter of
        // the two arrays sets the count.
        for (int i = 0; i < levelPositions.Length; i++)
        {
            if (i >= DataManager.Instance.gameLevels.Length)
            {
                break;
            }

            LevelData levelData = DataManager.Instance.gameLevels[i];
            // Only the prefab depends on the first mission; both branches register the level as
            // Normal.
            if (levelData.missions[0].GetType() == typeof(TargetMission))
            {
                Level levelObject = Instantiate(levelBossPrefab);
                SetUpLevel(levelObject, i, LevelType.Normal);
            }
            else
            {
                Level levelObject = Instantiate(levelNormalPrefab);
                SetUpLevel(levelObject, i, LevelType.Normal);
            }
        }

        for (int i = 0; i < specialPositions.Length; i++)
        {
            if (i >= DataManager.Instance.specialLevels.Length)
            {
                break;
            }

            Level levelObject = Instantiate(levelSpecialPrefab);
            SetUpLevel(levelObject, i, LevelType.Special);
        }
    }

    public void OnView()
    {
        // The flag is cleared as soon as it is read, so only the first view after an unlock jumps
        // to playerMaxLevel and animates the plane; later views return to viewedLevel.
        bool unlockNewLevel = PlayerPrefsManager.unlockNewLevel;
        PlayerPrefsManager.unlockNewLevel = false;
        int level = unlockNewLevel ? PlayerPrefsManager.playerMaxLevel : PlayerPrefsManager.viewedLevel;


        SnapToLevel(level, PlayerPrefsManager.selectedLevelType);
        DisplayGift();
        DisplayPlaneThumb(level, unlockNewLevel, PlayerPrefsManager.selectedLevelType);


        // The maximum is three stars for each normal level, e.g. 30 levels give "x/90".
        starTotal.text = string.Format("{0}/{1}", PlayerPrefsManager.PlayerTotalStar(), DataManager.Instance.gameLevels.Length * 3);
    }

    public void OnUnview()
    {
        // Moves the plane marker off to a far corner while the map is hidden, then restores the
        // scroll to the last viewed level.
        planeThumb.position = new Vector3(-10, -10, 0);
        SnapToLevel(PlayerPrefsManager.viewedLevel, PlayerPrefsManager.selectedLevelType);
    }

    private void SetUpLevel(Level level, int index, LevelType type)
    {
        RectTransform parent = (type == LevelType.Special) ? specialPositions[index] : levelPositions[index];
        // Passing false keeps the prefab's local layout, so the marker sits on the position
        // transform instead of keeping its world placement.
        level.GetComponent<RectTransform>().SetParent(parent, false);

        level.SetLevelData(index, type);
        // The lambda captures this call's index and type, so each marker's click selects its own
        // level.
        level.button.onClick.AddListener(() =>
        {
            SelectLevel(index, type);
        });

        if (type == LevelType.Normal)
        {
            if (index == 0)
                firstLevelButton = level.button;
            DrawLineLevel(level, index);

            if (index <= PlayerPrefsManager.playerMaxLevel &&
                unlockAreaDict.ContainsKey(index))
            {
                GameObject areaCovering = unlockAreaDict[index];
                if (areaCovering != null)
                {
                    areaCovering.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Draws the line from the previous normal marker to this one; index 0 has no predecessor, so
    /// it gets no line.
    /// </summary>
    private void DrawLineLevel(Level level, int index)
    {
        if (index >= levelPositions.Length)
        {
            return;
        }

        if (index >= DataManager.Instance.gameLevels.Length)
        {
            return;
        }

        if (index <= 0)
        {
            return;
        }

        RawImage line = Instantiate(linePrefab);
        line.transform.SetParent(lineContainer.transform, false);
        var imageRect = line.GetComponent<RectTransform>();

        //posX
        RectTransform currentPosition = levelPositions[index];
        RectTransform lastPosition = levelPositions[index - 1];
        // The line is anchored at the current marker and rotated toward the previous one, so its
        // pivot setup decides whether it spans the gap.
        imageRect.localPosition = currentPosition.localPosition;

        //width
        float distance = Vector3.Distance(currentPosition.localPosition, lastPosition.localPosition);
        imageRect.sizeDelta = new Vector2(distance, imageRect.sizeDelta.y);

        // The UV width scales with length so the texture repeats once per 20 units; a 200-unit
        // line gets a UV width of 10 instead of stretching one copy.
        Rect rect = line.uvRect;
        rect.width = distance / 20;
        line.uvRect = rect;

        //rotation
        Vector3 distanceWith = lastPosition.position - currentPosition.position;
        float directionModify = currentPosition.position.y < lastPosition.position.y ? 1 : -1;
        line.transform.rotation = Quaternion.Euler(0, 0, Vector3.Angle(Vector3.right, distanceWith) * directionModify);


        //color
        if (Extension.isLevelAvailable(index, LevelType.Normal))
        {
            line.color = new Color(0, 210, 255);
        }
        else
        {
            line.color = new Color(0.3f, 0.3f, 0.3f);
        }
    }




    /// <summary>
    /// Checks run from cheapest to most specific: a normal level past playerMaxLevel, a special
    /// level whose unlockLevel is not reached, then the star requirement. Each failure shows a
    /// popup and returns before any saved state changes.
    /// </summary>
    public void SelectLevel(int index, LevelType type)
    {
        if (type == LevelType.Normal && index > PlayerPrefsManager.playerMaxLevel)
        {
            //chua unlocked hien thong bao
            InfoPopup infoPopup = Instantiate(DataManager.Instance.infoPopupPrefab);
            infoPopup.Show("Stage locked", "Complete previous stages first", null, "GET", null);
            return;
        }

        if (type == LevelType.Special)
        {
            SpecialLevelData specialLevel = DataManager.Instance.specialLevels[index];
            //co level da unlocked tuc la level truoc do da unlocked
            //hien thong bao canh bao
            if (specialLevel.unlockLevel > PlayerPrefsManager.playerMaxLevel)
            {
                InfoPopup infoPopup = Instantiate(DataManager.Instance.infoPopupPrefab);
                infoPopup.Show("Stage locked",
                    string.Format("Pass stage {0} to unlock this stage", specialLevel.unlockLevel),
                    null,
                    "GET",
                    null);
                return;
            }
        }

        //check unlock
        int remainStar = 0;
        var isAvailable = Extension.isLevelAvailable(index, type, out remainStar);
        if (!isAvailable)
        {
            InfoPopup infoPopup = Instantiate(DataManager.Instance.infoPopupPrefab);
            infoPopup.Show("Stage locked",
                string.Format("Need {0} star{1} more to unlock this stage", remainStar, remainStar > 1 ? "s" : string.Empty),
                null,
                "GET",
                null);
            return;
        }

        //show di chuyen mau di chuyen den level
        var levelPosition = (type == LevelType.Special) ? specialPositions[index] : levelPositions[index];

        planeThumb.transform.position = levelPosition.position;

        PlayerPrefsManager.selectedLevel = index;
        PlayerPrefsManager.selectedLevelType = type;
        // Earlier selections' callbacks are cleared, so showing the panel fills it only with this
        // level's data.
        levelCanvas.onShow.RemoveAllListeners();
        //popup level
        LevelData levelData = type == LevelType.Special ? DataManager.Instance.specialLevels[index] : DataManager.Instance.gameLevels[index];
        List<PlayerLevelData> listLevelData = type == LevelType.Special ? PlayerPrefsManager.playerSpecialLevelDataList : PlayerPrefsManager.playerLevelDataList;
        PlayerLevelData playerLevelData;
        // The saved progress list can be shorter than the level list for levels never played; a
        // new PlayerLevelData stands in for those.
        if (index < listLevelData.Count)
        {
            playerLevelData = listLevelData[index];
        }
        else
        {
            playerLevelData = new PlayerLevelData();
        }
        levelCanvas.onShow.AddListener(() =>
        {
            // The panel shows the 1-based stage number and gets two callbacks: one loads the
            // MainPlay scene, the other jumps to the plane shop screen.
            levelPanel.UpdateViewWithLevel(playerLevelData, levelData, (index + 1), PlayerPrefsManager.selectedLevelType, () => { sceneController.LoadScene("MainPlay"); },
                () => { sceneController.QuickGoToScreen(QuickViewScreen.PlaneShop, true); });
        });
        levelCanvas.Show();
    }

    /// <summary>
    /// Clamps the index to both the marker array and the level data, then scrolls so the marker
    /// sits at the left edge where the content allows it.
    /// </summary>
    public void SnapToLevel(int level, LevelType type)
    {
        switch (type)
        {
            case LevelType.Normal:
                // For example, level 50 with 40 positions and 30 levels becomes 29.
                level = Mathf.Min(level, levelPositions.Length - 1,
                    DataManager.Instance.gameLevels.Length - 1);
                break;
            case LevelType.Special:
                level = Mathf.Min(level, specialPositions.Length - 1,
                    DataManager.Instance.specialLevels.Length - 1);
                break;
        }

        var levelPosition = (type == LevelType.Special) ? specialPositions[level] : levelPositions[level];
        // Forces layout so the marker's world position is current before it is converted into the
        // scroll view's local space.
        Canvas.ForceUpdateCanvases();

        // Negating the marker's local x gives the content shift that brings it to the scroll view
        // origin. The result is clamped between 0 and minus the content width plus 720, so a
        // 3000-wide content can shift at most to -2280.
        float xOffset = -scrollRect.transform.InverseTransformPoint(levelPosition.position).x;
        xOffset = Mathf.Min(0, xOffset);
        xOffset = Mathf.Max(-contentRect.sizeDelta.x + 720, xOffset);

        contentRect.anchoredPosition = new Vector2(xOffset, contentRect.anchoredPosition.y);
    }

    public void OpenPreItemShop(PreItem item)
    {
        preItemShopPanel.UpdateView(item);
    }

    /// <summary>
    /// Shows at most one gift per batch of wins: winCount is reset before the gift is created.
    /// </summary>
    private void DisplayGift()
    {
        if (PlayerPrefsManager.winCount <= 0)
        {
            return;
        }

        if (giftPositions.Length <= 0)
        {
            return;
        }

        PlayerPrefsManager.winCount = 0;
        Transform finalTransform = giftPositions[0];
        float minimizeDistance = Mathf.Infinity;
        // Each gift position is scored by its squared distance from the viewport centre (0.5,
        // 0.5); the nearest wins, and ties keep the earlier entry.
        Vector3 cameraCenter = new Vector3(0.5f, 0.5f, 0f);
        foreach (Transform giftPosition in giftPositions)
        {
            var distance = Camera.main.WorldToViewportPoint(giftPosition.position) - cameraCenter;
            if (distance.sqrMagnitude < minimizeDistance)
            {
                minimizeDistance = distance.sqrMagnitude;
                finalTransform = giftPosition;
            }
        }
        //showAnimation
        Instantiate(giftPrefab, finalTransform, false);
    }

    /// <summary>
    /// Takes the same clamp as SnapToLevel, so an index past the data lands on the last real marker
    /// before the availability walk starts.
    /// </summary>
    private void DisplayPlaneThumb(int level, bool unlock, LevelType type)
    {
        switch (type)
        {
            case LevelType.Normal:
                level = Mathf.Min(level,
                    levelPositions.Length - 1,
                    DataManager.Instance.gameLevels.Length - 1);
                break;
            case LevelType.Special:
                level = Mathf.Min(level,
                    specialPositions.Length - 1,
                    DataManager.Instance.specialLevels.Length - 1);
                break;
        }

        // Steps back one level at a time until it finds an available level or reaches level 0. The
        // unlock animation is dropped on the way back; it runs only between two normal markers.
        if (level != 0 && !Extension.isLevelAvailable(level, type))
        {
            DisplayPlaneThumb(level - 1, false, type);
        }
        else if (unlock && type == LevelType.Normal && level > 0 && level < levelPositions.Length - 1)
        {
            var lastLevelPos = levelPositions[level - 1];
            var currentLevelPos = levelPositions[level];

            // The plane starts on the previous marker and follows a one-second Catmull-Rom path to
            // the new one; Restart plays it from the start.
            planeThumb.position = lastLevelPos.position;
            var paths = new Vector3[] { lastLevelPos.position, currentLevelPos.position };
            planeThumb.DOPath(paths, 1, PathType.CatmullRom).Restart();
        }
        else
        {
            var currentLevelPos = (type == LevelType.Special) ? specialPositions[level] : levelPositions[level];
            planeThumb.position = currentLevelPos.position;
        }
    }


    /// <summary>
    /// The callback receives the first level button's world position once the other buttons are
    /// locked.
    /// </summary>
    public void ShowTutorial(Action<Vector3> pointButton)
    {
        StartCoroutine(WaitTilFinish(pointButton));
    }

    IEnumerator WaitTilFinish(Action<Vector3> pointButton)
    {
        // Waits one second only if the first level button has not been assigned yet.
        if (firstLevelButton == null)
        {
            yield return new WaitForSeconds(1);
        }
        // Every interactable button in the scene except the first level marker is disabled, and a
        // CanvasGroup is preferred when there is one. They are kept to be enabled again at the end.
        tutorialButtons = Array.FindAll(FindObjectsOfType<Button>(), b => b.interactable);

        foreach (Button btn in tutorialButtons)
        {
            // Buttons are matched to the first level button by instance ID; only that button gets
            // the listener that ends the tutorial.
            if (btn.GetInstanceID() == firstLevelButton.GetInstanceID())
            {
                btn.onClick.AddListener(OnEndTutorial);
            }
            else
            {
                CanvasGroup canvasGroup = btn.GetComponent<CanvasGroup>();
                if (canvasGroup != null)
                {
                    canvasGroup.interactable = false;
                }
                else
                {
                    btn.interactable = false;
                }
            }
        }

        pointButton(firstLevelButton.transform.position);
    }

    /// <summary>
    /// Reverses WaitTilFinish: it removes its own listener so later clicks do not repeat it,
    /// re-enables each stored button the same way it was disabled, then posts the walkthrough's
    /// next-step event.
    /// </summary>
    public void OnEndTutorial()
    {
        firstLevelButton.onClick.RemoveListener(OnEndTutorial);
        foreach (Button btn in tutorialButtons)
        {
            CanvasGroup canvasGroup = btn.GetComponent<CanvasGroup>();
            if (canvasGroup != null)
            {
                canvasGroup.interactable = true;
            }
            else
            {
                btn.interactable = true;
            }
        }

        EventDispatcher.Instance.PostEvent(EventID.OnNextStepWalkthrough);
    }
}
