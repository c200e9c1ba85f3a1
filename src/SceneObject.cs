using UnityEngine;

public class SceneObject : MonoBehaviour {

	public string sceneName;

	void OnEnable() {
		Singleton<SceneStack>.Instance.AddScene (this);
	}

	void OnDisable() {
		Singleton<SceneStack>.Instance.RemoveScene (this);
	}
}
