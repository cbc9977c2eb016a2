using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

/// <summary>
/// The host example: does the engine player's part. It registers the scenes, creates the
/// AdsControl object, loads the menu, then runs one typed command a line.
/// </summary>
public static class Host
{
	/// <summary>
	/// Runs commands until standard input ends, when ReadLine gives null.
	/// </summary>
	public static void Main()
	{
		Start();
		string line;
		while ((line = Console.ReadLine()) != null)
			Command(line);
	}

	public static void Start()
	{
		Engine.Reset();
		// The shared ride assets are set before the first scene is built, since Scenes.Menu hands
		// them to MainMenuControl.
		Scenes.frame = new Material { name = "Frame" };
		Scenes.deck = new Material { name = "Deck" };
		Scenes.stickers = Enumerable.Range(0, 3).Select(i => new Texture { name = "Sticker" + i }).ToArray();
		// Scene 1 is the menu; 2 and 3 are the same map, 3 with its sides mirrored.
		Engine.scenes[1] = Scenes.Menu;
		Engine.scenes[2] = () => Scenes.Map(1);
		Engine.scenes[3] = () => Scenes.Map(-1);
		new GameObject("AdsControl").AddComponent<AdsControl>();
		Application.LoadLevel(1);
		Engine.Frame();
		Engine.Frame();
	}

	public static void Command(string line)
	{
		// At most three words: the third keeps the rest of the line with its spaces, so "click
		// SetName Big Rider" passes "Big Rider". A blank line gives no words and falls to case
		// null.
		string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
		string name = words.Length > 1 ? words[1] : null, value = words.Length > 2 ? words[2] : null;
		switch (words.FirstOrDefault())
		{
			case "click":
				// The menu's controller wins when both exist; with neither, no button is found.
				MonoBehaviour controller = (MonoBehaviour)UnityEngine.Object.FindObjectOfType<MainMenuControl>() ?? UnityEngine.Object.FindObjectOfType<GameControl>();
				MethodInfo button = controller?.GetType().GetMethod(name ?? string.Empty);
				if (button == null)
					Console.WriteLine("no button " + name);
				else
					button.Invoke(controller, button.GetParameters().Length == 1 ? new object[] { value ?? string.Empty } : null);
				break;
			case "mouse":
				Input.PressMouseButton();
				Engine.Frame();
				break;
			case "axis":
				CrossPlatformInputManager.SetAxis(name, float.Parse(value, CultureInfo.InvariantCulture));
				break;
			// The button is down for exactly one frame.
			case "press":
				CrossPlatformInputManager.SetButtonDown(name);
				Engine.Frame();
				CrossPlatformInputManager.SetButtonUp(name);
				break;
			case "hold":
				CrossPlatformInputManager.SetButtonDown(name);
				break;
			case "release":
				CrossPlatformInputManager.SetButtonUp(name);
				break;
			case "wait":
				// Seconds become whole frames, rounded: 1 s at a frame time of 1/60 s runs 60
				// frames; zero or less runs none.
				for (int i = (int)Math.Round(float.Parse(name, CultureInfo.InvariantCulture) / Engine.FrameTime); i > 0; i--)
					Engine.Frame();
				break;
			case "show":
				Console.WriteLine(Show());
				break;
			case "prefs":
				if (File.Exists(PlayerPrefs.File))
					Console.WriteLine(File.ReadAllText(PlayerPrefs.File).TrimEnd());
				break;
			case null:
				break;
			default:
				Console.WriteLine("commands: click METHOD [TEXT], mouse, axis NAME VALUE, press NAME, hold NAME, release NAME, wait SECONDS, show, prefs");
				break;
		}
	}

	/// <summary>
	/// What the player sees: the active UI, the ride, the rider and the round.
	/// </summary>
	public static string Show()
	{
		List<string> lines = new List<string>();
		void Walk(Transform t, string path)
		{
			for (int i = 0; i < t.childCount; i++)
			{
				Transform child = t.GetChild(i);
				if (!child.gameObject.activeSelf)
					continue;
				string text = child.GetComponent<Text>()?.text, fill = child.GetComponent<Image>()?.fillAmount.ToString("0.00", CultureInfo.InvariantCulture);
				// One line per active object: its text with line breaks shown as " | ", else its
				// fill amount, else the Indicator's x position.
				lines.Add(path + child.name + (text != null ? ": " + text.Replace("\n", " | ") : fill != null ? ": " + fill : child.name == "Indicator" ? ": " + child.localPosition.x.ToString("0.00", CultureInfo.InvariantCulture) : string.Empty));
				Walk(child, path + child.name + "/");
			}
		}
		Walk(GameObject.Find("Canvas").transform, string.Empty);

		// Both kinds of scene build a rider; only the map scenes build a GameControl, so the round
		// line appears there alone.
		PlayerAnimation pa = UnityEngine.Object.FindObjectOfType<PlayerAnimation>();
		PlayerControl pc = UnityEngine.Object.FindObjectOfType<PlayerControl>();
		IEnumerable<string> parts = new[] { pa.leftShoe, pa.rightShoe, pa.leftHand, pa.rightHand, pa.frontWheel, pa.backWheel }
			.Select(p => p.name + " " + string.Join("+", Enumerable.Range(0, p.transform.childCount).Select(p.transform.GetChild).Where(c => c.gameObject.activeSelf).Select(c => c.name)));
		lines.Add("ride: frame " + Scenes.frame.color + ", deck " + (Scenes.deck.mainTexture?.name ?? "plain") + ", " + string.Join(", ", parts));
		string[] states = { pc.grounded ? "grounded" : "in the air", pc.grinding ? "grinding" : null, pc.balancing ? "balancing " + pc.balancingDirection.ToString("0", CultureInfo.InvariantCulture) : null, pc.bigJump ? "big jump" : null, pc.handPlant ? "hand plant" : null, pc.crashed ? "crashed" : null };
		lines.Add("rider: at " + pc.transform.position + ", speed " + pc.speed.ToString("0.00", CultureInfo.InvariantCulture) + ", " + string.Join(", ", states.Where(s => s != null)));
		GameControl gc = UnityEngine.Object.FindObjectOfType<GameControl>();
		TrickControl tc = pc.GetComponent<TrickControl>();
		if (gc != null)
			lines.Add("round: " + gc.gameState + ", score " + tc.currentPoints + ", tricks " + tc.trickCount + ", time " + tc.playTime.ToString("0.0", CultureInfo.InvariantCulture) + " s");
		return string.Join("\n", lines);
	}
}
