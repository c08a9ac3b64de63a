/*
 * Runs the game's jobs end to end: each test types commands into Host.Do, captures everything
 * printed through a StringWriter set as the console, and checks the printed lines, the loaded
 * scene, the game's static fields and PlayerPrefs. The constructor deletes the prefs file,
 * redirects the console and starts a new run at the first splash scene. A test therefore needs
 * "wait 10" to pass both five-second splashes and reach the main menu. Run clears the captured
 * text first, so its result holds only what its own commands printed.
 */
using System;
using System.IO;
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// One test a job of DESIGN.md, typed into the host as a player would. The engine's state is
// static, so the tests of this one class run one at a time.
public class Jobs {

	/// <summary>
	/// Kept across calls to Run, so text printed outside Run stays readable until the next Run
	/// clears it.
	/// </summary>
	readonly StringWriter output = new StringWriter ();

	public Jobs () {
		// Deleted before the first load, so PlayerPrefs.Load starts each test with no saved
		// values.
		File.Delete ("prefs.txt");
		Console.SetOut (output);
		NewRun ();
	}

	// What a new start of the program would have: the statics as they begin, the prefs file kept.
	static void NewRun () {
		// Engine.Start does not reset the game scripts' statics, so they are set back here before
		// Host.Load restarts at the first splash scene.
		splash.sceneNumber = 0;
		Stages.found_count = Stages.hints = Stages.continued = 0;
		Time.timeScale = AudioListener.volume = 1;
		Host.Load ();
	}

	string Run (params string[] commands) {
		output.GetStringBuilder ().Clear ();
		foreach (string command in commands) Host.Do (command);
		return output.ToString ();
	}

	/// <summary>
	/// Lines are trimmed, so a trailing carriage return does not stop a match.
	/// </summary>
	static int Count (string output, string line) { return output.Split ('\n').Count (l => l.Trim () == line); }
	/// <summary>
	/// Find sees only objects active in the hierarchy, so a child of a hidden parent counts as not
	/// shown.
	/// </summary>
	static bool Shown (string name) { return GameObject.Find (name) != null; }
	static string TimeText () { return GameObject.Find ("time").GetComponent<GUIText> ().text; }
	/// <summary>
	/// Ten seconds pass both splash scenes, and play_game then loads stage "1".
	/// </summary>
	void Stage () { Run ("wait 10", "click play_game"); }
	/// <summary>
	/// Clicks the objects named "1" up to the given count, in order.
	/// </summary>
	void Find (int count) { Run (Enumerable.Range (1, count).Select (n => "click " + n).ToArray ()); }

	[Fact]
	public void SplashScreensLeadToTheMainMenu () {
		// 4.9 s is 49 frames, one short of the 5 s splash; one more frame of 0.1 s loads splash2.
		Run ("wait 4.9");
		Assert.Equal ("splash", Application.loadedLevelName);
		Run ("wait 0.1");
		Assert.Equal ("splash2", Application.loadedLevelName);
		Run ("wait 5");
		Assert.Equal ("main", Application.loadedLevelName);
	}

	[Fact]
	public void MainMenuPlaysMusicAndLoadsAnAd () {
		string said = Run ("wait 10");
		Assert.Contains ("sound played: stage_bg", said);
		Assert.True (play.interstitial.IsLoaded ());
		Assert.DoesNotContain ("Multiple instance", said);
	}

	[Fact]
	public void PlayGameStartsStageOneRunning () {
		Run ("wait 10");
		// Set to 0 so the check below shows that play_game puts the time scale back to 1.
		Time.timeScale = 0;
		Assert.Contains ("sound played: play_game", Run ("click play_game"));
		Assert.Equal ("1", Application.loadedLevelName);
		Assert.Equal (1, Time.timeScale);
	}

	[Fact]
	public void InstructionsShowAndClose () {
		Run ("wait 10", "click instructions");
		Assert.True (Shown ("notes"));
		Run ("click close");
		Assert.False (Shown ("notes"));
	}

