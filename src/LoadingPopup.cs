/*
 * Shows a 0 to 1 progress value as a rounded percentage in progressText, so 0.456 shows 46.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadingPopup : MonoBehaviour {
    [SerializeField] private Text progressText;

    public void UpdateProgress(float progress) {
        progressText.text = string.Format("{0:p0}", progress);
    }
}
