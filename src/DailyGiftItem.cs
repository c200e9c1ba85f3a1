/*
 * Fills one daily-gift cell with a gift's total and thumbnail, and marks it as claimed or as the
 * current day by comparing its 1-based day number with saved progress.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class DailyGiftItem : GameItem
{
    public Text indexText;

    public void UpdateView(int index, Giftable gift)
    {
        mainText.text = gift.Total();
        itemImage.sprite = gift.Thumbnail();

        // For example, index 2 is day 3: it is selected once receivedLoginReward reaches 3 and
        // highlighted while loginDay is 3.
        if ((index + 1) <= PlayerPrefsManager.receivedLoginReward)
        {
            isSelected = true;
        }
        else
        {
            isSelected = false;
        }

        if ((index + 1) == PlayerPrefsManager.loginDay)
        {
            isHighlight = true;
        }
        else
        {
            isHighlight = false;
        }

        indexText.text = (index + 1) + string.Empty;
    }
}
