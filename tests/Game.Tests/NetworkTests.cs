/*
 * Runs a local HTTP server and checks the more-games panel and NetworkHelper's request queue
 * against what that server received. The handler logs each request into seen, counts concurrent
 * handlers into maxBusy, sleeps 50 ms so any overlap would show, and replies 204 for /b and 200
 * otherwise, with the path in upper case as the body. Promote appends promoted entries to
 * ZALDATOData.lstIcon, and Icons builds icon children for the panel to fill.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using ZALDATO;
using Xunit;
using Icon = ZALDATO.GameItem;

public class NetworkTests : GameTest
{
	readonly string url;
	// Path, the two ad headers and the body of each request, as the server saw them.
	readonly ConcurrentQueue<string> seen = new ConcurrentQueue<string>();
	/// <summary>
	/// Handlers now running, and the most that ever ran together; 1 means requests were served one
	/// at a time.
	/// </summary>
	int busy, maxBusy;

	public NetworkTests()
	{
		url = Serve(c =>
		{
			// Interlocked keeps the count correct when handlers run on several threads.
			maxBusy = Math.Max(maxBusy, Interlocked.Increment(ref busy));
			var q = c.Request;
			seen.Enqueue(q.Url.AbsolutePath + " " + q.Headers["pn"] + " " + q.Headers["d"] + " " + new StreamReader(q.InputStream).ReadToEnd());
			Thread.Sleep(50);
			Interlocked.Decrement(ref busy);
			c.Response.StatusCode = q.Url.AbsolutePath == "/b" ? 204 : 200;
			using (var w = new StreamWriter(c.Response.OutputStream)) w.Write(q.Url.AbsolutePath.ToUpper());
		});
	}

	static GameObject[] Icons(Transform parent, int n) =>
		Enumerable.Range(0, n).Select(i => Ui.Add<Icon>("Icon" + i, parent, false).gameObject).ToArray();

	static void Promote(params int[] ids)
	{
		// Each entry gets an image and a uri built from its id, such as "app12" for id 12.
		foreach (int id in ids) ZALDATOData.lstIcon.Add(new IconData { id = id, imageUrl = "img" + id, uri = "app" + id });
	}

	[Fact]
	public void MoreGamesFillsEveryIconWrappingTheListAndPostsTheImpression()
	{
		Environment.SetEnvironmentVariable("ZALDATO_SERVER", url);
		Promote(11, 12);
		var more = Ui.Panel<MoreGameController>("MoreGames");
		var icons = more.icons = Icons(more.transform, 5);
		more.gameObject.SetActive(true);
		Assert.True(Engine.RunUntil(() => seen.Count > 0, 5));
		Assert.All(icons, i => Assert.True(i.activeSelf));
		// Two entries fill five icons by wrapping: 11, 12, 11, 12, 11.
		Assert.Equal(new[] { 11, 12, 11, 12, 11 }, icons.Select(i => i.GetComponent<Icon>().id));
		Assert.Equal("app12", icons[1].GetComponent<Icon>().uri);
		// The impression post lists the ids in icon order as JSON, with the ad headers pn and d
		// set.
		Assert.Equal("/impression com.example.spaceshooter local-device {\"adIds\":[11,12,11,12,11]}", seen.Single());
		// Past the third pass the icons still wrap: one entry fills four icons.
		var one = Ui.Panel<MoreGameController>("OneGame");
		// Removes id 12, leaving one entry for all four icons.
		ZALDATOData.lstIcon.RemoveAt(1);
		var four = one.icons = Icons(one.transform, 4);
		one.gameObject.SetActive(true);
		Assert.True(Engine.RunUntil(() => seen.Count > 1, 5));
		Assert.Equal(new[] { 11, 11, 11, 11 }, four.Select(i => i.GetComponent<Icon>().id));
	}

	[Fact]
	public void RequestsRunOneAtATimeInOrderAndOnlyA200Succeeds()
	{
		var host = Ui.Add<Icon>("Requests", null);
		var log = new List<string>();
		foreach (var p in new[] { "a", "b", "c" })
			NetworkHelper.GetRequest(url + p, t => log.Add("ok " + t), (code, e) => log.Add("fail " + code), host);
		// Nothing listens on port 1, so this request fails with code 0.
		NetworkHelper.GetRequest("http://127.0.0.1:1/", t => log.Add("ok"), (code, e) => log.Add("fail " + code), host);
		Assert.True(Engine.RunUntil(() => log.Count == 4, 10));
		// Callbacks come in the order the requests were queued, and a 204 counts as a failure.
		Assert.Equal(new[] { "ok /A", "fail 204", "ok /C", "fail 0" }, log);
		Assert.Equal(new[] { "/a", "/b", "/c" }, seen.Select(s => s.Split(' ')[0]));
		Assert.Equal(1, maxBusy);
	}
}
