/*
 * Runs a first-run tutorial that guides the player to one control at a time. A shadow panel at
 * canvas sorting order 40 dims the screen, the control for the current step is raised to 41 above
 * it, and a pointer effect is parented onto that control. Each button handler acts only when
 * check_Step_tutorial equals its own step: it lowers its control, raises the next one, moves the
 * pointer and saves the new step to PlayerPrefs, so a restart resumes there. Steps 1 to 12 cover
 * daily gift, campaign, level, items and play, and steps 14 to 17 cover going back to the map and
 * upgrading.
 */
using UnityEngine;
using System.Collections;

public class TutController : MonoBehaviour {
	/// <summary>
	/// Current tutorial step, shared by all handlers and written to the PlayerPrefs key of the same
	/// name after each change.
	/// </summary>
	public static int check_Step_tutorial; 
	/// <summary>
	/// Set in Awake, so it refers to the most recently awoken instance.
	/// </summary>
	public static TutController _tutorial;

	/// <summary>
	/// Pointer effect instance; it is null until ShowBtnTut1, Show_Menu_Step or Show_After_mainPlay
	/// creates it.
	/// </summary>
	GameObject obj_crr_obj_Tut_Eff;
	public GameObject obj_shadowPanel;
	public GameObject obj_PlaneThumb;
	public GameObject obj_Level_1;
	public GameObject obj_PanelMission;
	public GameObject obj_Item_Support;
	public GameObject obj_Item_Health;
	public GameObject obj_Item_Ammo;
	public GameObject obj_Item_Skill;
	public GameObject obj_Plane_Upgrade;
	public GameObject obj_Upgrade;
	public GameObject obj_PanelInfoUpgrad;
	public GameObject obj_Tut_Eff;
	public GameObject obj_Player1;
	public GameObject obj_Player2;
	public GameObject obj_Player3;
	public GameObject obj_Player4;
	public GameObject obj_Thumb;

	public GameObject btn_DaiGif; 
	public GameObject btn_CollectDailyGift;
	public GameObject btn_CloseDailyGift;
	public GameObject btn_Campaign;
	public GameObject btn_Easy;
	public GameObject btn_Play_Game;
	public GameObject btn_BackMap;
	public GameObject btn_Upgrade;

	public Transform trs_parentDailyGiftItem_1;
	// Use this for initialization
	void Awake () {
		_tutorial = this;
	}
	void Start () {
		DontDestroyOnLoad (gameObject);

		// With a saved step, the menu walk (steps 1 to 11) goes on from it, and Show_After_mainPlay
		// reacts to step 14. Any other saved step shows nothing here.
		if (PlayerPrefs.HasKey ("check_Step_tutorial")) {
			check_Step_tutorial = PlayerPrefs.GetInt ("check_Step_tutorial");
			print ("<color=green>=======================</color>" + check_Step_tutorial);

			Show_Menu_Step ();
			// The step ranges of these two calls do not overlap, so at most one of them creates a
			// pointer.
			Show_After_mainPlay ();
		} else {
			// No saved key means a first run, so the tutorial starts at the daily gift button.
			EnableObject ();
		}


	}

	/// <summary>
	/// Shows child i and hides child j of the pointer effect, then moves it onto go, centred. The
	/// effect must already be instantiated by ShowBtnTut1, Show_Menu_Step or Show_After_mainPlay, or
	/// this throws.
	/// </summary>
	public void Set_Poss_obj_Tut_Eff(GameObject go,int i,int j){
		obj_crr_obj_Tut_Eff.transform.GetChild (i).gameObject.SetActive (true);
		obj_crr_obj_Tut_Eff.transform.GetChild (j).gameObject.SetActive (false);
		obj_crr_obj_Tut_Eff.transform.SetParent (go.transform);
		obj_crr_obj_Tut_Eff.transform.localPosition = new Vector3 (0f, 0f, 0f);
	}

