/*
 * Fills one leaderboard row from a TopPlayer: name, score and a rank badge. Ranks 1 to 3 each get
 * their own sprite and hide the number text. Any other rank uses the fourth sprite and shows the
 * rank number.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankItem : MonoBehaviour {

	public Image rankThumb;
	public Text rankIndex;
	public Text nameText;
	public Text scoreText;

	public Sprite firstSprite;
	public Sprite secondSprite;
	public Sprite thirdSprite;
	public Sprite fourSprite;

	public void UpdateView(TopPlayer player) {
		nameText.text = player.name;
		// The current player's name is white; every other name is cyan.
		nameText.color = player.isCurrentPlayer ? new Color (1, 1, 1) : new Color (0, 1, 1);
		scoreText.text = player.score.ToFullNumberString ();
		switch (player.rank) {
		case 1:
			rankThumb.sprite = firstSprite;
			rankIndex.gameObject.SetActive (false);
			break;
		case 2:
			rankThumb.sprite = secondSprite;
			rankIndex.gameObject.SetActive (false);
			break;
		case 3:
			rankThumb.sprite = thirdSprite;
			rankIndex.gameObject.SetActive (false);
			break;
		default:
			rankThumb.sprite = fourSprite;
			rankIndex.gameObject.SetActive (true);
			rankIndex.text = player.rank + "";
			break;
		}
	}
}
