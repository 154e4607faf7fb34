// The start: does the Unity player's part for the game. It loads the boot scene (the App object),
// runs frames, passes typed commands to the game and prints what is on screen. Errors the game logs
// go to stderr.
//   click NAME     invoke the active button of that object name or path
//   key KEY        press a KeyCode for one frame
//   wait SECONDS   run frames of game time
//   show           print each active object's path and text
//   quit
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
	public static int Main(string[] args)
	{
		Player.Reset();
		SceneManager.LoadScene("App");
		Player.Run(0.5f);

		string line;
		while (!Application.quitRequested && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0)
				continue;
			int space = line.IndexOf(' ');
			string command = space < 0 ? line : line.Substring(0, space);
			string argument = space < 0 ? string.Empty : line.Substring(space + 1).Trim();

			switch (command)
			{
				case "click":
					Console.WriteLine(Player.Click(argument) ? "clicked " + argument : "no active button " + argument);
					break;
				case "key":
					KeyCode key;
					if (Enum.TryParse(argument, true, out key))
					{
						Player.PressKey(key);
						Player.Frame();
						Console.WriteLine("pressed " + key);
					}
					else
					{
						Console.WriteLine("unknown key " + argument);
					}
					break;
				case "wait":
					float seconds;
					if (float.TryParse(argument, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds))
					{
						Player.Run(seconds);
						Console.WriteLine("waited " + argument);
					}
					else
					{
						Console.WriteLine("wait needs seconds");
					}
					break;
				case "show":
					Console.Write(Player.Show());
					Console.WriteLine("--");
					break;
				case "quit":
					return 0;
				default:
					Console.WriteLine("commands: click NAME, key KEY, wait SECONDS, show, quit");
					break;
			}
			Console.Out.Flush();
			Player.Frame();
		}
		if (Application.quitRequested)
			Console.WriteLine("the game quit");
		return 0;
	}
}
