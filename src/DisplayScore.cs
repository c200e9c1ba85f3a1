/*
 * Shows a score with digits grouped by three, such as 1,234,567.
 */
using UnityEngine;
using UnityEngine.UI;

public class DisplayScore : MonoBehaviour {
    public Text scoreText;

    public void ShowScore(int score) {
        scoreText.text = score.ToFullNumberString();
    }
}
