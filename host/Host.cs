// The host example: does the engine's part for the game's scripts. It lists the scenes in build
// order, builds their objects and turns typed commands into clicks, key presses and waiting.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Host {

	/// <summary>
	/// Reads one command per line until Application.Quit sets Engine.quit or the input ends, when
	/// ReadLine returns null.
	/// </summary>
	public static void Main () {
		Load ();
		string line;
		while (!Engine.quit && (line = Console.ReadLine ()) != null) Do (line);
	}

	public static void Load () {
		// Build order: indexes 0 and 1 are the two splash scenes and 2 is the main menu. Indexes 3
		// to 11 are the stages named "1" to "9", each built by Stage.
		Engine.Start (new[] { ("splash", (Action) Splash), ("splash2", Splash), ("main", Menu) }
			.Concat (Enumerable.Range (1, 9).Select (n => (n.ToString (), (Action) Stage))).ToArray ());
	}

	public static void Do (string line) {
		// Splits at the first space only, so "wait 2.5" gives "wait" and "2.5", and "look" gives
		// an empty argument.
		string[] words = line.Split (' ', 2);
		string argument = words.Length > 1 ? words[1] : "";
		if (words[0] == "click") {
			Engine.Click (argument);
		} else if (words[0] == "key" && Enum.TryParse (argument, out KeyCode key)) {
			Engine.Press (key);
		} else if (words[0] == "wait" && float.TryParse (argument, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds)) {
			// Runs one frame per tenth of a second: "wait 4.9" rounds 49 to 49 frames of 0.1 s,
			// and the loop stops early once a quit is requested. The invariant culture lets "4.9"
			// parse the same in every locale.
			for (int frame = 0; frame < Math.Round (seconds * 10) && !Engine.quit; frame++) Engine.Frame (0.1F);
		} else if (words[0] == "look") {
			// If no active object is named "time", the ?. makes the last part of the line empty.
			Console.WriteLine ("scene " + Application.loadedLevelName + ", volume " + AudioListener.volume + ", time scale " + Time.timeScale
				+ ", time " + GameObject.Find ("time")?.GetComponent<GUIText> ().text);
			Console.WriteLine ("active: " + string.Join (" ", Engine.objects.Where (o => o.activeInHierarchy).Select (o => o.name)));
		} else {
			Console.WriteLine ("commands: click NAME, key Escape, wait SECONDS, look");
		}
	}

	static void Splash () {
		new GameObject ("splash").AddComponent<splash> ();
	}

	static void Menu () {
		Sound ();
		GameObject notes = new GameObject ("notes"), music = new GameObject ("sound"), mute = new GameObject ("mute");
		// close is a child of notes, so it is active only while notes is. Every button gets the
		// same three references.
		foreach (GameObject button in new[] { new GameObject ("play_game"), new GameObject ("instructions"), new GameObject ("close", notes),
			music, mute, new GameObject ("facebook"), new GameObject ("exit") }) {
			play script = button.AddComponent<play> ();
			script.notes = notes;
			script.music = music;
			script.mute = mute;
		}
		// Hidden only after AddComponent, so Awake has already run on every button, while Start on
		// close and mute waits until they become active.
		notes.SetActive (false);
		mute.SetActive (false);
	}

	static void Stage () {
		Sound ();
		GameObject options = new GameObject ("menu_options"), over = new GameObject ("over"), win = new GameObject ("win");
		new GameObject ("menu").AddComponent<play> ().menu = options;
		GUIText time = new GameObject ("time").AddComponent<GUIText> ();
		GameObject[] entries = Enumerable.Range (1, 10).Select (n => new GameObject ("obj" + n)).ToArray ();
		GameObject[] hidden = Enumerable.Range (1, 10).Select (n => new GameObject (n.ToString ()) { tag = "1" }).ToArray ();
		foreach (GameObject o in hidden) o.AddComponent<Animation> ();
		// back, save and continue sit under options, again under over and next under win, so each
		// can be found and clicked only while its parent is shown.
		foreach (GameObject o in hidden.Concat (new[] { new GameObject ("back", options), new GameObject ("save", options),
			new GameObject ("continue", options), new GameObject ("again", over), new GameObject ("next", win), new GameObject ("hint") })) {
			Stages script = o.AddComponent<Stages> ();
			// Fills the fields obj1 to obj10 by name through reflection; entries[n - 1] is the
			// object named "obj" + n.
			for (int n = 1; n <= 10; n++) typeof (Stages).GetField ("obj" + n).SetValue (script, entries[n - 1]);
			script.timeText = time;
			script.over = over;
			script.win = win;
		}
		options.SetActive (false);
		over.SetActive (false);
		win.SetActive (false);
	}

	/// <summary>
	/// The audio manager, on an object not named "sound" (that is a button), with a clip a field.
	/// </summary>
	static void Sound () {
		sound manager = new GameObject ("audio").AddComponent<sound> ();
		// The stub prints these clip names when a clip is played, as in "sound played: stage_bg".
		manager.stage_bg = new AudioClip { name = "stage_bg" };
		manager.play_game = new AudioClip { name = "play_game" };
		manager.btn_click = new AudioClip { name = "btn_click" };
		manager.gameover = new AudioClip { name = "gameover" };
	}
}
