// The start: does the Unity player's part for the game. It loads the boot scene (the App object),
// runs frames, passes typed commands to the game and prints what is on screen. Errors the game logs
// go to stderr.
//   click NAME     invoke the active button of that object name or path (or flip its toggle)
//   key KEY        press a KeyCode for one frame
//   wait SECONDS   run frames of game time (while paused, let the time pass without frames)
//   press NAME     a finger goes down on that object and stays down (it drags it each frame)
//   move DX DY     the held finger moves by that many screen pixels
//   over NAME      the finger moves onto that object
//   release        the finger lifts
//   pause, resume  the application goes to the background and comes back
//   show           print the scenes, each active object's path and text, the objects a finger
//                  can press, the toggles, the consent windows, the blocker and the camera
//   quit           the application quits (so does the end of input)
// After each command it prints the URLs the game opened meanwhile.
using System;
using System.Globalization;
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
					if (number(argument, out seconds))
					{
						Player.Run(seconds);
						Console.WriteLine("waited " + argument);
					}
					else
					{
						Console.WriteLine("wait needs seconds");
					}
					break;
				case "press":
				case "over":
					GameObject target = Player.Find(argument);
					if (target == null)
						Console.WriteLine("no active object " + argument);
					else if (command == "press")
						Player.Press(target);
					else
						Player.Over(target);
					if (target != null)
						Console.WriteLine("finger " + (command == "press" ? "down on " : "over ") + argument);
					break;
				case "move":
					string[] d = argument.Split(' ', StringSplitOptions.RemoveEmptyEntries);
					float dx, dy;
					if (d.Length == 2 && number(d[0], out dx) && number(d[1], out dy))
					{
						Player.MousePosition += new Vector3(dx, dy, 0f);
						Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "finger at {0} {1}", Player.MousePosition.x, Player.MousePosition.y));
					}
					else
					{
						Console.WriteLine("move needs DX DY");
					}
					break;
				case "release":
					Player.Release();
					Console.WriteLine("finger up");
					break;
				case "pause":
				case "resume":
					Player.SendApplicationPause(command == "pause");
					Console.WriteLine(command == "pause" ? "paused" : "resumed");
					break;
				case "show":
					StringBuilder sb = new StringBuilder();
					foreach (GameObject root in Player.Roots)
						if (root.activeSelf && root.name.StartsWith("Scene_"))
							sb.Append("scene ").Append(root.name).Append('\n');
					sb.Append(Player.Show());
					foreach (GameObject root in Player.Roots)
						showMore(root, root.name, sb);
					Vector3 camera = App.Instance.MainCamera.transform.position;
					sb.Append(string.Format(CultureInfo.InvariantCulture, "camera: {0:0.##} {1:0.##} {2:0.##}\n", camera.x, camera.y, camera.z));
					Console.Write(sb);
					Console.WriteLine("--");
					break;
				case "quit":
					Player.SendApplicationQuit();
					return 0;
				default:
					Console.WriteLine("commands: click NAME, key KEY, wait SECONDS, press NAME, move DX DY, over NAME, release, pause, resume, show, quit");
					break;
			}
			urlsShown = printOpenedURLs(urlsShown);
			Console.Out.Flush();
			Player.Frame();
		}
		if (Application.quitRequested)
			Console.WriteLine("the game quit");
		Player.SendApplicationQuit();
		return 0;
	}

	static bool number(string text, out float value)
	{
		return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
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
