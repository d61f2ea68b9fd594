// The host: plays the Unity player's part. It builds each scene's objects in code (no scene files), runs the
// frames, and turns typed lines from standard input into taps, keys and time, printing the screen after each.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public static class Host
{
	public static bool quit;

	// The components that an object needs beyond its field's own type, by field name.
	static readonly Dictionary<string, Type[]> parts = new Dictionary<string, Type[]> {
		{ "blacky", new[] { typeof (Animator) } },
		{ "MainCamAudiListn", new[] { typeof (AudioListener), typeof (MotionBlur) } },
		{ "MainCam", new[] { typeof (RCC_Camera), typeof (RCC_CameraOrbit) } },
		{ "AI_vehicles", new[] { typeof (RCC_AICarController) } },
		{ "vehicles", new[] { typeof (myCarController) } },
		{ "Taxi", new[] { typeof (Rigidbody) } },
		{ "butns", new[] { typeof (Image) } },
	};

	static void Main ()
	{
		Start ();
		Console.WriteLine (Show ());
		string line;
		while (!quit && (line = Console.ReadLine ()) != null)
			if (line.Trim () != "") {
				Console.WriteLine ("> " + line.Trim ());
				try {
					Console.WriteLine (Do (line));
				} catch (Exception e) {
					// As the player does, an exception is logged and the game goes on.
					Console.WriteLine (e);
				}
			}
	}

	// Registers the build list, then loads scene 0 and runs its first frame.
	public static void Start ()
	{
		quit = false;
		Input.key = null;
		SceneManager.scenes = new (string, Action)[] {
			("menu", Menu), ("ftp_game", Race), ("highway", Race), ("citymoun", Race), ("endScene", End), ("fuel", Fuel)
		};
		Application.quitting -= Quit;
		Application.quitting += Quit;
		Application.LoadLevel (0);
		SceneManager.Frame ();
	}

	static void Quit () { quit = true; }

	static void Menu ()
	{
		var menu = new GameObject ("Menu");
		var script = menu.AddComponent<Main_Menu> ();
		menu.AddComponent<Purchaser> ();
		menu.AddComponent<StartAppBackPlugin> ();
		menu.AddComponent<AudioSource> ();
		menu.AddComponent<AudioSource> ();
		script.music = menu.GetComponents<AudioSource> ();
		Fill (script, "cars 5 playButns 1", "cars1 cars2 cars3 cars4 QuitGameScr PurcahseScr purchaseError noCoinsEnough purchaseCar1 purchaseCar2 purchaseCar3 purchaseCar4 purchaseENV1 purchaseENV2 purchaseENV3 purchaseENV4");
		var levels = new GameObject ("LevelSelection");
		Fill (levels.AddComponent<jungle_Lvl_Chck> (), "butns 14", "");
		levels.SetActive (false);
	}

	static void Race ()
	{
		var script = new GameObject ("gameManager").AddComponent<gameManager> ();
		Fill (script, "AI_vehicles 4 vehicles 5 Spawn_Pts 1", "timingFont pauseScr cityyy mountain jungle highway");
		foreach (var template in script.vehicles)
			SceneManager.objects.Remove (template);
		script.Spawn_Pts[0].transform.position = new Vector3 (12, 0, 40);
		script.Spawn_Pts[0].transform.eulerAngles = new Vector3 (0, 90, 0);
		new GameObject ("Finish") { tag = "Finish" }.AddComponent<Collider> ();
	}

	static void End ()
	{
		Fill (new GameObject ("endscreen").AddComponent<endscreen> (), "detailScrs 4", "cmp fail scoretext detailScrs0 detailScrs1 detailScrs2 detailScrs3");
	}

	static void Fuel ()
	{
		var go = new GameObject ("manager");
		var script = go.AddComponent<manager> ();
		go.AddComponent<AudioSource> ();
		go.AddComponent<AudioSource> ();
		Fill (script, "Taxi 1", "handPointer");
		script.petrolBar.value = 1;
	}

	// One object per public field of the script that is not set yet, named after the field (arrays: the
	// name plus the index, as many as sizes gives); those named in off start inactive.
	static void Fill (MonoBehaviour script, string sizes, string off)
	{
		var count = sizes.Split (' ');
		foreach (var f in script.GetType ().GetFields (BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)) {
			if (f.GetValue (script) != null) continue;
			if (!f.FieldType.IsArray) {
				f.SetValue (script, Make (f.FieldType, f.Name, f.Name, off));
				continue;
			}
			int at = Array.IndexOf (count, f.Name), n = at < 0 ? 0 : int.Parse (count[at + 1]);
			var items = Array.CreateInstance (f.FieldType.GetElementType (), n);
			for (int i = 0; i < n; i++)
				items.SetValue (Make (f.FieldType.GetElementType (), f.Name, f.Name + i, off), i);
			f.SetValue (script, items);
		}
	}

	static object Make (Type type, string field, string name, string off)
	{
		if (!typeof (UnityEngine.Object).IsAssignableFrom (type)) return null;
		if (type == typeof (Sprite) || type == typeof (Texture)) return Activator.CreateInstance (type);
		var go = new GameObject (name);
		Type[] more;
		foreach (var t in parts.TryGetValue (field, out more) ? more : new Type[0]) {
			var c = Add (go, t);
			if (t == typeof (MotionBlur) || t == typeof (RCC_Camera)) ((Behaviour)c).enabled = false;
		}
		if (off.Split (' ').Contains (name)) go.SetActive (false);
		return type == typeof (GameObject) ? go : type == typeof (Transform) ? go.transform : Add (go, type);
	}

	static object Add (GameObject go, Type t)
	{
		return typeof (GameObject).GetMethod ("AddComponent").MakeGenericMethod (t).Invoke (go, null);
	}

	public static GameObject Find (string name)
	{
		return SceneManager.objects.Find (o => o.name == name);
	}

	// Carries out one typed line, runs its frames and returns the screen.
	public static string Do (string line)
	{
		var w = line.Trim ().Split (' ');
		int frames = 1;
		switch (w[0]) {
		case "tap":
			var script = SceneManager.objects.SelectMany (o => o.GetComponents<MonoBehaviour> ()).FirstOrDefault (b => b.GetType ().GetMethod (w[1], Type.EmptyTypes) != null);
			if (script == null) Console.WriteLine ("no button for " + w[1]);
			else script.GetType ().GetMethod (w[1], Type.EmptyTypes).Invoke (script, BindingFlags.DoNotWrapExceptions, null, null, null);
			break;
		case "show":
		case "hide":
			Find (w[1]).SetActive (w[0] == "show");
			break;
		case "key":
			Input.key = w[1];
			SceneManager.Frame ();
			Input.key = null;
			break;
		case "wait":
			frames = Math.Max (1, (int)Math.Round (double.Parse (w[1], CultureInfo.InvariantCulture) / Time.frameTime));
			break;
		case "finish":
			myCarController.ins.gameObject.SendMessage ("OnTriggerEnter", SceneManager.objects.Find (o => o.tag == "Finish").GetComponent<Collider> ());
			break;
		case "lap":
			gameManager.insta.AI_vehicles[int.Parse (w[1])].GetComponent<RCC_AICarController> ().lap = int.Parse (w[2]);
			break;
		case "load":
			int index;
			if (int.TryParse (w[1], out index)) Application.LoadLevel (index);
			else Application.LoadLevel (w[1]);
			break;
		default:
			Console.WriteLine ("unknown command: " + line);
			break;
		}
		for (int i = 0; i < frames && !quit; i++)
			SceneManager.Frame ();
		return Show ();
	}

	// The scene's name, the names of its active objects and each active Text's value.
	public static string Show ()
	{
		var on = SceneManager.objects.Where (o => o.activeSelf).ToList ();
		var screen = "[" + SceneManager.current + "] " + string.Join (" ", on.Select (o => o.name));
		foreach (var t in on.Select (o => o.GetComponent<Text> ()).Where (t => t != null && t.text != null))
			screen += "\n  " + t.gameObject.name + ": " + t.text;
		return screen;
	}
}
