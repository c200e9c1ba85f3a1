using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

// What the engine and a player's finger do: start the game, find what is on screen, tap it.
public static class Host
{
	public static string Scene => SceneManager.GetActiveScene().name;

	// Loads the data, starts at Splash and runs frames until the Menu is up.
	public static bool Start()
	{
		GameData.Build();
		Scenes.Install();
		SceneManager.LoadScene("Splash");
		bool reached = Engine.RunUntil(() => Scene == "Menu");
		Engine.Run(1);
		return reached;
	}

	// An active object by name, or by a path of names ending in it ("Map/CloseButton").
	public static GameObject Find(string path)
	{
		var names = path.Split('/');
		foreach (var t in Object.FindObjectsOfType<Transform>())
		{
			var p = t;
			int i = names.Length - 1;
			while (p && i >= 0 && p.name == names[i]) { p = p.parent; i--; }
			if (i < 0) return t.gameObject;
		}
		return null;
	}

	// A tap on the named button or toggle, then a moment for the screen to answer; false when it can't be tapped.
	public static bool Tap(string path, float wait = 0.5f)
	{
		var go = Find(path);
		bool done = go && (go.GetComponent<Button>() ? go.GetComponent<Button>().Press() : go.GetComponent<Toggle>() && go.GetComponent<Toggle>().Press());
		Engine.Run(wait);
		return done;
	}

	// The texts on screen, in scene order.
	public static string[] Texts() => Object.FindObjectsOfType<Text>().Where(t => t.isActiveAndEnabled && !string.IsNullOrEmpty(t.text)).Select(t => t.text).ToArray();

	// What the screen shows after a step: scene, open panels and popups, purse, stars, the tutorial step,
	// pending reminders, then each visible text by its object's name (a label's by its button's).
	public static void Print(string step)
	{
		var open = Object.FindObjectsOfType<UIController>().Select(u => u.name == "Panel" ? u.transform.parent.name.Replace("(Clone)", "") : u.name);
		var texts = Object.FindObjectsOfType<Text>().Where(t => t.isActiveAndEnabled && !string.IsNullOrEmpty(t.text))
			.Select(t => (t.name == "Label" || t.name == "Text" || t.name == "Count" ? t.transform.parent.name : t.name).Replace("(Clone)", "")
				+ " " + System.Text.RegularExpressions.Regex.Replace(t.text, "<[^>]*>", "").Replace("\n", " "));
		var notes = Area730.Notifications.AndroidNotifications.Scheduled.Select(n => n.body + " in " + n.delay.ToString(@"hh\:mm\:ss"));
		System.Console.WriteLine("== " + step + " ==\n  scene " + Scene + "; open: " + string.Join(", ", open)
			+ "\n  gold " + PlayerPrefsManager.GetMoneyWithType(GameCurrencyType.Gold) + ", diamond " + PlayerPrefsManager.GetMoneyWithType(GameCurrencyType.Diamond)
			+ ", energy " + PlayerPrefsManager.GetMoneyWithType(GameCurrencyType.Energy) + ", stars " + PlayerPrefsManager.PlayerTotalStar()
			+ ", tutorial step " + TutController.check_Step_tutorial + (notes.Any() ? "; reminders: " + string.Join(", ", notes) : "")
			+ "\n  shows: " + string.Join(" | ", texts));
	}
}
