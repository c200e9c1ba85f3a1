using System.Collections.Generic;
using Firebase.RemoteConfig;
using UnityEngine;
using Xunit;

public class RemoteConfigTests : GameTest
{
	static object[] Read(RemoteConfigManager rc) => new object[] { rc.ad_play_count, rc.ad_stage_index, rc.ad_stage_status, rc.level, rc.forceUpdate, rc.updateMessage };

	[Fact]
	public void SessionFetchesAtStartAndDefaultsMatchOfflineFallbacks()
	{
		StartGame();
		// Session started the fetch; with no server it failed and nothing was activated.
		Assert.Equal(LastFetchStatus.Failure, FirebaseRemoteConfig.Info.LastFetchStatus);
		var rc = RemoteConfigManager.Instance;
		var online = Read(rc);
		Assert.Equal(new object[] { 1L, 5L, AdStageStatus.Both, "{}", false, "" }, online);
		Application.internetReachability = NetworkReachability.NotReachable;
		Assert.Equal(online, Read(rc));
	}

	[Fact]
	public void ServedValuesAreTypedOnlineAndIgnoredOffline()
	{
		var rc = RemoteConfigManager.Instance;
		FirebaseRemoteConfig.SetDefaults(new Dictionary<string, object> {
			["ad_play_count"] = 3, ["ad_stage_index"] = 8L, ["ad_stage_status"] = 2, ["levelConfig"] = "{\"a\":1}", ["forceUpdate"] = true, ["updateMessage"] = "new" });
		Assert.Equal(new object[] { 3L, 8L, AdStageStatus.Pass, "{\"a\":1}", true, "new" }, Read(rc));
		Application.internetReachability = NetworkReachability.NotReachable;
		Assert.Equal(new object[] { 1L, 5L, AdStageStatus.Both, "{}", false, "" }, Read(rc));
	}
}
