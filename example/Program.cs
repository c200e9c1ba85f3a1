using System;
using UnityEngine;

// The host: loads the game's data, starts at the Splash scene and runs frames (a second run continues the saved progress).
public static class Program
{
	public static int Main()
	{
		bool reached = Host.Start();
		Console.WriteLine("Active scene: " + Host.Scene + " (errors: " + Engine.Errors.Count + ")");
		return reached ? 0 : 1;
	}
}
