/*
 * Fills the leaderboard list on request. OnView shows the loading indicator, asks
 * LeaderboardManager for scores and rebuilds the rows in the callback. An active indicator marks a
 * request in flight, and both OnView and OnUnview check it.
 */
using UnityEngine;

public class RankSceneController : MonoBehaviour {

	public GameObject loading;
	public Transform container;
	public RankItem rankItemPrefab;
	public GameObject borderItemPrefab;

	bool hasBorder = false;

	public void OnView() {
		lock (this) {
			// A request is already pending, so a second one is not started.
			if (loading.activeInHierarchy) {
				return;
			}
			loading.SetActive (true);
			LeaderboardManager.Instance.LoadScore (
				(TopPlayer[] topPlayers) => {
					lock (this) {
						// With no result, the indicator is hidden and the existing rows are kept.
						if (topPlayers == null) {
							loading.SetActive (false);
							return;
						}

						foreach (Transform child in container.transform) {
							Destroy (child.gameObject);
						}
						hasBorder = false;
						for (int i = 0; i < topPlayers.Length; i++) {
							TopPlayer player = topPlayers [i];
							// One border row goes before the first player ranked above 10; for
							// ranks 1 to 10 followed by 57, it sits between 10 and 57.
							if (player.rank > 10 && !hasBorder) {
								hasBorder = true;
								GameObject borderItem = Instantiate (borderItemPrefab);
								borderItem.transform.SetParent(container, false);
							}
							RankItem item = Instantiate (rankItemPrefab);
							item.UpdateView (player);
							item.transform.SetParent (container, false);
						}
						loading.SetActive (false);
					}
				});
		}
	}

	public void OnUnview() {
		// Rows are kept while a load is pending, because its callback clears and rebuilds them.
		if (!loading.activeInHierarchy) {
			foreach (Transform child in container.transform)
			{
				Destroy(child.gameObject);
			}
			hasBorder = false;
		}
	}
}