	[Fact]
	public void SoundAndMuteSwap () {
		Run ("wait 10", "click sound");
		Assert.True (Shown ("mute") && !Shown ("sound"));
		Assert.Equal (0, AudioListener.volume);
		Run ("click mute");
		Assert.True (Shown ("sound") && !Shown ("mute"));
		Assert.Equal (1, AudioListener.volume);
	}

	[Fact]
	public void MenuAndEscapePauseTheStage () {
		Assert.DoesNotContain ("error", Run ("wait 10", "key Escape", "click play_game"));
		// The stage clock starts at 100, so 10 s of play leaves 90. The 5 s waited after opening
		// the menu do not count, because the time scale is 0.
		Run ("wait 10", "click menu", "wait 5");
		Assert.True (Shown ("menu_options"));
		Assert.Equal (0, Time.timeScale);
		Assert.Equal ("90", TimeText ());
		Run ("key Escape");
		Assert.False (Shown ("menu_options"));
		Assert.Equal (1, Time.timeScale);
		Run ("key Escape");
		Assert.True (Shown ("menu_options"));
		// With a second play script holding the same menu, one Escape must still close it.
		new GameObject ("second").AddComponent<play> ().menu = GameObject.Find ("menu_options");
		Run ("key Escape");
		Assert.False (Shown ("menu_options"));
	}

	[Fact]
	public void FacebookOpensThePage () {
		Assert.Contains ("URL opened: https://www.facebook.com/samplestudiopage", Run ("wait 10", "click facebook"));
	}

	[Fact]
	public void ExitShowsAnAdThenQuits () {
		string said = Run ("wait 10", "click exit");
		// The ad line must come before the quit line.
		Assert.Matches ("ad shown: .*\n(.*\n)*quit", said);
		Assert.True (Engine.quit);
	}

	[Fact]
	public void FindingTenObjectsWinsAndStopsTheClock () {
		Stage ();
		string said = Run ("click 3");
		Assert.Equal (1, Count (said, "sound played: btn_click"));
		Assert.False (Shown ("3") || Shown ("obj3"));
		Assert.Equal (2, PlayerPrefs.GetInt ("obj3"));
		Run ("click 1", "click 2", "click 4", "click 5", "click 6", "click 7", "click 8", "click 9");
		Assert.False (Shown ("win"));
		Assert.Contains ("ad shown", Run ("click 10"));
		Assert.True (Shown ("win"));
		// After the win, five more seconds must leave the clock text unchanged.
		string time = TimeText ();
		Run ("wait 5");
		Assert.Equal (time, TimeText ());
	}

	[Fact]
	public void HintAnimatesThreeTimesThenHides () {
		Stage ();
		Run ("click 1");
		// Object 1 is already found, so each of the three hints animates object 2, and the fourth
		// click hides the hint button.
		Assert.Equal (3, Count (Run ("click hint", "click hint", "click hint"), "animation played: 2"));
		Run ("click hint");
		Assert.False (Shown ("hint"));
		Assert.Equal (0, Stages.hints);
	}

	[Fact]
	public void NextLoadsTheFollowingStageAndStopsAfterNine () {
		Stage ();
		Find (10);
		Run ("click next");
		Assert.Equal ("2", Application.loadedLevelName);
		Assert.Equal (0, Stages.found_count);
		Assert.Equal (1, PlayerPrefs.GetInt ("obj1"));
		// LoadScene only marks the scene as next, and the Frame that follows loads it. "next" on
		// stage 9 then asks for scene "10", which is not in the build, so stage 9 stays loaded.
		SceneManager.LoadScene ("9");
		Engine.Frame (0);
		Find (10);
		Assert.Contains ("error: Scene 10 couldn't be loaded", Run ("click next"));
		Assert.Equal ("9", Application.loadedLevelName);
	}

