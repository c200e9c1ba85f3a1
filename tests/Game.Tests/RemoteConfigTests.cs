/*
 * Checks the remote config values a session reads at start. With no server the fetch fails and
 * each property holds its fallback. Values set as defaults then come through the same properties,
 * and once the network is unreachable the properties return the fallbacks again.
 */
using System.Collections.Generic;
using Firebase.RemoteConfig;
using UnityEngine;
using Xunit;

public class RemoteConfigTests : GameTest
{
	/// <summary>
	/// Reads the six properties in a fixed order so that a whole snapshot compares in one
	/// Assert.Equal; every expected array below must follow this order.
	/// </summary>
	static object[] Read(RemoteConfigManager rc) => new object[] { rc.ad_play_count, rc.ad_stage_index, rc.ad_stage_status, rc.level, rc.forceUpdate, rc.updateMessage };

	[Fact]
	public void SessionFetchesAtStartAndServedValuesGiveWayToFallbacksOffline()
	{
		StartGame();
		// Session started the fetch; with no server it failed and nothing was activated: the defaults hold.
		Assert.Equal(LastFetchStatus.Failure, FirebaseRemoteConfig.Info.LastFetchStatus);
		var rc = RemoteConfigManager.Instance;
		var fallbacks = new object[] { 1L, 5L, AdStageStatus.Both, "{}", false, "" };
		Assert.Equal(fallbacks, Read(rc));
		FirebaseRemoteConfig.SetDefaults(new Dictionary<string, object> {
			["ad_play_count"] = 3L, ["ad_stage_index"] = 8L, ["ad_stage_status"] = 2L, ["levelConfig"] = "{\"a\":1}", ["forceUpdate"] = true, ["updateMessage"] = "new" });
		// The stored ad_stage_status of 2 comes back as AdStageStatus.Pass, and the levelConfig
		// key is read through rc.level.
		Assert.Equal(new object[] { 3L, 8L, AdStageStatus.Pass, "{\"a\":1}", true, "new" }, Read(rc));
		Application.internetReachability = NetworkReachability.NotReachable;
		Assert.Equal(fallbacks, Read(rc));
	}
}