	public void EnableObject(){
		// Saving step 1 makes later starts take the Show_Menu_Step path instead of this one.
		ShowBtnTut1 ();
		check_Step_tutorial = 1;
		PlayerPrefs.SetInt ("check_Step_tutorial", check_Step_tutorial);
	}
	public void ShowBtnTut1(){
		obj_shadowPanel.SetActive (true);
		// Only controls at order 41 draw above this shadow, and the handlers drop finished
		// controls back to lower orders such as 0, 3, 6 or 17 to put them under it.
		obj_shadowPanel.GetComponent<Canvas> ().sortingOrder = 40;
		btn_DaiGif.GetComponent<Canvas> ().sortingOrder = 41;
		obj_crr_obj_Tut_Eff = Instantiate (obj_Tut_Eff);
		Set_Poss_obj_Tut_Eff (btn_DaiGif,2,1);

	}
	/// <summary>
	/// set toltip chọn DailyGift
	/// </summary>
	public void Btn_DailyGift(){
		// The step check makes repeated or out-of-order taps do nothing, as in each step handler
		// below.
		if(check_Step_tutorial==1){
			btn_DaiGif.GetComponent<Canvas> ().sortingOrder = 0;
			btn_CollectDailyGift.GetComponent<Canvas> ().sortingOrder = 41;
			Set_Poss_obj_Tut_Eff (btn_CollectDailyGift,2,1);
			StartCoroutine (Delay_ShowGiftItem_1 ());

			check_Step_tutorial = 2;
			PlayerPrefs.SetInt ("check_Step_tutorial", check_Step_tutorial);
		}

	}
	IEnumerator Delay_ShowGiftItem_1(){
		yield return new WaitForSeconds (0.5f);
		// overrideSorting lets this nested canvas use its own sorting order instead of its
		// parent's, so order 41 takes effect half a second after the tap.
		trs_parentDailyGiftItem_1.GetChild (0).gameObject.GetComponent<Canvas> ().overrideSorting = true;
		trs_parentDailyGiftItem_1.GetChild (0).gameObject.GetComponent<Canvas> ().sortingLayerName = "UI";
		trs_parentDailyGiftItem_1.GetChild (0).gameObject.GetComponent<Canvas> ().sortingOrder = 41;
	}
	/// <summary>
	/// nhan item daily gift
	/// </summary>
	public void Btn_Collect_DailyGift(){
		if (check_Step_tutorial == 2) {
			
			// The gift item and the collect button drop to 6, below the shadow, while the close
			// button is raised.
			trs_parentDailyGiftItem_1.GetChild (0).gameObject.GetComponent<Canvas> ().sortingOrder = 6;
			btn_CollectDailyGift.GetComponent<Canvas> ().sortingOrder = 6;
			btn_CloseDailyGift.GetComponent<Canvas> ().sortingOrder = 41;
			Set_Poss_obj_Tut_Eff (btn_CloseDailyGift, 1, 2);

			check_Step_tutorial = 3;
			PlayerPrefs.SetInt ("check_Step_tutorial", check_Step_tutorial);
		}
	}
	/// <summary>
	/// dong daily gift
	/// </summary>
	public void Btn_CloseDailyGift(){
		if (check_Step_tutorial == 3) {
			
			btn_CloseDailyGift.GetComponent<Canvas> ().sortingOrder = 6;
			btn_Campaign.GetComponent<Canvas> ().sortingOrder = 41;
			Set_Poss_obj_Tut_Eff (btn_Campaign, 2, 1);

			// Replaces the centring done just above with a fixed offset from the campaign button.
			obj_crr_obj_Tut_Eff.transform.localPosition =new Vector3 (-180, 280, 0);
			check_Step_tutorial = 4;
			PlayerPrefs.SetInt ("check_Step_tutorial", check_Step_tutorial);
		}
	}
	/// <summary>
	/// chon campaign
	/// </summary>
	public void Btn_Campaign(){
		if (check_Step_tutorial == 4) {
			
			btn_Campaign.GetComponent<Canvas> ().sortingOrder = 0;
			obj_PlaneThumb.GetComponent<Canvas> ().sortingOrder = 41;
			// The plane thumbnail is raised along with level 1 but gets no pointer, and both drop
			// to 3 on the next step.
			obj_Level_1.GetComponent<Canvas> ().sortingOrder = 41;
			Set_Poss_obj_Tut_Eff (obj_Level_1, 2, 1);

			check_Step_tutorial = 5;
			PlayerPrefs.SetInt ("check_Step_tutorial", check_Step_tutorial);
		}
	}
	/// <summary>
	/// chon chap 1
	/// </summary>
	public void Btn_Level_1(){
		if (check_Step_tutorial == 5) {
			
			obj_PlaneThumb.GetComponent<Canvas> ().sortingOrder = 3;
			obj_Level_1.GetComponent<Canvas> ().sortingOrder = 3;
			btn_Easy.GetComponent<Canvas> ().sortingOrder = 41;
			Set_Poss_obj_Tut_Eff (btn_Easy, 1, 2);
			check_Step_tutorial = 6;
			PlayerPrefs.SetInt ("check_Step_tutorial", check_Step_tutorial);
		}
	}

