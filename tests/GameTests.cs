using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

// Each test plays the scenes that example/ builds, on a save file of its own.
public class GameTests
{
	readonly StringWriter log = new StringWriter ();

	public GameTests ()
	{
		PlayerPrefs.path = Path.Combine (Path.GetTempPath (), Guid.NewGuid () + ".json");
		Console.SetOut (log);
	}

	// Starts the game, with the given save in memory or, when none, the one in PlayerPrefs.
	static void Start (UsersData save = null)
	{
		Utilz.ins = save;
		Host.Start ();
	}

	static void Play (params string[] lines)
	{
		foreach (var line in lines) Host.Do (line);
	}

	static bool On (string name) { return Host.Find (name).activeSelf; }
	static string TextOf (string name) { return Host.Find (name).GetComponent<Text> ().text; }

	[Fact]
	public void Saving_WritesUsersDataToPlayerPrefsAndReadsItBack ()
	{
		Utilz.SerializeObject (new UsersData { totalCoins = 4200, isCT_3 = true, enviro = 4 });
		var back = Utilz.LoadFromXMLString (PlayerPrefs.GetString (Utilz.serializeObjPrefs));
		Assert.Equal ((4200, true, 4, 1), (back.totalCoins, back.isCT_3, back.enviro, back.control));
	}

	[Fact]
	public void StartUp_ShowsMainScreenAfterLoadingWithMusicAndTheSavedGame ()
	{
		Start ();
		Play ("wait 2.9");
		Assert.True (On ("LoadingScreen") && !On ("MainScreen"));
		Play ("wait 0.2");
		Assert.True (On ("MainScreen") && On ("Taxi_Selection") && !On ("LoadingScreen"));
		Assert.Equal ("0", TextOf ("totalcoins"));
		Assert.True (Host.Find ("Menu").GetComponents<AudioSource> ()[1].isPlaying);

		Utilz.SerializeObject (new UsersData { totalCoins = 3000 });
		Start ();
		Play ("wait 3.1");
		Assert.Equal ("3000", TextOf ("totalcoins"));
	}

	[Fact]
	public void RaceStart_SpawnsTheChosenCarTrimsRivalsAndHandsOverControls ()
	{
		Start ();
		Utilz.ins.carNo = 5;
		Utilz.ins.GameMode = 1;
		Utilz.ins.enviro = 2;
		var left = new HashSet<string> ();
		for (int i = 0; i < 40; i++) {
			Play ("load citymoun");
			left.Add (SceneManager.objects.Single (o => o.name.StartsWith ("AI_vehicles")).name);
		}
		Assert.Contains ("AI_vehicles3", left);
		var car = myCarController.ins.gameObject;
		Assert.Equal ("vehicles4(Clone)", car.name);
		Assert.Equal (Host.Find ("Spawn_Pts0").transform.position, car.transform.position);
		Assert.True (On ("cityyy") && !On ("mountain") && On ("Loading"));

		Play ("wait 1.5");
		Assert.False (On ("Loading"));
		Play ("wait 3.7");
		Assert.False (On ("Carcontrols"));
		Play ("wait 0.2");
		Assert.True (On ("Carcontrols") && gameManager.insta.letcarmove);
		Assert.True (Host.Find ("MainCam").GetComponent<RCC_Camera> ().enabled && !Host.Find ("MainCam").GetComponent<RCC_CameraOrbit> ().enabled);
	}
}
