/*
 * Fills one daily quest row from a DailyQuest with a description, reward slots, claim button, done
 * marker and progress bar, with the same layout as the achievement row but keyed on the quest's
 * rewarded flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyQuestItem : MonoBehaviour {

    public Text descriptionText;
    public MyButton[] rewards;

    public Slider slider;
    public Text sliderText;
    public Button getButton;

    public GameObject doneButton;

    public void UpdateView(DailyQuest quest){
        descriptionText.text = quest.description;
        for (int i = 0; i < rewards.Length; i++) {
            var reward = rewards[i];
            // Slots past the gift box length are hidden; extra gifts beyond the slot count are not
            // shown.
            if (i >= quest.giftBox.Length) {
                reward.gameObject.SetActive(false);
                continue;
            }
            reward.gameObject.SetActive(true);
            Giftable giftable = quest.giftBox [i];
            reward.mainText.text = giftable.Total();
            reward.leftImage.sprite = giftable.Thumbnail();
        }
        getButton.gameObject.SetActive(quest.CanReward());
        doneButton.SetActive(quest.rewarded);

        slider.maxValue = quest.activationValue;
        slider.value = quest.value;
        sliderText.text = slider.value + " / " + slider.maxValue;
        // The bar shows only while the quest is neither claimable nor rewarded.
        slider.gameObject.SetActive(!quest.CanReward() && !quest.rewarded);
    }
}
