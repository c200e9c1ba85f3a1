using System;
using UnityEngine;
using UnityEngine.SceneManagement;

// The host: loads the game's data, starts at the Splash scene and runs frames (a second run continues the saved progress).
public static class Program
{
	public static int Main()
	{
		GameData.Build();
		Scenes.Install();
		SceneManager.LoadScene("Splash");
		bool reached = Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Menu");
		Engine.Run(1);
		Console.WriteLine("Active scene: " + SceneManager.GetActiveScene().name + " (errors: " + Engine.Errors.Count + ")");
		return reached ? 0 : 1;
	}
}
