using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

// Does what the Unity player does: makes the camera with gameSystem on it, calls Start() once,
// then every frame sets Input, calls Update() and OnGUI() and steps the coroutines.
public class Host
{
	public gameSystem game;
	public int frame_no;

	public Host()
	{
		GameObject cam = new GameObject("Main Camera");
		cam.AddComponent<Camera>();
		game = cam.AddComponent<gameSystem>();
		call("Start");
	}

	void call(string name, params object[] args)
	{
		typeof(gameSystem).GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(game, args);
	}

	// The player leaves the app: Unity tells the game it is paused.
	public void leave()
	{
		call("OnApplicationPause", true);
	}

	public void frame()
	{
		frame_no++;
		Time.frameCount = frame_no;
		call("Update");
		GUI.labels.Clear();
		call("OnGUI");
		game.RunCoroutines();
	}

	// A key down for one frame, then one frame up.
	public void press(KeyCode key)
	{
		Input.keys.Add(key);
		frame();
		Input.keys.Remove(key);
		frame();
	}

	// A tap at x,y of the 960x640 game screen.
	public void tap(int x, int y)
	{
		Input.mouse = true;
		Input.mousePosition = new Vector3(x, Screen.height - y, 0f);
		frame();
		Input.mouse = false;
		frame();
	}

	// The last frame's text, top to bottom: "y x text".
	public List<string> screen()
	{
		return GUI.labels.OrderBy(l => l.Key.y).ThenBy(l => l.Key.x)
			.Select(l => (int)l.Key.y + " " + (int)l.Key.x + " " + l.Value).ToList();
	}

	public string text()
	{
		return string.Join("\n", GUI.labels.Select(l => l.Value));
	}

	static readonly Dictionary<string, KeyCode> keys = new Dictionary<string, KeyCode> {
		{ "up", KeyCode.UpArrow }, { "down", KeyCode.DownArrow }, { "left", KeyCode.LeftArrow },
		{ "right", KeyCode.RightArrow }, { "ok", KeyCode.Return }, { "back", KeyCode.Escape } };

	public static void Main()
	{
		Host host = new Host();
		string line;
		while ((line = Console.ReadLine()) != null) {
			string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0 || w[0].StartsWith("#")) {
				continue;
			}
			if (w[0] == "quit") {
				host.leave();
				break;
			} else if (keys.ContainsKey(w[0])) {
				host.press(keys[w[0]]);
			} else if (w[0] == "tap" && w.Length == 3) {
				host.tap(int.Parse(w[1]), int.Parse(w[2]));
			} else if (w[0] == "wait" && w.Length == 2) {
				for (int i = int.Parse(w[1]); i > 0; i--) {
					host.frame();
				}
			} else if (w[0] == "screen") {
				Console.WriteLine("frame " + host.frame_no + " gamPha " + host.game.gameLibWork.gamPha);
				foreach (string s in host.screen()) {
					Console.WriteLine(s);
				}
			} else {
				Console.WriteLine("? " + line);
			}
		}
	}
}