	[Fact]
	public void AgainStartsTheStageAnew () {
		Stage ();
		Find (2);
		// 101 s is past the 100 s clock, so the stage is over and "again" can be clicked.
		Run ("wait 101");
		Assert.Contains ("scene loaded: 1", Run ("click again"));
		Assert.Equal ("100", TimeText ());
		Assert.True (Shown ("1") && Shown ("obj1"));
		Assert.Equal (1, PlayerPrefs.GetInt ("obj1"));
		// The two earlier finds do not carry over, so nine finds after the reload fall short of a
		// win.
		Find (9);
		Assert.False (Shown ("win"));
	}

	[Fact]
	public void BackLoadsTheMainMenu () {
		Stage ();
		Run ("click menu", "click back");
		Assert.Equal ("main", Application.loadedLevelName);
	}

	[Fact]
	public void SaveStoresTheStage () {
		Stage ();
		Run ("click hint", "click menu", "click save");
		Assert.Equal (1, PlayerPrefs.GetInt ("stage"));
		Assert.Equal (1, PlayerPrefs.GetInt ("hints"));
		Assert.Equal (1, PlayerPrefs.GetInt ("check_save"));
		Assert.False (Shown ("menu_options"));
		Assert.Equal (1, Time.timeScale);
	}

	[Fact]
	public void ContinueRestoresASavedStage () {
		Stage ();
		// No save exists yet, so continue loads no scene.
		Assert.DoesNotContain ("scene loaded", Run ("click menu", "click continue", "key Escape"));
		Assert.Equal (0, Stages.continued);
		Find (10);
		// Saves stage 2 with object 3 found and two hints used. NewRun keeps the prefs file, so
		// the continue below can restore them.
		Run ("click next", "click 3", "click hint", "click hint", "click menu", "click save");
		NewRun ();
		Stage ();
		Assert.Contains ("scene loaded: 2", Run ("click menu", "click continue"));
		Assert.Equal (2, Stages.hints);
		Assert.Equal (1, Stages.found_count);
		string said = Run ("wait 1");
		Assert.Contains ("animation played: 3", said);
		Assert.DoesNotContain ("animation played: 4", said);
		Assert.DoesNotContain ("animation played", Run ("click menu", "click back", "click play_game", "wait 1"));
	}

	[Fact]
	public void ClockRunsOutAndEndsTheStage () {
		Stage ();
		Assert.Equal ("100", TimeText ());
		// One second before the limit the stage is still running; one more second ends it and
		// plays gameover exactly once.
		Run ("click 1", "wait 99.9");
		Assert.False (Shown ("over"));
		string said = Run ("wait 1");
		Assert.True (Shown ("over"));
		Assert.Equal (1, Count (said, "sound played: gameover"));
		// A click after the stage is over is not counted and leaves the object shown.
		Run ("click 2");
		Assert.Equal (1, Stages.found_count);
		Assert.True (Shown ("2"));
	}

	[Fact]
	public void AdsShowOnlyWhenLoaded () {
		Run ("wait 10");
		InterstitialAd menuAd = play.interstitial;
		Run ("click play_game");
		InterstitialAd stageAd = Stages.interstitial;
		Assert.True (stageAd.IsLoaded ());
		// The first save shows the loaded ad; Show unloads it in the stub, so the second save
		// finds none to show.
		Assert.Contains ("ad shown", Run ("click menu", "click save"));
		Assert.DoesNotContain ("ad shown", Run ("click menu", "click save"));
		// An ad that a newer one replaced is released.
		Assert.False (menuAd.IsLoaded () || stageAd.IsLoaded ());
	}

	[Fact]
	public void ASecondAudioManagerIsAnError () {
		Run ("wait 10");
		new GameObject ("second").AddComponent<sound> ();
		// Read without Run, because the error is printed by AddComponent outside any command.
		Assert.Contains ("error: Multiple instance of Sound!.", output.ToString ());
	}
}
