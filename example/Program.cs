using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

// Plays the engine's part: loads the scene given, runs frames, passes the inputs one by one and
// prints what the screen shows after each.
static class Program
{
	// Frames of Game time in the battle, for its status line once a second.
	static int battleFrames;

	static int Main(string[] args)
	{
		if (args.Length == 0)
		{
			Console.WriteLine("usage: dotnet run --project example -- SCENE [INPUT...]");
			return 1;
		}
		int scene = int.Parse(args[0]);
		// The friend list opens a profile once the rival's is loaded; started there, it is the player's own.
		if (scene == 11 && ProfileController.Rival == null)
			ProfileController.Rival = DataController.RivalFromJson(ProfileController.DisplayName, ProfileController.SocialId, DataController.ProfileToJson());
		Application.LoadLevelHook = Scenes.Load;
		Application.LoadLevel(scene);
		Run(1f);
		Print("start");
		foreach (string input in args.Skip(1).TakeWhile(i => Scenes.Outside < 0))
		{
			Run(Do(input));
			Print(input);
		}
		if (Scenes.Outside >= 0)
			Console.WriteLine("Level " + Scenes.Outside + " belongs to the larger game, not to this code: the run ends.");
		PlayerPrefs.Save();
		return 0;
	}

	// Gives one input; returns how long to run afterwards.
	static float Do(string input)
	{
		string[] p = input.Split(':', 2);
		string arg = p.Length > 1 ? p[1] : "";
		switch (p[0])
		{
			case "wait":
				return Num(arg);
			case "key":
				KeyCode key = Enum.Parse<KeyCode>(arg);
				Host.HeldKeys.Add(key);
				Run(1f / 60f);
				Host.HeldKeys.Remove(key);
				break;
			case "touch":
				string[] xy = arg.Split(',');
				// Given in the battle's world units: the pixel under that point now.
				Host.TouchPosition = Camera.main.WorldToScreenPoint(new Vector3(Num(xy[0]), Num(xy[1]), 0f));
				Host.TouchDown = true;
				break;
			case "release":
				Host.TouchDown = false;
				break;
			case "drag":
				UIDraggablePanel panel = Active<UIDraggablePanel>().FirstOrDefault();
				if (panel == null)
					Console.WriteLine("no draggable panel");
				else
				{
					// As a finger drags: 10 units a frame at most.
					int steps = (int)Math.Ceiling(Math.Abs(Num(arg)) / 10f);
					for (int i = 0; i < steps; i++)
					{
						panel.MoveRelative(new Vector3(0f, Num(arg) / steps, 0f));
						Run(1f / 60f);
					}
				}
				break;
			case "tap":
				// NAME#N taps the N-th (from 0) active object of that name, as list plates share one.
				string[] nn = arg.Split('#');
				Transform t = Active<Transform>().Where(x => x.name == nn[0]).Skip(nn.Length > 1 ? int.Parse(nn[1]) : 0).FirstOrDefault();
				if (t == null)
					Console.WriteLine("nothing active named " + arg);
				else
					t.SendMessage("OnClick");
				break;
			default:
				// Through the button that sends it, else to every object.
				Component button = Active<BlitzButton>().FirstOrDefault(b => b.methodName == input);
				button = button ?? Active<ButtonFlashBehavior>().FirstOrDefault(b => b.methodName == input);
				if (button != null)
					button.SendMessage("OnClick");
				else
					foreach (GameObject g in Host.AllObjects)
						if (g != null && g.activeInHierarchy)
							g.SendMessage(input);
				break;
		}
		// A second and a little more: a new scene's shutter takes about 1.07 s to open.
		return 1.2f;
	}

	static float Num(string s) => float.Parse(s, CultureInfo.InvariantCulture);

