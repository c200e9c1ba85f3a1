/*
 * Fills one achievement row from an AchievementGroup's current achievement: upper-case title,
 * description, reward slots and a progress bar. The get button shows while CanReward is true, the
 * done marker while the group is done, and the slider only when neither holds, so a claimable or
 * finished group shows no bar.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementItem : MonoBehaviour {
    
    public Text titleText;
    public Text descriptionText;
    public MyButton[] rewards;

    public Slider slider;
    public Text sliderText;
    public Button getButton;

    public GameObject doneButton;

    public void UpdateView(AchievementGroup achievementGroup){
        titleText.text = achievementGroup.currentAchievement.title.ToUpper();
        descriptionText.text = achievementGroup.currentAchievement.description;
        for (int i = 0; i < rewards.Length; i++) {
            var reward = rewards[i];
            // Slots past the gift box length are hidden, so three slots with a two-gift box show
            // two; gifts past the slot count are not shown.
            if (i >= achievementGroup.currentAchievement.giftBox.Length) {
                reward.gameObject.SetActive(false);
                continue;
            }
            reward.gameObject.SetActive(true);
            Giftable giftable = achievementGroup.currentAchievement.giftBox [i];
            reward.mainText.text = giftable.Total();
            reward.leftImage.sprite = giftable.Thumbnail();
        }
        getButton.gameObject.SetActive(achievementGroup.currentAchievement.CanReward());
        doneButton.SetActive(achievementGroup.isDone);

        slider.maxValue = achievementGroup.currentAchievement.activationValue;
        slider.value = achievementGroup.currentAchievement.value;
        sliderText.text = slider.value + " / " + slider.maxValue;
        slider.gameObject.SetActive(!achievementGroup.currentAchievement.CanReward() && !achievementGroup.isDone);
    }
}
