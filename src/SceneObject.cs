/*
 * Registers with SceneStack while enabled and unregisters when disabled.
 */
using UnityEngine;

public class SceneObject : MonoBehaviour {

	public string sceneName;

	void OnEnable() {
		SceneStack.Instance.AddScene (this);
	}

	void OnDisable() {
		SceneStack.Instance.RemoveScene (this);
	}
}