	/// <summary>
	/// chon level easy 
	/// </summary>
	public void Btn_Easy(){
		if (check_Step_tutorial == 6) {
			
			btn_Easy.GetComponent<Canvas> ().sortingOrder = 17;
			obj_PanelMission.GetComponent<Canvas> ().sortingOrder = 41;
			// The pointer stays hidden for 1 s, then reappears on the support item. The step is
			// already 7, so the support item responds during that second too, and the pointer then
			// reappears on the step reached.
			obj_crr_obj_Tut_Eff.SetActive (false);
			StartCoroutine (Delay_Finish_PanelMission ());
			check_Step_tutorial = 7;
			PlayerPrefs.SetInt ("check_Step_tutorial", check_Step_tutorial);
		}
	}
	IEnumerator Delay_Finish_PanelMission(){
		yield return new WaitForSeconds (1);
		// After the second has passed, the mission panel drops to 16, below the shadow at 40.
		obj_PanelMission.GetComponent<Canvas> ().sortingOrder = 16;
		obj_crr_obj_Tut_Eff.SetActive (true);
		if (check_Step_tutorial == 7) {
			obj_Item_Support.GetComponent<Canvas> ().sortingOrder = 41;
			Set_Poss_obj_Tut_Eff (obj_Item_Support, 2, 1);
		}
	}

	/// <summary>
	/// Steps 7 to 10 go through the support, health, ammo and skill items in turn, each dropping
	/// the previous item to 17 and pointing at the next; step 10 leads to the play button.
	/// </summary>
	public void Btn_Item_Support(){
		if (check_Step_tutorial == 7) {
			
			obj_Item_Support.GetComponent<Canvas> ().sortingOrder = 17;
			obj_Item_Health.GetComponent<Canvas> ().sortingOrder = 41;
			Set_Poss_obj_Tut_Eff (obj_Item_Health, 2, 1);
			check_Step_tutorial = 8;
			PlayerPrefs.SetInt ("check_Step_tutorial", check_Step_tutorial);
		}
	}
	public void Btn_Item_Health(){
		if (check_Step_tutorial == 8) {
			
			obj_Item_Health.GetComponent<Canvas> ().sortingOrder = 17;
			obj_Item_Ammo.GetComponent<Canvas> ().sortingOrder = 41;
			Set_Poss_obj_Tut_Eff (obj_Item_Ammo, 2, 1);

			check_Step_tutorial = 9;
			PlayerPrefs.SetInt ("check_Step_tutorial", check_Step_tutorial);
		}
	}
	public void Btn_Item_Ammo(){
		if (check_Step_tutorial == 9) {
			
			obj_Item_Ammo.GetComponent<Canvas> ().sortingOrder = 17;
			obj_Item_Skill.GetComponent<Canvas> ().sortingOrder = 41;
			Set_Poss_obj_Tut_Eff (obj_Item_Skill, 2, 1);

			check_Step_tutorial = 10;
			PlayerPrefs.SetInt ("check_Step_tutorial", check_Step_tutorial);
		}
	}
	public void Btn_Item_Skill(){
		if (check_Step_tutorial == 10) {
			
			obj_Item_Skill.GetComponent<Canvas> ().sortingOrder = 17;
			btn_Play_Game.GetComponent<Canvas> ().sortingOrder = 41;
			Set_Poss_obj_Tut_Eff (btn_Play_Game, 2, 1);

			check_Step_tutorial = 11;
			PlayerPrefs.SetInt ("check_Step_tutorial", check_Step_tutorial);
		}
	}
	public void Btn_Play_Game(){
		if (check_Step_tutorial == 11) {
			
			btn_Play_Game.GetComponent<Canvas> ().sortingOrder = 17;
			// The shadow panel stays active here, and only the pointer is hidden at step 12.
			obj_crr_obj_Tut_Eff.SetActive (false);

			check_Step_tutorial = 12;
			PlayerPrefs.SetInt ("check_Step_tutorial", check_Step_tutorial);
		}
	}

