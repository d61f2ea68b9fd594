// Stand-in for the Unity engine (UnityEngine), which cannot run here and is not rebuilt: only the members
// that the game's scripts and the host in example/ call, with the engine rules that the scripts rely on
// (scene build, Awake/OnEnable/Start/Update/LateUpdate, coroutines on scaled time, scene loads).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		public static T Instantiate<T> (T original) where T : Object
		{
			var template = original as GameObject;
			// The clone is always created active and is awakened at once, while Unity's
			// Instantiate keeps the original's active state; components are copied field by field
			// with MemberwiseClone.
			var copy = new GameObject (template.name + "(Clone)") { tag = template.tag };
			copy.components.Clear ();
			foreach (var c in template.components)
				copy.components.Add (c.CopyTo (copy));
			copy.transform = copy.GetComponent<Transform> ();
			copy.Awaken ();
			return copy as T;
		}

		public static void Destroy (Object obj)
		{
			// Removal is immediate and neither OnDisable nor OnDestroy is called; Unity destroys
			// at the end of the frame and calls both.
			var go = (GameObject)obj;
			go.destroyed = true;
			SceneManager.objects.Remove (go);
		}
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component> ();
		internal bool awake, destroyed;
		bool active = true;
		public string tag = "Untagged";
		public Transform transform;

		public GameObject (string name)
		{
			this.name = name;
			transform = AddComponent<Transform> ();
			SceneManager.objects.Add (this);
		}

		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && !destroyed; } }

		public void SetActive (bool value)
		{
			if (active == value) return;
			active = value;
			if (!SceneManager.built) return;
			if (value && !awake) Awaken ();
			else if (awake) Call (value ? "OnEnable" : "OnDisable");
		}

		internal void Awaken ()
		{
			awake = true;
			foreach (var b in components.OfType<MonoBehaviour> ().ToArray ()) {
				b.Call ("Awake");
				if (b.enabled) b.Call ("OnEnable");
			}
		}

		void Call (string method)
		{
			foreach (var b in components.OfType<MonoBehaviour> ().ToArray ())
				if (b.enabled) b.Call (method);
		}

		public T GetComponent<T> () { return components.OfType<T> ().FirstOrDefault (); }
		public T[] GetComponents<T> () { return components.OfType<T> ().ToArray (); }

		public T AddComponent<T> () where T : Component, new()
		{
			// Awake and OnEnable do not run here, even on an active object, unlike Unity's
			// AddComponent; they come only from Awaken or a scene load.
			var c = new T { gameObject = this };
			components.Add (c);
			return c;
		}

		public void SendMessage (string methodName, object value)
		{
			// A method that no behaviour defines is skipped silently; Unity's SendMessage by
			// default logs an error when there is no receiver.
			foreach (var b in components.OfType<MonoBehaviour> ().ToArray ())
				b.Call (methodName, value);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public T GetComponent<T> () { return gameObject.GetComponent<T> (); }
		public T[] GetComponents<T> () { return gameObject.GetComponents<T> (); }

		internal Component CopyTo (GameObject go)
		{
			var c = (Component)MemberwiseClone ();
			c.gameObject = go;
			return c;
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		internal void Call (string method, object arg = null)
		{
			var m = GetType ().GetMethod (method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m != null)
				m.Invoke (this, BindingFlags.DoNotWrapExceptions, null, m.GetParameters ().Length == 0 ? null : new[] { arg }, null);
		}

		public Coroutine StartCoroutine (IEnumerator routine)
		{
			var co = new Coroutine { routine = routine, owner = this };
			if (co.Next ()) SceneManager.coroutines.Add (co);
			return co;
		}

		public static void print (object message) { Console.WriteLine (message); }
	}

	public class Coroutine
	{
		internal IEnumerator routine;
		internal MonoBehaviour owner;
		internal float wait;

		// Runs to the next yield; false once the routine has ended.
		internal bool Next ()
		{
			if (!routine.MoveNext ()) return false;
			var w = routine.Current as WaitForSeconds;
			wait = w == null ? 0 : w.seconds;
			return true;
		}
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	public class AsyncOperation
	{
		internal string scene;
		public bool allowSceneActivation = true;
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 operator * (Vector3 a, float d) { return new Vector3 (a.x * d, a.y * d, a.z * d); }
	}

	public class Transform : Component
	{
		public Vector3 position, eulerAngles;

		public Vector3 forward {
			get {
				double yaw = eulerAngles.y * Math.PI / 180, pitch = eulerAngles.x * Math.PI / 180;
				return new Vector3 ((float)(Math.Sin (yaw) * Math.Cos (pitch)), (float)-Math.Sin (pitch), (float)(Math.Cos (yaw) * Math.Cos (pitch)));
			}
		}
	}

	public class Rigidbody : Component { public Vector3 velocity; }
	public class Collider : Component { }
	public class AudioListener : Behaviour { }
	public class Sprite : Object { }
	public class Texture : Object { }

	public class AudioSource : Behaviour
	{
		public bool isPlaying;
		public void Play () { isPlaying = true; }
		public void Stop () { isPlaying = false; }
	}

	// Animation is not rebuilt: the menu's transition only sets a parameter.
	public class Animator : Behaviour
	{
		public void SetBool (string name, bool value) { }
	}

	public enum KeyCode { Escape }

	public static class Input
	{
		// The key the host holds down this frame, and the one held the frame before.
		public static string key;
		internal static string lastKey;

		public static bool GetKey (string name) { return key == name; }
		public static bool GetKeyUp (KeyCode k) { return lastKey == k.ToString ().ToLower () && key != lastKey; }
	}

	public static class Time
	{
		public const float frameTime = 0.02f;
		public static float timeScale = 1f;
		/// <summary>
		/// Each frame counts a fixed frameTime scaled by timeScale, where Unity measures the real
		/// frame time.
		/// </summary>
		public static float deltaTime { get { return frameTime * timeScale; } }
	}

	public static class SleepTimeout { public const int NeverSleep = -1; }
	public static class Screen { public static int sleepTimeout; }
	public enum RuntimePlatform { Android, IPhonePlayer, OSXPlayer }

	public static class Application
	{
		public static event Action quitting;
		/// <summary>
		/// This is always Android here; Unity reports the platform the game runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

		public static void LoadLevel (int index) { SceneManager.pending = SceneManager.scenes[index].name; }
		public static void LoadLevel (string name) { SceneManager.pending = name; }

		public static AsyncOperation LoadLevelAsync (string name)
		{
			return SceneManager.async = new AsyncOperation { scene = name };
		}

		public static void OpenURL (string url) { Console.WriteLine ("OpenURL: " + url); }

		public static void Quit ()
		{
			Console.WriteLine ("Application.Quit");
			if (quitting != null) quitting ();
		}
	}

	public static class PlayerPrefs
	{
		// The file that holds the saved keys; a relative path lies in the working folder.
		public static string path = "playerprefs.json";

		static Dictionary<string, string> Read ()
		{
			return File.Exists (path) ? JsonSerializer.Deserialize<Dictionary<string, string>> (File.ReadAllText (path)) : new Dictionary<string, string> ();
		}

		public static void SetString (string key, string value)
		{
			var all = Read ();
			all[key] = value;
			File.WriteAllText (path, JsonSerializer.Serialize (all));
		}

		public static string GetString (string key)
		{
			string value;
			return Read ().TryGetValue (key, out value) ? value : "";
		}

		public static bool HasKey (string key) { return Read ().ContainsKey (key); }
	}

	public static class Debug
	{
		public static void Log (object message) { Console.WriteLine (message); }
	}

	public static class Random
	{
		static readonly System.Random rng = new System.Random ();
		public static int Range (int min, int max) { return rng.Next (min, max); }
		/// <summary>
		/// max is excluded here, while Unity's float Range includes it.
		/// </summary>
		public static float Range (float min, float max) { return min + (float)rng.NextDouble () * (max - min); }
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixer : Object { }
}

namespace UnityEngine.Networking
{
	public class UnityWebRequest { }
}

namespace UnityEngine.SceneManagement
{
	// The build list and the player loop that the host drives.
	public static class SceneManager
	{
		public static (string name, Action build)[] scenes;
		public static string current;
		public static List<GameObject> objects = new List<GameObject> ();
		internal static List<Coroutine> coroutines = new List<Coroutine> ();
		internal static string pending;
		internal static AsyncOperation async;
		internal static bool built;

		// One frame: a load asked for between frames, Start where due, Update, LateUpdate, coroutines, then
		// a load asked for during the frame.
		public static void Frame ()
		{
			if (pending != null) Load ();
			var running = coroutines.ToList ();
			var scripts = objects.Where (o => o.activeSelf).SelectMany (o => o.components.OfType<MonoBehaviour> ()).Where (b => b.enabled).ToList ();
			foreach (var b in scripts)
				if (!b.started && Live (b)) {
					b.started = true;
					b.Call ("Start");
				}
			foreach (var b in scripts)
				if (b.started && Live (b)) b.Call ("Update");
			foreach (var b in scripts)
				if (b.started && Live (b)) b.Call ("LateUpdate");
			foreach (var co in running) {
				if (!coroutines.Contains (co)) continue;
				if (co.owner.gameObject.destroyed) { coroutines.Remove (co); continue; }
				co.wait -= Time.deltaTime;
				if (co.wait > 0.0001f) continue;
				if (!co.Next ()) coroutines.Remove (co);
			}
			Input.lastKey = Input.key;
			if (pending == null && async != null && async.allowSceneActivation)
				pending = async.scene;
			if (pending != null) Load ();
		}

		static bool Live (MonoBehaviour b)
		{
			return b.enabled && b.gameObject.activeInHierarchy;
		}

		static void Load ()
		{
			int index = Array.FindIndex (scenes, s => s.name == pending);
			pending = null;
			async = null;
			foreach (var o in objects) o.destroyed = true;
			objects = new List<GameObject> ();
			coroutines.Clear ();
			built = false;
			current = scenes[index].name;
			scenes[index].build ();
			built = true;
			foreach (var o in objects.ToArray ())
				if (o.activeSelf && !o.awake && !o.destroyed) o.Awaken ();
		}
	}
}
