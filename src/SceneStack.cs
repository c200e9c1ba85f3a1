/*
 * Keeps enabled SceneObjects in enable order and logs the top screen name to Google Analytics on
 * each change.
 */
using System.Collections.Generic;
using UnityEngine;

public class SceneStack : Singleton<SceneStack> {
	public List<SceneObject> scenes;

	public override void OnCreated ()
	{
		base.OnCreated ();
		scenes = new List<SceneObject> ();
	}

	public void AddScene(SceneObject obj) {
		scenes.Add (obj);
		GoogleAnalyticManager.Instance.googleAnalytics.LogScreen (new AppViewHitBuilder ().SetScreenName (obj.sceneName));
	}

	public void RemoveScene(SceneObject obj) {
		// After a removal, the last remaining entry is logged again as the screen now shown;
		// nothing is logged when the list is empty.
		scenes.Remove (obj);
		if (scenes.Count > 0) {
			SceneObject target = scenes [scenes.Count - 1];
			GoogleAnalyticManager.Instance.googleAnalytics.LogScreen (new AppViewHitBuilder ().SetScreenName (target.sceneName));
		}
	}
}
