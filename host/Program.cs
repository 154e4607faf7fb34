// The start: does the Unity player's part for the game. It loads the boot scene (the App object),
// runs frames, passes typed commands to the game and prints what is on screen. Errors the game logs
// go to stderr.
//   click NAME     invoke the active button of that object name or path (or flip its toggle)
//   key KEY        press a KeyCode for one frame
//   wait SECONDS   run frames of game time
//   show           print the scenes, each active object's path and text, the toggles, the
//                  consent windows and the blocker
//   quit
// After each command it prints the URLs the game opened meanwhile.
using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public static class Program
{
	public static int Main(string[] args)
	{
		Player.Reset();
		SceneManager.LoadScene("App");
		Player.Run(0.5f);
		int urlsShown = printOpenedURLs(0);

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
					Console.WriteLine(Player.Click(argument) || clickToggle(argument) ? "clicked " + argument : "no active button " + argument);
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
					StringBuilder sb = new StringBuilder();
					foreach (GameObject root in Player.Roots)
						if (root.activeSelf && root.name.StartsWith("Scene_"))
							sb.Append("scene ").Append(root.name).Append('\n');
					sb.Append(Player.Show());
					foreach (GameObject root in Player.Roots)
						showMore(root, root.name, sb);
					Console.Write(sb);
					Console.WriteLine("--");
					break;
				case "quit":
					return 0;
				default:
					Console.WriteLine("commands: click NAME, key KEY, wait SECONDS, show, quit");
					break;
			}
			urlsShown = printOpenedURLs(urlsShown);
			Console.Out.Flush();
			Player.Frame();
		}
		if (Application.quitRequested)
			Console.WriteLine("the game quit");
		return 0;
	}

	static int printOpenedURLs(int shown)
	{
		for (; shown < Application.OpenedURLs.Count; shown++)
			Console.WriteLine("opened URL: " + Application.OpenedURLs[shown]);
		return shown;
	}

	static bool clickToggle(string nameOrPath)
	{
		GameObject go = Player.Find(nameOrPath);
		Toggle toggle = go == null ? null : go.GetComponent<Toggle>();
		if (toggle == null || !toggle.enabled || !toggle.interactable)
			return false;
		toggle.isOn = !toggle.isOn;
		return true;
	}

	// What Player.Show leaves out: toggles with their state, the consent windows shown and the input
	// blocker while it is up.
	static void showMore(GameObject go, string path, StringBuilder sb)
	{
		if (!go.activeInHierarchy)
			return;
		Toggle toggle = go.GetComponent<Toggle>();
		if (toggle != null && toggle.enabled)
			sb.Append(path).Append(toggle.isOn ? " [toggle on]" : " [toggle off]").Append('\n');
		if (go.name.EndsWith("WindowObj"))
			sb.Append(path).Append(" [window]\n");
		if (go.name == "Blocker")
			sb.Append(path).Append(": (blocking input)\n");
		for (int i = 0; i < go.transform.childCount; i++)
			showMore(go.transform.GetChild(i).gameObject, path + "/" + go.transform.GetChild(i).name, sb);
	}
}
