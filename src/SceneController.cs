/*
 * Base controller for a scene's UI. It loads another scene behind a progress popup and sends the
 * Escape (back) key to the newest open popup or to a subclass hook. Popups announce themselves
 * through EventDispatcher, which keeps the popups list ordered newest first. Subclasses overriding
 * Awake, OnDestroy or Update should call the base versions so the listeners stay registered and
 * back handling keeps working.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using ZALDATO;
using Firebase.Messaging;

public class SceneController : MonoBehaviour {
	public LoadingPopup loadingPopupPrefab;

	AsyncOperation asyncOperation;
	LoadingPopup loadingPopup;
	bool loading;

	[SerializeField]
	public List<GameObject> popups;

	public bool disableBack;

	protected bool pauseLoadScene;

	public bool allowNotify = true;

	public void LoadScene(string name) {
		// Later calls return while an operation is held, so one controller starts only one scene
		// load.
		if (asyncOperation != null)
			return;

		asyncOperation = SceneManager.LoadSceneAsync (name);
		// Activation is held back, so Unity stops progress at 0.9 until Loading releases it.
		asyncOperation.allowSceneActivation = false;
		loadingPopup = Instantiate(loadingPopupPrefab);
		StartCoroutine (Loading ());
		if (ZALDATOScripts.THIS != null)
			ZALDATOScripts.THIS.HideBanner ();
	}

	IEnumerator Loading() {
		loading = true;
		// Reports progress each frame; a subclass can set pauseLoadScene to hold both this loop
		// and the final activation.
		while (asyncOperation.progress < 0.9f) {
			if (pauseLoadScene) {
				yield return new WaitUntil (() => !pauseLoadScene);
			}
			loadingPopup.UpdateProgress (asyncOperation.progress);
			yield return null;
		}
		if (pauseLoadScene) {
			yield return new WaitUntil (() => !pauseLoadScene);
		}
		loading = false;
		asyncOperation.allowSceneActivation = true;
	}

	public void UnloadScene() {
		SceneManager.UnloadSceneAsync (SceneManager.GetActiveScene ());
	}

	[EnumAction(typeof(QuickViewScreen))]
	public virtual void QuickGoToScreen(int screen) {
		QuickGoToScreen ((QuickViewScreen) screen);
	}

	public virtual void QuickGoToScreen(QuickViewScreen screen, bool animated=false) {
		if (screen == QuickViewScreen.None)
			return;
		// Stores the target screen for the Menu scene to read after it loads.
		PlayerPrefsManager.quickViewScreen = screen;
		LoadScene ("Menu");
	}

	protected virtual void Awake() {
		EventDispatcher.Instance.RegisterListener(EventID.OnNewPopupShow, OnNewPopupShow);
		EventDispatcher.Instance.RegisterListener(EventID.OnNewPopupHide, OnNewPopupHide);
	}

	protected virtual void OnDestroy() {
		EventDispatcher.Instance.RemoveListener(EventID.OnNewPopupShow, OnNewPopupShow);
		EventDispatcher.Instance.RemoveListener(EventID.OnNewPopupHide, OnNewPopupHide);
	}

	protected virtual void Update() {
		if (Input.GetKeyDown (KeyCode.Escape)) {
			// Back is ignored during a load or while disableBack is set.
			if (loading || disableBack)
				return;
			bool done = false;
			// Newest popups sit at the front, so the first active one is the most recent. It
			// closes through its UIController when present, or is just deactivated, and one key
			// press closes only one popup.
			foreach (var popup in popups) {
				if (popup.activeInHierarchy) {
					var controller = popup.GetComponent<UIController> ();
					if (controller)
						controller.Hide ();
					else
						popup.SetActive (false);
					done = true;
					break;
				}
			}
			if (!done) {
				OnPhysicalBackClicked ();
			}
		}
	}

	/// <summary>
	/// Empty hook run when back finds no open popup; subclasses override it.
	/// </summary>
	protected virtual void OnPhysicalBackClicked() {
	}

	protected virtual void OnNewPopupShow(object o) {
		var go = (GameObject)o;
		if (go != null)
			popups.Insert (0, go);
	}

	protected virtual void OnNewPopupHide(object o) {
		var go = (GameObject)o;
		if (go != null)
			popups.Remove (go);
	}
}
