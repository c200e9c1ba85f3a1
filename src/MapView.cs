/*
 * Calls the scene controller's OnView each time this map view becomes enabled.
 */
using UnityEngine;

public class MapView : MonoBehaviour
{
	public MapSceneController sceneController;

	void OnEnable ()
	{
		sceneController.OnView();
	}
}