	/// <summary>
	/// Puts the shadow and the pointer back on the control that the saved menu step waits for.
	/// </summary>
	void Show_Menu_Step(){
		// A saved step is 1 or more: EnableObject saves the first.
		if (check_Step_tutorial > 11) {
			// Steps 12 and above have no menu control, so nothing is raised and no pointer is
			// made.
			return;
		}
		GameObject[] controls = { btn_DaiGif, btn_CollectDailyGift, btn_CloseDailyGift, btn_Campaign, obj_Level_1, btn_Easy,
			obj_Item_Support, obj_Item_Health, obj_Item_Ammo, obj_Item_Skill, btn_Play_Game };
		// Example: saved step 4 picks btn_Campaign, the control that Btn_CloseDailyGift raised
		// when it saved step 4.
		GameObject control = controls [check_Step_tutorial - 1];
		obj_shadowPanel.SetActive (true);
		obj_shadowPanel.GetComponent<Canvas> ().sortingOrder = 40;
		control.GetComponent<Canvas> ().sortingOrder = 41;
		obj_crr_obj_Tut_Eff = Instantiate (obj_Tut_Eff);
		// The close and easy buttons take the pointer's other child, as their steps show it.
		bool other = check_Step_tutorial == 3 || check_Step_tutorial == 6;
		Set_Poss_obj_Tut_Eff (control, other ? 1 : 2, other ? 2 : 1);
	}

	public void Show_After_mainPlay(){
		// Only step 14 has a back-to-map prompt, and any other step leaves the screen as it is.
		if (check_Step_tutorial == 14) {
			obj_shadowPanel.SetActive (true);
			obj_shadowPanel.GetComponent<Canvas> ().sortingOrder = 40;
			btn_BackMap.GetComponent<Canvas> ().sortingOrder = 41;
			obj_crr_obj_Tut_Eff = Instantiate (obj_Tut_Eff);
			Set_Poss_obj_Tut_Eff (btn_BackMap,2,1);
		}

	}
	public void Btn_BackMap(){
		if (check_Step_tutorial == 14) {
			
			btn_BackMap.GetComponent<Canvas> ().sortingOrder = 3;
			obj_Upgrade.GetComponent<Canvas> ().sortingOrder = 41;
			Set_Poss_obj_Tut_Eff (obj_Upgrade, 1, 2);
			// Child 0 of the pointer is doubled in size at the upgrade entry, then set to 0.7 on
			// the next step.
			obj_crr_obj_Tut_Eff.transform.GetChild (0).transform.localScale = new Vector3 (2f, 2f, 2f);
			check_Step_tutorial = 15;
			PlayerPrefs.SetInt ("check_Step_tutorial", check_Step_tutorial);
		}

	}

	/// <summary>
	/// chon upgrad plane
	/// </summary>
	public void Btn_TapToUpgrade(){
		if (check_Step_tutorial == 15) {
			obj_Upgrade.GetComponent<Canvas> ().sortingOrder = 0;
			btn_Upgrade.GetComponent<Canvas> ().sortingOrder = 41;
			Set_Poss_obj_Tut_Eff (btn_Upgrade, 1, 2);
			obj_crr_obj_Tut_Eff.transform.GetChild (0).transform.localScale = new Vector3 (0.7f, 0.7f, 0.7f);
			check_Step_tutorial = 16;
			PlayerPrefs.SetInt ("check_Step_tutorial", check_Step_tutorial);
		}
	}
	/// <summary>
	/// upgrad Plane
	/// </summary>
	public void Btn_Upgrade(){
		if (check_Step_tutorial == 16) {

			btn_Upgrade.GetComponent<Canvas> ().sortingOrder = 12;

			// Step 17 ends the tutorial: the shadow and pointer are hidden, and neither a handler
			// nor the start-up path reacts to 17.
			obj_shadowPanel.SetActive (false);
			obj_crr_obj_Tut_Eff.SetActive (false);
			check_Step_tutorial = 17;
			PlayerPrefs.SetInt ("check_Step_tutorial", check_Step_tutorial);
			print ("<color=green>=======================</color>" + PlayerPrefs.GetInt ("check_Step_tutorial"));

		}

	}

	public void Btn_TaptoUpg(){
	}

	public void HlDelay(float timer){
		
	}
	IEnumerator Delayd(float timer){
		yield return new WaitForSeconds (timer);
		// Order 42 is one above the 41 given to raised controls.
		obj_Thumb.transform.GetChild (0).transform.gameObject.GetComponent<MeshRenderer> ().sortingOrder = 42;
	}

	public void Btn_ExitUpg(){

	}
}
