/*
 * Tutorial pointer support. Start registers ShowTutorial for the OnNextStepWalkthrough event and
 * also calls it once through a coroutine with a zero delay. OnDestroy removes the listener.
 * PointButton shows the arrow and moves it to a world position.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Walkthrough : MonoBehaviour
{
    public Transform arrow;
    public UIController dailyGiftCanvas;
    public DailyGiftPanel dailyGiftPanel;
    public MenuSceneController menuController;
    public LevelPanel levelPanel;
    private void Start()
    {
        EventDispatcher.Instance.RegisterListener(EventID.OnNextStepWalkthrough, ShowTutorial);
        StartCoroutine(ShowTutorialAfter(0f));
    }

    private void OnDestroy()
    {
        EventDispatcher.Instance.RemoveListener(EventID.OnNextStepWalkthrough, ShowTutorial);
    }

    private IEnumerator ShowTutorialAfter(float sec)
    {
        // Start passes 0, so this waits only for the coroutine's first resume.
        yield return new WaitForSeconds(sec);
        ShowTutorial(null);
    }

    private void ShowTutorial(object o)
    {
    }

    private void PointButton(Vector3 pos)
    {
        arrow.gameObject.SetActive(true);
        // The position is in world space, because it sets Transform.position and not
        // localPosition.
        arrow.position = pos;
    }
}
