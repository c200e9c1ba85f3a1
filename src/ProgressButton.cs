using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Cool-down button: after ActiveAfter(seconds) it is not interactable while its fill image counts
/// down from full to empty in game time, then it is interactable again.
/// </summary>
public class ProgressButton : MonoBehaviour {
    public Button button;
    public Image progressImage;

    public void ActiveAfter(float seconds) {
        StopAllCoroutines();
        StartCoroutine(CountDown(seconds));
    }

    private IEnumerator CountDown(float seconds) {
        button.interactable = false;
        for (float remain = seconds; remain > 0; remain -= Time.deltaTime) {
            progressImage.fillAmount = remain / seconds;
            yield return null;
        }
        progressImage.fillAmount = 0;
        button.interactable = true;
    }
}
