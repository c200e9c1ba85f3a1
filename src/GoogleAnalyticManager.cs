/*
 * Singleton that exposes the GoogleAnalyticsV4 component on its own GameObject, looked up lazily
 * and cached once found.
 */
using UnityEngine;

public class GoogleAnalyticManager : Singleton<GoogleAnalyticManager> {
	private GoogleAnalyticsV4 gaComponent;
	public GoogleAnalyticsV4 googleAnalytics {
		get {
			if (gaComponent == null)
				gaComponent = gameObject.GetComponent<GoogleAnalyticsV4> ();
			return gaComponent;
		}
	}
}