	static IEnumerable<T> Active<T>() => Host.AllObjects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<T>());

	static void Run(float seconds)
	{
		for (int i = (int)Math.Round(seconds * 60f); i > 0 && Scenes.Outside < 0; i--)
		{
			Host.Frame();
			if (Application.loadedLevel != 1 || GameController.Singleton == null)
				battleFrames = 0;
			else if (KJTime.DeltaFor(KJTime.SpaceType.Game) > 0f && ++battleFrames % 60 == 0)
				Status();
		}
	}

	static void Status()
	{
		Stats s = GameController.PlayerUnit.stats;
		Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "[{0,3}s] {1} enemies {2} elites {3} mines {4} rocks {5} platforms {6} life {7:0}/{8:0} gems {9}",
			battleFrames / 60, WaveController.type, Active<EnemyUnit>().Count(), Active<EnemyUnit>().Count(u => u.isElite), Active<Mine>().Count(),
			Active<Rock>().Count(), Active<Platform>().Count(), s.lifePoints, s.lifePointsMax, ProfileController.Gems));
	}

	// The object's labels' texts, its sprites' names, its bars' fills, its emitters' counts, the
	// tutorial's pointer and the backgrounds' places.
	static string Texts(GameObject g)
	{
		if (!g.activeInHierarchy)
			return "";
		IEnumerable<string> texts = g.GetComponents<UILabel>().Where(l => !string.IsNullOrEmpty(l.text)).Select(l => " \"" + l.text.Replace("\n", " / ") + "\"");
		IEnumerable<string> sprites = g.GetComponents<UISprite>().Where(s => !string.IsNullOrEmpty(s.spriteName)).Select(s => " [" + s.spriteName + "]");
		IEnumerable<string> bars = g.GetComponents<KJBar>().Select(b => " fill " + b.mainBar.transform.localScale.x.ToString("0.###", CultureInfo.InvariantCulture));
		IEnumerable<string> emitters = g.GetComponents<KJEmitter>().Where(e => e.isEmitting).Select(e => " emitting at " + e.transform.position + ", " + e.emittedCount + " so far");
		IEnumerable<string> pointers = g.GetComponents<TutorialTapHere>().Select(t => " pointing, at y " + t.transform.localPosition.y.ToString("0", CultureInfo.InvariantCulture) + ", scale " + t.transform.localScale.x.ToString("0", CultureInfo.InvariantCulture));
		IEnumerable<string> movers = g.GetComponents<KJBehavior>().Where(b => b is ScrollingBG || b is ScrollingBigBG).Select(b => " at " + b.transform.position);
		return string.Concat(texts.Concat(sprites).Concat(bars).Concat(emitters).Concat(pointers).Concat(movers));
	}

	// The level, the popup, then one line an object that shows a text or a sprite.
	static void Print(string input)
	{
		if (Scenes.Outside >= 0)
			return;
		Console.WriteLine("--- " + input + ": level " + Application.loadedLevel);
		PopupPanel popup = UIController.popupPanel;
		bool shows = popup != null && popup.gameObject.activeInHierarchy;
		if (shows)
			Console.WriteLine("popup " + popup.currentType + Texts(popup.headerText.gameObject) + Texts(popup.bodyText.gameObject));
		foreach (GameObject g in Host.AllObjects)
		{
			if (shows && (g == popup.headerText.gameObject || g == popup.bodyText.gameObject))
				continue;
			string line = Texts(g);
			Transform up = g.transform.parent;
			if (line != "")
				Console.WriteLine("  " + (up != null && up.parent != null ? up.name + "/" : "") + g.name + ":" + line);
		}
		// The shutter's top panel: closed at 150, open at 436.
		foreach (Shutter s in Active<Shutter>())
			Console.WriteLine("  shutter: top at " + s.topPanel.transform.localPosition.y.ToString("0", CultureInfo.InvariantCulture) + (InputController.IsLocked ? ", input locked" : ""));
		string methods = string.Join(" ", Active<BlitzButton>().Select(b => b.methodName).Concat(Active<ButtonFlashBehavior>().Select(b => b.methodName)).Where(m => !string.IsNullOrEmpty(m)).Distinct());
		if (methods != "")
			Console.WriteLine("  buttons: " + methods);
	}
}
