// Stand-in for the game engine (UnityEngine): the members that src/ calls, and the loop that host/ drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public class Object {
		internal bool destroyed;
		public virtual string name { get; set; }

		public static void Destroy (Object obj) { Engine.doomed.Add (obj); }

		// As in the engine: a destroyed object, or one of a scene that was left, equals null.
		public static bool operator == (Object a, Object b) { return Dead (a) ? Dead (b) : ReferenceEquals (a, b); }
		public static bool operator != (Object a, Object b) { return !(a == b); }
		public override bool Equals (object other) { return base.Equals (other); }
		public override int GetHashCode () { return base.GetHashCode (); }
		static bool Dead (Object o) { return o is null || o.destroyed; }
	}

	public class GameObject : Object {
		/// <summary>
		/// Any string is accepted as a tag here, while Unity throws for a tag that is not defined
		/// in the project.
		/// </summary>
		public string tag = "Untagged";
		readonly GameObject parent;
		bool active = true;
		internal List<Component> components = new List<Component> ();

		public GameObject (string name, GameObject parent = null) {
			this.name = name;
			this.parent = parent;
			Engine.objects.Add (this);
		}

		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (parent is null || parent.activeInHierarchy); } }
		public void SetActive (bool value) { active = value; }

		public T AddComponent<T> () where T : Component, new () {
			T component = new T { gameObject = this };
			components.Add (component);
			if (component is MonoBehaviour behaviour) Engine.starting.Add (behaviour);
			// Awake runs here at once, even on an inactive object, while Unity waits until the
			// object first becomes active.
			Engine.Call (component, "Awake");
			return component;
		}

		public T GetComponent<T> () { return components.OfType<T> ().FirstOrDefault (); }
		public static GameObject Find (string name) { return Engine.objects.FirstOrDefault (o => o.name == name && o.activeInHierarchy); }
		public static GameObject[] FindGameObjectsWithTag (string tag) { return Engine.objects.Where (o => o.tag == tag && o.activeInHierarchy).ToArray (); }
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		/// <summary>
		/// Each component gets its own Transform here, while in Unity all components of one object
		/// share its single Transform.
		/// </summary>
		public Transform transform = new Transform ();
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
	}

	public class MonoBehaviour : Component {
		public void Invoke (string methodName, float time) { Engine.After (this, time, () => Engine.Call (this, methodName)); }
		public void StartCoroutine (IEnumerator routine) { Engine.Step (this, routine); }
	}

	public class Transform { public Vector3 position; }
	public struct Vector3 { }
	public class AudioClip : Object { }
	public class GUIText : Component { public string text; }
	/// <summary>
	/// Escape is the only key in this stub, unlike Unity's KeyCode with its full set of keys.
	/// </summary>
	public enum KeyCode { Escape }

	public class Animation : Component {
		/// <summary>
		/// Only prints the object's name and plays nothing, where Unity plays the default clip.
		/// </summary>
		public void Play () { Console.WriteLine ("animation played: " + name); }
	}

	public class WaitForSeconds {
		internal float seconds;
		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	public static class AudioSource {
		/// <summary>
		/// Only prints the clip's name and ignores the position, where Unity plays the clip through
		/// a temporary audio source placed there.
		/// </summary>
		public static void PlayClipAtPoint (AudioClip clip, Vector3 position) { Console.WriteLine ("sound played: " + clip.name); }
	}

	public static class AudioListener { public static float volume = 1; }
	public static class Time { public static float timeScale = 1, deltaTime, timeSinceLevelLoad; }

	public static class Input {
		internal static KeyCode? pressed;
		public static bool GetKeyDown (KeyCode key) { return pressed == key; }
	}

	public static class Debug {
		public static void LogError (object message) { Console.WriteLine ("error: " + message); }
	}

	public static class Application {
		public static string loadedLevelName;
		/// <summary>
		/// Prints the URL instead of opening it as Unity does.
		/// </summary>
		public static void OpenURL (string url) { Console.WriteLine ("URL opened: " + url); }
		public static void Quit () { Engine.quit = true; Console.WriteLine ("quit"); }
	}

	/// <summary>
	/// Kept in a file in the working folder, so a save outlives the run.
	/// </summary>
	public static class PlayerPrefs {
		const string file = "prefs.txt";
		static Dictionary<string, string> prefs;

		internal static void Load () {
			prefs = File.Exists (file) ? File.ReadAllLines (file).Select (l => l.Split ('=')).ToDictionary (p => p[0], p => p[1]) : new Dictionary<string, string> ();
		}

		public static int GetInt (string key) { return prefs.TryGetValue (key, out string value) ? int.Parse (value) : 0; }
		public static void SetInt (string key, int value) { Set (key, value.ToString ()); }
		public static void SetFloat (string key, float value) { Set (key, value.ToString (CultureInfo.InvariantCulture)); }

		static void Set (string key, string value) {
			prefs[key] = value;
			File.WriteAllLines (file, prefs.Select (p => p.Key + "=" + p.Value));
		}
	}

	/// <summary>
	/// The engine's loop: the scenes in build order, frames, clicks and key presses.
	/// </summary>
	public static class Engine {
		internal static List<(string name, Action build)> scenes;
		internal static List<GameObject> objects = new List<GameObject> ();
		internal static List<MonoBehaviour> starting = new List<MonoBehaviour> ();
		internal static List<Object> doomed = new List<Object> ();
		static List<(MonoBehaviour owner, double at, Action run)> timers = new List<(MonoBehaviour, double, Action)> ();
		static double clock;
		internal static int next = -1;
		public static bool quit;

		public static void Start (params (string name, Action build)[] buildOrder) {
			scenes = buildOrder.ToList ();
			quit = false;
			PlayerPrefs.Load ();
			next = 0;
			Load ();
		}

		public static void Frame (float dt) {
			Time.deltaTime = dt * Time.timeScale;
			Time.timeSinceLevelLoad += Time.deltaTime;
			clock += Time.deltaTime;
			foreach (MonoBehaviour b in starting.Where (b => b.gameObject.activeInHierarchy).ToList ()) {
				starting.Remove (b);
				Call (b, "Start");
			}
			foreach (GameObject o in objects.Where (o => o.activeInHierarchy).ToList ())
				foreach (Component c in o.components.Where (c => c is MonoBehaviour && !starting.Contains (c)).ToList ())
					Call (c, "Update");
			Input.pressed = null;
			// A little slack, so that fifty frames of 0.1 s wait out 5 s.
			foreach (var timer in timers.Where (t => t.at <= clock + 1e-4).ToList ()) {
				timers.Remove (timer);
				if (timer.owner != null) Guard (timer.run);
			}
			foreach (Object o in doomed) Kill (o);
			doomed.Clear ();
			if (next >= 0) Load ();
		}

		public static void Click (string name) {
			GameObject target = GameObject.Find (name);
			if (target == null) {
				Console.WriteLine ("nothing active is named " + name);
				return;
			}
			foreach (Component c in target.components.ToList ()) Call (c, "OnMouseDown");
			Frame (0);
		}

		public static void Press (KeyCode key) {
			Input.pressed = key;
			Frame (0);
		}

		static void Load () {
			var scene = scenes[next];
			next = -1;
			objects.ToList ().ForEach (Kill);
			timers.Clear ();
			starting.Clear ();
			Application.loadedLevelName = scene.name;
			Time.timeSinceLevelLoad = 0;
			Console.WriteLine ("scene loaded: " + scene.name);
			scene.build ();
			Frame (0);
		}

		static void Kill (Object o) {
			o.destroyed = true;
			if (o is GameObject g) {
				g.components.ForEach (c => c.destroyed = true);
				objects.Remove (g);
			}
		}

		internal static void After (MonoBehaviour owner, float seconds, Action run) { timers.Add ((owner, clock + seconds, run)); }

		internal static void Step (MonoBehaviour owner, IEnumerator routine) {
			if (routine.MoveNext ()) After (owner, (routine.Current as WaitForSeconds)?.seconds ?? 0, () => Step (owner, routine));
		}

		internal static void Call (Component c, string method) {
			Guard (() => c.GetType ().GetMethod (method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke (c, null));
		}

		static void Guard (Action run) {
			try {
				run ();
			} catch (Exception e) {
				Exception cause = e.InnerException ?? e;
				Console.WriteLine ("error: " + cause.GetType ().Name + ": " + cause.Message);
			}
		}
	}
}

namespace UnityEngine.SceneManagement {
	public static class SceneManager {
		public static void LoadScene (int sceneBuildIndex) { Load (sceneBuildIndex, "#" + sceneBuildIndex); }
		public static void LoadScene (string sceneName) { Load (Engine.scenes.FindIndex (s => s.name == sceneName), sceneName); }

		static void Load (int index, string scene) {
			if (index < 0 || index >= Engine.scenes.Count) Debug.LogError ("Scene " + scene + " couldn't be loaded: it is not in the build");
			else Engine.next = index;
		}
	}
}

namespace UnityEngine.UI { }
namespace UnityEngine.EventSystems { }
