/*
 * Sends gameplay, button, purchase, retention and ad-interaction events to both Facebook App
 * Events and Firebase Analytics. Each public method builds its own parameter set for each backend,
 * then sends to Facebook only when FB.IsInitialized is true and to Firebase only when
 * IsPlayServicesAvailable returns true. The two checks are independent, so one backend can receive
 * an event the other skips. The only shared state is the set of key constants and the
 * PlayerPrefsManager and DataManager values read by LogPurchase.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;
using Firebase.Analytics;

/// <summary>
/// Reached through the Singleton base; it holds no fields of its own beyond the event-name and
/// parameter-key constants.
/// </summary>
public class GameAnalytics : Singleton<GameAnalytics> {

	private const string LOG_EVENT_PASS_STAGE_SPECIAL = "pass_stage_special";
	/// <summary>
	/// Used as a prefix: the level or day number is appended to it at call time, as in
	/// "pass_stage_10".
	/// </summary>
	private const string LOG_EVENT_PASS_STAGE_ = "pass_stage_";
	private const string LOG_EVENT_LOSE_STAGE = "lose_stage";
	private const string LOG_EVENT_LOSE_STAGE_SPECIAL = "lose_stage_special";
	private const string LOG_EVENT_LOSE_CONTINUOUS = "lose_contiuous";
	private const string LOG_EVENT_TAP_BUTTON = "tap_button";
	private const string LOG_EVENT_RETENTION_ = "retention_";

	private const string LOG_PARAM_STAGE = "stage";
	private const string LOG_PARAM_DIFFICULTY = "difficulty";
	private const string LOG_PARAM_TYPE = "type";
	private const string LOG_PARAM_WIN_TIME = "win_time";
	private const string LOG_PARAM_LOSE_COUNT = "lose_count";
	private const string LOG_PARAM_LOSE_POSITION = "lose_position";
	private const string LOG_PARAM_PLAYER_PLANE_INDEX = "player_plane_index";
	private const string LOG_PARAM_PLAYER_PLANE_LEVEL = "player_plane_level";
	private const string LOG_PARAM_PREITEMS = "preitems";
	private const string LOG_PARAM_BUTTON_NAME = "button_name";
	private const string LOG_PARAM_BUTTON_SCREEN = "button_screen";
	private const string LOG_PARAM_IN_APP_PACKAGE = "package_name";
	private const string LOG_PARAM_MAX_LEVEL = "max_level";
	private const string LOG_PARAM_PLANE_ = "plane_";
	private const string LOG_PARAM_PURCHASE_TIME = "purchase_time";

	/// <summary>
	/// Returns true on every platform other than Android. On Android it asks GoogleApiAvailability
	/// through JNI and treats the result code 0 (success) as available.
	/// </summary>
	public bool IsPlayServicesAvailable() {
		if (Application.platform == RuntimePlatform.Android) {
		AndroidJavaClass playServicesUtil  = new AndroidJavaClass("com.google.android.gms.common.GoogleApiAvailability");
		AndroidJavaObject googleAPI = playServicesUtil.CallStatic<AndroidJavaObject>("getInstance");
 
		AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
 
		int result = googleAPI.Call<int> ("isGooglePlayServicesAvailable", activity);
		// Each JNI wrapper is disposed by hand so its Java reference is released. This happens on
		// every call, because the check runs again before each Firebase send.
		activity.Dispose();
		jc.Dispose();
		googleAPI.Dispose();
		playServicesUtil.Dispose();
		return result == 0;
		}

		return true;
	}

	/// <summary>
	/// Normal stages map to the standard AchievedLevel and LevelUp events. Special stages use the
	/// custom "pass_stage_special" name with the same parameters.
	/// </summary>
	public void LogPassStage(int level, int diff, LevelType type, double winTime, int loseCount) {
		// Unlike the other methods, both parameter sets are built even when the matching backend
		// then skips the send.
		Dictionary<string, object> eventFB = new Dictionary<string, object> ();
		eventFB [LOG_PARAM_DIFFICULTY] = diff;
		eventFB [LOG_PARAM_WIN_TIME] = winTime;
		eventFB [LOG_PARAM_LOSE_COUNT] = loseCount;
		eventFB [AppEventParameterName.Level] = level;

		if (FB.IsInitialized) {
			FB.LogAppEvent(
				type == LevelType.Special ? LOG_EVENT_PASS_STAGE_SPECIAL : AppEventName.AchievedLevel,
				null,
				eventFB
			);
		}

		List<Parameter> eventFIR = new List<Parameter> ();
		eventFIR.Add (new Parameter (LOG_PARAM_DIFFICULTY, diff));
		eventFIR.Add (new Parameter (LOG_PARAM_WIN_TIME, winTime));
		eventFIR.Add (new Parameter (LOG_PARAM_LOSE_COUNT, loseCount));
		eventFIR.Add (new Parameter (FirebaseAnalytics.ParameterLevel, level));

		if (IsPlayServicesAvailable()) {
		FirebaseAnalytics.LogEvent (
		type == LevelType.Special ? LOG_EVENT_PASS_STAGE_SPECIAL : FirebaseAnalytics.EventLevelUp,
		eventFIR.ToArray()
		);
		}

		// Only these milestone levels also fire a parameterless event. For example, level 10 sends
		// "pass_stage_10" to each available backend, while level 11 sends nothing extra.
		if (level == 1 || level == 5 || level == 10 || level == 15 || level == 20 || level == 30 || level == 40) {
			if (FB.IsInitialized) {
				FB.LogAppEvent(LOG_EVENT_PASS_STAGE_ + level);
			}

			if (IsPlayServicesAvailable()) {
			FirebaseAnalytics.LogEvent (LOG_EVENT_PASS_STAGE_ + level);
			}
		}
	}

	/// <summary>
	/// The Facebook payload includes the LevelType under "type". The Firebase payload leaves it
	/// out, and the type shows only in the choice of event name.
	/// </summary>
	public void LogLoseStage(int level, int diff, LevelType type, int losePosition, int planeIndex, int planeLevel, int preitems, int loseCount) {
		if (FB.IsInitialized) {
			Dictionary<string, object> eventParams = new Dictionary<string, object> ();
			eventParams [LOG_PARAM_STAGE] = level;
			eventParams [LOG_PARAM_DIFFICULTY] = diff;
			eventParams [LOG_PARAM_TYPE] = type;
			eventParams [LOG_PARAM_LOSE_POSITION] = losePosition;
			eventParams [LOG_PARAM_PLAYER_PLANE_INDEX] = planeIndex;
			eventParams [LOG_PARAM_PLAYER_PLANE_LEVEL] = planeLevel;
			eventParams [LOG_PARAM_PREITEMS] = preitems;
			eventParams [LOG_PARAM_LOSE_COUNT] = loseCount;

			FB.LogAppEvent (
				type == LevelType.Special ? LOG_EVENT_LOSE_STAGE_SPECIAL : LOG_EVENT_LOSE_STAGE,
				null,
				eventParams
			);
		}

		if (IsPlayServicesAvailable()) {
		List<Parameter> eventFIR = new List<Parameter> ();
		eventFIR.Add (new Parameter (LOG_PARAM_STAGE, level));
		eventFIR.Add (new Parameter (LOG_PARAM_DIFFICULTY, diff));
		eventFIR.Add (new Parameter (LOG_PARAM_LOSE_POSITION, losePosition));
		eventFIR.Add (new Parameter (LOG_PARAM_PLAYER_PLANE_INDEX, planeIndex));
		eventFIR.Add (new Parameter (LOG_PARAM_PLAYER_PLANE_LEVEL, planeLevel));
		eventFIR.Add (new Parameter (LOG_PARAM_PREITEMS, preitems));
		eventFIR.Add (new Parameter (LOG_PARAM_LOSE_COUNT, loseCount));
		FirebaseAnalytics.LogEvent (type == LevelType.Special ? LOG_EVENT_LOSE_STAGE_SPECIAL : LOG_EVENT_LOSE_STAGE, eventFIR.ToArray ());
		}
	}

	/// <summary>
	/// Sends only when loseCount is a multiple of 3. For example, 3 and 6 send while 4 and 5 do
	/// not, and 0 also passes the check.
	/// </summary>
	public void LogLoseContinuous(int loseCount) {
		if (loseCount % 3 == 0) {
			if (FB.IsInitialized) {
				Dictionary<string, object> eventParams = new Dictionary<string, object> ();
				eventParams [LOG_PARAM_LOSE_COUNT] = loseCount;

				FB.LogAppEvent (
					LOG_EVENT_LOSE_CONTINUOUS,
					null,
					eventParams
				);
			}

			if (IsPlayServicesAvailable()) {
			List<Parameter> eventFIR = new List<Parameter> ();
			eventFIR.Add (new Parameter (LOG_PARAM_LOSE_COUNT, loseCount));
			FirebaseAnalytics.LogEvent (LOG_EVENT_LOSE_CONTINUOUS, eventFIR.ToArray());
			}
		}
	}

	public void LogTapButton(string name, string screen) {
		if (FB.IsInitialized) {
			Dictionary<string, object> eventParams = new Dictionary<string, object> ();
			eventParams [LOG_PARAM_BUTTON_NAME] = name;
			eventParams [LOG_PARAM_BUTTON_SCREEN] = screen;

			FB.LogAppEvent (
				LOG_EVENT_TAP_BUTTON,
				null,
				eventParams
			);
		}

		if (IsPlayServicesAvailable()) {
		List<Parameter> eventFIR = new List<Parameter> ();
		eventFIR.Add (new Parameter (LOG_PARAM_BUTTON_NAME, name));
		eventFIR.Add (new Parameter (LOG_PARAM_BUTTON_SCREEN, screen));
		FirebaseAnalytics.LogEvent (LOG_EVENT_TAP_BUTTON, eventFIR.ToArray());
		}
	}

	public void LogPurchase(decimal price, string currency, string transactionId) {

		// The purchase_time value comes from the DeltaHour helper applied to the current UTC time
		// stamp and PlayerPrefsManager.firstRun.
		double diffHour = DateTime.UtcNow.ToJavaTimeStamp().DeltaHour(PlayerPrefsManager.firstRun);

		Dictionary<string, object> eventParams = new Dictionary<string, object> ();
		// The transaction id is sent under the "package_name" key in both payloads.
		eventParams [LOG_PARAM_IN_APP_PACKAGE] = transactionId;
		// playerMaxLevel plus one is reported, so a stored 4 is sent as max_level 5.
		eventParams [LOG_PARAM_MAX_LEVEL] = PlayerPrefsManager.playerMaxLevel + 1;
		eventParams [LOG_PARAM_PURCHASE_TIME] = diffHour;

		List<Parameter> eventFIR = new List<Parameter> ();
		// Firebase receives the price as a double, while the Facebook purchase call below receives
		// it as a float.
		eventFIR.Add (new Parameter (FirebaseAnalytics.ParameterValue, (double)price));
		eventFIR.Add (new Parameter (FirebaseAnalytics.ParameterCurrency, currency));
		eventFIR.Add (new Parameter (LOG_PARAM_IN_APP_PACKAGE, transactionId));
		eventFIR.Add (new Parameter (LOG_PARAM_MAX_LEVEL, PlayerPrefsManager.playerMaxLevel + 1));
		eventFIR.Add (new Parameter (LOG_PARAM_PURCHASE_TIME, diffHour));

		// The loop count comes from DataManager.Instance.playerPlanes.Length, but the values come
		// from PlayerPrefsManager.playerPlaneDataList. That list therefore needs at least as many
		// entries as there are planes. Keys are 1-based, so index 0 becomes "plane_1".
		for (int i = 0; i < DataManager.Instance.playerPlanes.Length; i++) {
			PlaneSpec currentPlaneData = PlayerPrefsManager.playerPlaneDataList [i];
			eventParams [LOG_PARAM_PLANE_ + (i + 1)] = currentPlaneData.currentLevel;
			eventFIR.Add (new Parameter (LOG_PARAM_PLANE_ + (i + 1), currentPlaneData.currentLevel));
		}

		if (FB.IsInitialized) {
			// FB.LogPurchase takes the amount and currency directly, so only the extra fields
			// travel in eventParams.
			FB.LogPurchase ((float)price, currency, eventParams);
		}

		if (IsPlayServicesAvailable()) {
		FirebaseAnalytics.LogEvent (FirebaseAnalytics.EventEcommercePurchase, eventFIR.ToArray());
		}
	}

	/// <summary>
	/// The day number is appended to the event name, so day 7 logs "retention_7" with no
	/// parameters.
	/// </summary>
	public void LogRetention(int day) {
		if (FB.IsInitialized) {
			FB.LogAppEvent (
				LOG_EVENT_RETENTION_ + day
			);
		}

		if (IsPlayServicesAvailable()) {
		FirebaseAnalytics.LogEvent (LOG_EVENT_RETENTION_ + day);
		}
	}

	/// <summary>
	/// Interstitial clicks are reported under the standard add-payment-info event names on both
	/// backends, with no parameters.
	/// </summary>
	public void LogClickInterstitials() {
		if (FB.IsInitialized) {
			FB.LogAppEvent (
				AppEventName.AddedPaymentInfo
			);
		}

		if (IsPlayServicesAvailable()) {
		FirebaseAnalytics.LogEvent (FirebaseAnalytics.EventAddPaymentInfo);
		}
	}

	/// <summary>
	/// Banner clicks are reported under the standard add-to-cart event names.
	/// </summary>
	public void LogClickBanner() {
		if (FB.IsInitialized) {
			FB.LogAppEvent (
				AppEventName.AddedToCart
			);
		}

		if (IsPlayServicesAvailable()) {
		FirebaseAnalytics.LogEvent (FirebaseAnalytics.EventAddToCart);
		}
	}

	/// <summary>
	/// Finished rewarded videos are reported under the standard add-to-wishlist event names.
	/// </summary>
	public void LogFinishVideoReward() {
		if (FB.IsInitialized) {
			FB.LogAppEvent (
				AppEventName.AddedToWishlist
			);
		}

		if (IsPlayServicesAvailable()) {
		FirebaseAnalytics.LogEvent (FirebaseAnalytics.EventAddToWishlist );
		}
	}

	/// <summary>
	/// Promotion icon clicks are reported under the standard checkout-start event names.
	/// </summary>
	public void LogClickIconPromotion() {
		if (FB.IsInitialized) {
			FB.LogAppEvent (
				AppEventName.InitiatedCheckout
			);
		}

		if (IsPlayServicesAvailable()) {
		FirebaseAnalytics.LogEvent (FirebaseAnalytics.EventBeginCheckout);
		}
	}
}
