/*
 * Drives the game through Host.Do lines and checks the results on the scene objects, the in-memory
 * save in Utilz.ins, the save written through PlayerPrefs and the text printed to the console.
 * Host, SceneManager, Utilz.ins, the console, RCC_Settings and StoreController.pays are all
 * static, so the tests cannot share a process in parallel and run one at a time. Times are in
 * scaled seconds: each "wait s" runs round(s / 0.02) frames, so a check just before and one just
 * after a moment bracket when the game switches a screen.
 */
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
	/// <summary>
	/// Holds all console output of this test: stub messages such as ads, OpenURL and Debug.Log, and
	/// Host's notes on an unknown command or a missing button. xUnit builds a new instance, and so
	/// a new writer, for each test.
	/// </summary>
	readonly StringWriter log = new StringWriter ();

	public GameTests ()
	{
		// PlayerPrefs.path is static and every SetString rewrites the whole file, so without a new
		// file per test one test's coins or unlocks would show up in the next.
		PlayerPrefs.path = Path.Combine (Path.GetTempPath (), Guid.NewGuid () + ".json");
		Console.SetOut (log);
	}

	// Starts the game, with the given save in memory or, when none, the one in PlayerPrefs.
	static void Start (UsersData save = null)
	{
		Utilz.ins = save;
		// Host.Start loads scene 0, the menu, and runs its first frame, so Awake, OnEnable and
		// Start have already run when it returns.
		Host.Start ();
	}

	static void Play (params string[] lines)
	{
		// Each line runs its own frames; the screen that Do returns is dropped, so checks go
		// through On, TextOf and the log.
		foreach (var line in lines) Host.Do (line);
	}

	/// <summary>
	/// Host.Find gives null for a name that is not in the current scene, so On then throws instead
	/// of returning false.
	/// </summary>
	static bool On (string name) { return Host.Find (name).activeSelf; }
	static string TextOf (string name) { return Host.Find (name).GetComponent<Text> ().text; }
	/// <summary>
	/// Reads a bool field of UsersData by name, so the flag can be built from a number, as in
	/// "isCT_" + car; a wrong name throws.
	/// </summary>
	static bool Flag (string field, UsersData data = null) { return (bool)typeof (UsersData).GetField (field).GetValue (data ?? Utilz.ins); }
	/// <summary>
	/// Reads the save back from the PlayerPrefs file rather than from Utilz.ins, which proves the
	/// game wrote the value and did not only hold it.
	/// </summary>
	static UsersData Saved () { return Utilz.LoadFromXMLString (PlayerPrefs.GetString (Utilz.serializeObjPrefs)); }

	// The names of the active objects among the given ones.
	static string Shown (params string[] names) { return string.Join (" ", names.Where (On)); }

	[Fact]
	public void Saving_WritesUsersDataToPlayerPrefsAndReadsItBack ()
	{
		Utilz.SerializeObject (new UsersData { totalCoins = 4200, isCT_3 = true, enviro = 4 });
		var back = Utilz.LoadFromXMLString (PlayerPrefs.GetString (Utilz.serializeObjPrefs));
		// control is never set here, yet the test expects 1 back, so UsersData must carry 1 by
		// default through the round trip.
		Assert.Equal ((4200, true, 4, 1), (back.totalCoins, back.isCT_3, back.enviro, back.control));
	}

	[Fact]
	public void StartUp_ShowsMainScreenAfterLoadingWithMusicAndTheSavedGame ()
	{
		Start ();
		// The first frame ran inside Host.Start, so at most 146 frames, 2.92 s, have passed here;
		// the switch to MainScreen must come after that and by 3.12 s.
		Play ("wait 2.9");
		Assert.True (On ("LoadingScreen") && !On ("MainScreen"));
		Play ("wait 0.2");
		Assert.True (On ("MainScreen") && On ("Taxi_Selection") && !On ("LoadingScreen"));
		Assert.Equal ("0", TextOf ("totalcoins"));
		// Menu gets two AudioSources, both handed to Main_Menu.music, and the second is the one
		// expected to play.
		Assert.True (Host.Find ("Menu").GetComponents<AudioSource> ()[1].isPlaying);

		Utilz.SerializeObject (new UsersData { totalCoins = 3000 });
		// Start() with no save clears Utilz.ins, so the 3000 shown must be read back from the file
		// just written.
		Start ();
		Play ("wait 3.1");
		Assert.Equal ("3000", TextOf ("totalcoins"));
	}

	[Fact]
	public void RaceStart_SpawnsTheChosenCarTrimsRivalsAndHandsOverControls ()
	{
		Start ();
		// carNo counts from 1, so 5 picks the template vehicles4, as the clone's name checked
		// below shows.
		Utilz.ins.carNo = 5;
		Utilz.ins.GameMode = 1;
		Utilz.ins.enviro = 2;
		var left = new HashSet<string> ();
		// Single proves that in GameMode 1 exactly one AI car is left after each load; the set
		// gathers that survivor over 40 loads, and the test expects AI_vehicles3 among them.
		for (int i = 0; i < 40; i++) {
			Play ("load citymoun");
			left.Add (SceneManager.objects.Single (o => o.name.StartsWith ("AI_vehicles")).name);
		}
		Assert.Contains ("AI_vehicles3", left);
		var car = myCarController.ins.gameObject;
		Assert.Equal ("vehicles4(Clone)", car.name);
		// The host places Spawn_Pts0 at (12, 0, 40), and the player's car is expected at that same
		// point.
		Assert.Equal (Host.Find ("Spawn_Pts0").transform.position, car.transform.position);
		Assert.True (On ("cityyy") && !On ("mountain") && On ("Loading"));

		// Times count from the load: Loading is gone by 1.5 s, Carcontrols is still hidden at 5.2
		// s and is shown, with letcarmove set, by 5.4 s.
		Play ("wait 1.5");
		Assert.False (On ("Loading"));
		Play ("wait 3.7");
		Assert.False (On ("Carcontrols"));
		Play ("wait 0.2");
		Assert.True (On ("Carcontrols") && gameManager.insta.letcarmove);
		// The host creates RCC_Camera disabled, so its being enabled here shows the game switched
		// it on at the handover; the orbit camera must then be off.
		Assert.True (Host.Find ("MainCam").GetComponent<RCC_Camera> ().enabled && !Host.Find ("MainCam").GetComponent<RCC_CameraOrbit> ().enabled);
	}

	[Fact]
	public void BrowseCars_ShowsOneCarAtATimeAndTheLockForALockedCar ()
	{
		Start ();
		Play ("wait 3.1");
		var cars = Enumerable.Range (0, 5).Select (i => "cars" + i).ToArray ();
		// Pairs of tap and expected visible car: Next at cars4 and Prev at cars0 leave the choice
		// where it is, so browsing stops at both ends, and carNo is always the index plus one.
		foreach (var (tap, car) in new[] { ("Next", 1), ("Next", 2), ("Next", 3), ("Next", 4), ("Next", 4), ("Prev", 3), ("Prev", 2), ("Prev", 1), ("Prev", 0), ("Prev", 0) }) {
			Play ("tap " + tap + "_Taxi");
			Assert.Equal ("cars" + car, Shown (cars));
			Assert.Equal (car + 1, Utilz.ins.carNo);
		}
		Play ("tap OnPlayGame");
		// cars0, carNo 1, carries no lock; the car after it does until isCT_2 is set.
		Assert.False (On ("lockbtn"));
		Play ("tap Next_Taxi");
		Assert.True (On ("lockbtn"));
		Utilz.ins.isCT_2 = true;
		// One frame of 0.02 s, with no tap, must be enough for the lock to follow the changed
		// flag.
		Play ("wait 0.02");
		Assert.False (On ("lockbtn"));
	}

	[Fact]
	public void ChooseCar_UnlockedGoesToModesAndLockedShowsItsPrice ()
	{
		Start ();
		Play ("wait 3.1", "tap OnPlayGame", "tap selectVehicle");
		Assert.True (On ("modeSel") && !On ("gamedes"));
		// Backfrm_mode returns to the car choice, still on cars0, and each pass moves one car on,
		// so car runs 2 to 5 and costs prices[car - 2]; car 3, for example, costs 30000 and shows
		// purchaseCar2.
		Play ("tap Backfrm_mode");
		var prices = new[] { 12000, 30000, 45000, 70000 };
		for (int car = 2; car <= 5; car++) {
			Play ("tap Next_Taxi", "tap selectVehicle");
			Assert.Equal ("Purchase this car or Unlock with " + prices[car - 2] + " coins.", TextOf ("totalcoinsNeeded"));
			// Shown keeps only the active names in the given order, so this expects the purchase
			// screen with just that car's panel and no mode selection.
			Assert.Equal ("PurcahseScr purchaseCar" + (car - 1), Shown ("PurcahseScr", "purchaseCar1", "purchaseCar2", "purchaseCar3", "purchaseCar4", "modeSel"));
			Play ("tap BackfrmPurchase");
		}
		Utilz.ins.isCT_5 = true;
		Play ("tap selectVehicle");
		Assert.True (On ("modeSel") && !On ("gamedes") && !On ("PurcahseScr"));
	}

	[Fact]
	public void UnlockWithCoins_TakesEachCarAndTrackPriceOrShowsNotEnoughCoins ()
	{
		Start ();
		Play ("wait 3.1", "tap OnPlayGame");
		var cars = new[] { 12000, 30000, 45000, 70000 };
		for (int car = 2; car <= 5; car++) {
			Play ("tap Next_Taxi");
			// One coin short must be refused with noCoinsEnough and no coins taken; with exactly
			// the price, such as 12000 for car 2, the car unlocks and the balance falls to 0, so
			// equal coins are enough.
			Utilz.ins.totalCoins = cars[car - 2] - 1;
			Play ("tap unloclkCoins");
			Assert.True (On ("noCoinsEnough") && !Flag ("isCT_" + car));
			Assert.Equal (cars[car - 2] - 1, Utilz.ins.totalCoins);
			Play ("tap BackfrmCoinss");
			Utilz.ins.totalCoins = cars[car - 2];
			Play ("tap unloclkCoins");
			Assert.True (Flag ("isCT_" + car) && !On ("noCoinsEnough"));
			Assert.Equal (0, Utilz.ins.totalCoins);
		}
		// All four cars are unlocked by now, so selectVehicle goes on to the modes and
		// GameMode_multi to the tracks.
		Play ("tap selectVehicle", "tap GameMode_multi");
		var tracks = new (string tap, int price)[] { ("Env_city", 9000), ("Env_mountains", 20000), ("Env_jungle", 29000), ("Env_highway", 45000) };
		for (int env = 2; env <= 5; env++) {
			Utilz.ins.totalCoins = tracks[env - 2].price - 1;
			// Tapping a locked track opens its purchase screen, where unloclkCoins pays with coins
			// just as it does for cars.
			Play ("tap " + tracks[env - 2].tap, "tap unloclkCoins");
			Assert.True (On ("noCoinsEnough") && !Flag ("is_envT_" + env));
			Assert.Equal (tracks[env - 2].price - 1, Utilz.ins.totalCoins);
			Play ("tap BackfrmnotCoins");
			Utilz.ins.totalCoins = tracks[env - 2].price;
			Play ("tap " + tracks[env - 2].tap, "tap unloclkCoins");
			Assert.True (Flag ("is_envT_" + env) && !On ("PurcahseScr"));
			Assert.Equal (0, Utilz.ins.totalCoins);
		}
	}

	[Fact]
	public void ChooseModeAndTrack_LoadsAnUnlockedTrackAfterTheAdAndOffersALockedOne ()
	{
		var modes = new[] { "GameMode_1_1", "GameMode_multi", "GameMode_time" };
		var tracks = new (string tap, string scene, string panel, string flag)[] {
			("Env_Lake", "highway", null, null), ("Env_city", "citymoun", "purchaseENV1", "is_envT_2"),
			("Env_mountains", "citymoun", "purchaseENV2", "is_envT_3"), ("Env_jungle", "highway", "purchaseENV3", "is_envT_4"),
			("Env_highway", "ftp_game", "purchaseENV4", "is_envT_5") };
		Start ();
		for (int t = 0; t < tracks.Length; t++) {
			// Each pass reloads the menu and plays from the start; the mode cycles with t % 3, so
			// t = 3 picks GameMode_1_1 again and expects GameMode 1.
			Play ("load menu", "wait 3.1", "tap OnPlayGame", "tap selectVehicle", "tap " + modes[t % 3]);
			Assert.Equal (t % 3 + 1, Utilz.ins.GameMode);
			Assert.True (On ("envSel") && !On ("modeSel"));
			if (tracks[t].panel != null) {
				Play ("tap " + tracks[t].tap);
				Assert.True (On ("PurcahseScr") && On (tracks[t].panel) && !On ("LoadingScreen"));
				Play ("tap BackfrmPurchase");
				// The locked track's flag is set directly in Utilz.ins, so the second tap on it
				// loads the track.
				typeof (UsersData).GetField (tracks[t].flag).SetValue (Utilz.ins, true);
			}
			// Clearing the log makes the ad check below refer to this tap alone.
			log.GetStringBuilder ().Clear ();
			Play ("tap " + tracks[t].tap);
			Assert.True (On ("LoadingScreen") && !On ("envSel"));
			Assert.Contains ("Interstitial shown", log.ToString ());
			// The track's scene is expected to replace the menu between 2.7 s and 2.8 s after the
			// tap.
			Play ("wait 2.7");
			Assert.Equal ("menu", SceneManager.current);
			Play ("wait 0.1");
			Assert.Equal (tracks[t].scene, SceneManager.current);
		}
	}

	[Fact]
	public void BackButtons_ReturnToThePanelBeforeAndRateUsOpensTheStore ()
	{
		Start ();
		Play ("wait 3.1", "tap OnPlayGame", "tap selectVehicle", "tap GameMode_1_1", "tap Backfrm_env");
		// Each back button leaves only the panel before it showing among these four.
		Assert.Equal ("modeSel", Shown ("modeSel", "envSel", "gamedes", "MainScreen"));
		Play ("tap Backfrm_mode");
		Assert.Equal ("gamedes", Shown ("modeSel", "envSel", "gamedes", "MainScreen"));
		Play ("tap BackfrmGamedes");
		Assert.Equal ("MainScreen", Shown ("modeSel", "envSel", "gamedes", "MainScreen"));
		Play ("tap GotoShop");
		Assert.False (On ("MainScreen"));
		Play ("tap back_Frm_LevelSelection");
		Assert.True (On ("MainScreen") && On ("Taxi_Selection"));
		// Next_Taxi picks the locked car 2, so selectVehicle opens its purchase screen with
		// purchaseCar1, and with no coins unloclkCoins shows noCoinsEnough.
		Play ("tap Next_Taxi", "tap OnPlayGame", "tap selectVehicle", "tap unloclkCoins", "tap BackfrmCoinss");
		Assert.Equal ("PurcahseScr purchaseCar1", Shown ("PurcahseScr", "purchaseCar1", "noCoinsEnough"));
		Play ("tap unloclkCoins", "tap BackfrmnotCoins");
		Assert.Equal ("", Shown ("PurcahseScr", "purchaseCar1", "noCoinsEnough"));
		Play ("tap selectVehicle", "tap BackfrmPurchase");
		Assert.Equal ("", Shown ("PurcahseScr", "purchaseCar1"));
		// purchaseError is shown through the host, since in this flow it appears only after a
		// failed purchase.
		Play ("tap selectVehicle", "show purchaseError", "tap BackfrmPurchaseError");
		Assert.Equal ("", Shown ("PurcahseScr", "purchaseCar1", "purchaseError"));
		Play ("tap Rate_US");
		Assert.Contains ("OpenURL: market://details?id=com.car.racing.game", log.ToString ());
	}

	[Fact]
	public void Quit_EscapeAsksAndQuitGameSavesAndQuits ()
	{
		Start ();
		// "key escape" holds the key for one frame and releases it in the next, where the stub's
		// GetKeyUp sees lastKey "escape" and no key held, so the game gets exactly one key-up.
		Play ("wait 3.1", "key escape");
		Assert.True (On ("QuitGameScr") && !On ("MainScreen"));
		Play ("tap QuitGameNo");
		Assert.True (On ("MainScreen") && !On ("QuitGameScr") && !Host.quit);
		// Passing the current save keeps it in memory across the restart instead of reloading it
		// from the file.
		Start (Utilz.ins);
		Utilz.ins.totalCoins = 500;
		Play ("wait 3.1", "key escape", "tap QuitGame");
		Assert.True (Host.quit);
		// The 500 was set only in memory, so finding it in the file shows that QuitGame saves
		// before it quits.
		Assert.Equal (500, Saved ().totalCoins);
	}

	[Fact]
	public void Purchases_UnpaidShowsTheErrorAndPaidGrantsAndSaves ()
	{
		Start ();
		Play ("wait 3.1", "tap Next_Taxi", "tap OnPlayGame", "tap selectVehicle", "tap BuyCars1");
		Assert.True (On ("purchaseError") && !On ("purchaseCar1") && !Utilz.ins.isCT_2);
		var unlocks = new[] { ("BuyCars1", "isCT_2"), ("BuyCars2", "isCT_3"), ("BuyCars3", "isCT_4"), ("BuyCars4", "isCT_5"),
			("Envs1", "is_envT_2"), ("Envs2", "is_envT_3"), ("Envs3", "is_envT_4"), ("Envs4", "is_envT_5") };
		foreach (var (tap, flag) in unlocks) {
			// pays must be set before each purchase, because the stub clears it after one paid
			// purchase.
			UnityEngine.Purchasing.StoreController.pays = true;
			Play ("tap " + tap);
			Assert.True (Flag (flag) && Flag (flag, Saved ()));
		}
		for (int k = 1; k <= 3; k++) {
			UnityEngine.Purchasing.StoreController.pays = true;
			Play ("tap Coins" + k);
		}
		// Starting from 0 coins, the three coin packs together must give 18000.
		Assert.Equal (18000, Utilz.ins.totalCoins);
		UnityEngine.Purchasing.StoreController.pays = true;
		Play ("tap BuyConsumable", "tap BuySubscription", "tap RestorePurchases");
		// pays is static, and resetting it keeps a leftover true from paying for a purchase in a
		// later test.
		UnityEngine.Purchasing.StoreController.pays = false;
		Assert.Equal (18000, Saved ().totalCoins);
		// The stub reports Android as the platform, and the test expects restoring to be refused
		// there with this log line.
		Assert.Contains ("RestorePurchases FAIL. Not supported", log.ToString ());
	}

	[Fact]
	public void BackKeyAd_FirstBackShowsTheLoadedAdAndTheNextQuits ()
	{
		Start ();
		Play ("wait 3.1", "key escape");
		// The first key-up shows the ad loaded at start-up and does not quit; the stub shows that
		// ad only once, so the second key-up quits.
		Assert.Contains ("StartApp ad shown", log.ToString ());
		Assert.False (Host.quit);
		Play ("key escape");
		Assert.True (Host.quit);
	}

	[Fact]
	public void TimeTrial_FinishWithTimeLeftClearsAndTimeOutFails ()
	{
		Start ();
		Utilz.ins.GameMode = 3;
		Play ("load highway");
		// The time trial starts with a whole number of seconds from 90 to 129.
		int time = int.Parse (TextOf ("timingFont"));
		Assert.InRange (time, 90, 129);
		Play ("wait 2.1");
		// 2.1 s is 105 frames, and the shown time must have dropped by 2, so it counts whole
		// seconds only.
		Assert.Equal ((time - 2).ToString (), TextOf ("timingFont"));
		// finish sends OnTriggerEnter with the Finish collider to the player's car, just as
		// crossing the line would.
		Play ("finish");
		Assert.Equal ("endScene", SceneManager.current);
		Assert.True (Utilz.ins.isCurrLevelCleared);
		// The seconds left on the clock are what gets saved as bestScore.
		Assert.Equal (time - 2, Saved ().bestScore);

		Utilz.ins.bestScore = 1000;
		// finish comes one frame after the load, with far fewer than 1000 s left, so the higher
		// best already held must be the one saved.
		Play ("load highway", "finish");
		Assert.Equal (1000, Saved ().bestScore);

		// 134 s is more than the longest starting time of 129 s, so the clock runs out and the
		// race ends uncleared.
		Play ("load highway", "wait 134");
		Assert.Equal ("endScene", SceneManager.current);
		Assert.False (Utilz.ins.isCurrLevelCleared);
	}

	[Fact]
	public void MultiLap_CountsTheLapsOfTheStrictlyLeadingAiCar ()
	{
		Start ();
		Utilz.ins.GameMode = 2;
		Play ("load ftp_game", "wait 1");
		Assert.DoesNotContain ("ActiveAiCar", log.ToString ());
		// Triples of car, laps set and expected leader: when car 1 draws level with car 0 at one
		// lap the leader stays 0, and car 3 at two laps does not take over from car 1, so only a
		// strictly higher count changes the leader. aiCArLaps follows the highest count.
		foreach (var (car, laps, leader) in new[] { (0, 1, 0), (1, 1, 0), (1, 2, 1), (3, 2, 1), (3, 3, 3) }) {
			// The lap command sets the AI controller's lap, and the frame that Do runs afterwards
			// lets the game see the change.
			Play ("lap " + car + " " + laps);
			Assert.Equal (laps, gameManager.insta.aiCArLaps);
			// Only the last logged line is checked, so each lap change must log the current
			// leader.
			Assert.EndsWith ("ActiveAiCar    AI_vehicles" + leader, log.ToString ().TrimEnd ());
		}
	}

	[Fact]
	public void InRace_PauseResumeControllersBlurAndHome ()
	{
		Start ();
		Play ("load highway");
		var listener = Host.Find ("MainCamAudiListn").GetComponent<AudioListener> ();
		Play ("tap showPause");
		// Pausing must silence the listener and stop scaled time; a timeScale near 0 also halts
		// coroutine waits in the stub.
		Assert.True (On ("pauseScr") && !listener.enabled && Time.timeScale < 0.001f);
		Play ("tap resumeGame");
		Assert.True (!On ("pauseScr") && listener.enabled && Time.timeScale == 1);
		var settings = RCC_Settings.Instance;
		// ChangeController cycles through tilt, wheel, none and back to tilt. RCC_Settings is
		// static and shared by all tests, and the cycle is expected to start at tilt.
		foreach (var (tilt, wheel) in new[] { (true, false), (false, true), (false, false), (true, false) }) {
			Play ("tap ChangeController");
			Assert.Equal ((tilt, wheel), (settings.useAccelerometerForSteering, settings.useSteeringWheelForSteering));
		}
		var blur = Host.Find ("MainCamAudiListn").GetComponent<UnityStandardAssets.ImageEffects.MotionBlur> ();
		// The tap switches the blur on, and it is expected to go off again between 1.9 s and 2.1 s
		// later.
		Play ("tap bllur", "wait 1.9");
		Assert.True (blur.enabled);
		Play ("wait 0.2");
		Assert.False (blur.enabled);
		Play ("tap replayLevl");
		// replayLevl shows the race's Loading panel, and gotoHome from there loads the menu.
		Assert.True (On ("Loading"));
		Play ("tap gotoHome");
		Assert.Equal ("menu", SceneManager.current);
	}

	[Fact]
	public void EndScreen_ShowsEachModesResultAndReplaysEachTrack ()
	{
		Start ();
		Utilz.ins.bestScore = 42;
		var details = new[] { "detailScrs0", "detailScrs1", "detailScrs2", "detailScrs3", "scoretext" };
		// The panels expected for each mode, at index mode - 1: a win shows cmp with detailScrs0,
		// detailScrs1 or scoretext, and a loss shows fail with detailScrs2, detailScrs3 or nothing
		// more.
		string[] cleared = { "cmp detailScrs0", "cmp detailScrs1", "cmp scoretext" }, failed = { "fail detailScrs2", "fail detailScrs3", "fail" };
		for (int mode = 1; mode <= 3; mode++)
			foreach (bool won in new[] { true, false }) {
				Utilz.ins.GameMode = mode;
				Utilz.ins.isCurrLevelCleared = won;
				int coins = Utilz.ins.totalCoins;
				Play ("load endScene", "wait 1.1");
				// At 1.1 s only loading is up, and by 1.2 s the result panels have replaced it.
				Assert.Equal ("loading", Shown (details.Append ("cmp").Append ("fail").Append ("loading").ToArray ()));
				Play ("wait 0.1");
				Assert.Equal (won ? cleared[mode - 1] : failed[mode - 1], Shown (new[] { "cmp", "fail" }.Concat (details).ToArray ()));
				// A win adds 3000 coins and writes them to the save; a loss leaves the coins as
				// they were.
				Assert.Equal (coins + (won ? 3000 : 0), Utilz.ins.totalCoins);
				if (won) Assert.Equal (Utilz.ins.totalCoins, Saved ().totalCoins);
				if (won && mode == 3) Assert.Equal ("4200", TextOf ("score"));
			}
		// The scenes for enviro 1 to 5, the same pairs as the track buttons in ChooseModeAndTrack.
		var scenes = new[] { "highway", "citymoun", "citymoun", "highway", "ftp_game" };
		for (int env = 1; env <= 5; env++) {
			Utilz.ins.enviro = env;
			Play ("load endScene", "tap replayCurrLvlv");
			Assert.Equal (scenes[env - 1], SceneManager.current);
		}
		Play ("load endScene", "tap gotoHome");
		Assert.Equal ("menu", SceneManager.current);
	}

	[Fact]
	public void LevelSelect_LocksTheButtonsAboveTheUnlockedLevels ()
	{
		Start ();
		Utilz.ins.Total_Lvl_Unlocked = 5;
		// show LevelSelection activates it in a built scene, so the stub runs its Awake and
		// OnEnable at once and its Start in the next frame.
		Play ("wait 3.1", "show LevelSelection");
		var locked = Host.Find ("LevelSelection").GetComponent<jungle_Lvl_Chck> ().img;
		for (int i = 0; i < 14; i++)
			Assert.Equal (i >= 5, Host.Find ("butns" + i).GetComponent<Image> ().sprite == locked);
	}

	[Fact]
	public void FuelScene_DrainsAfterLoadingFailsAtThePointThreeMarkAndItsButtonsWork ()
	{
		Start ();
		Play ("load fuel", "wait 2");
		// petrolBar is the object the host made for manager's Slider field, with its value set to
		// 1.
		var bar = Host.Find ("petrolBar").GetComponent<Slider> ();
		var music = Host.Find ("manager").GetComponents<AudioSource> ();
		// For the first 2 s the loading screen hides the game, and the bar stays full.
		Assert.True (On ("LoadingScr") && bar.value == 1 && !music[1].isPlaying && !On ("handPointer"));
		Play ("wait 0.5");
		Assert.True (!On ("LoadingScr") && bar.value < 1 && music[1].isPlaying && On ("handPointer"));
		Play ("tap ShowPause");
		float paused = bar.value;
		Play ("wait 5");
		// While paused, 5 s must pass without any drain.
		Assert.True (On ("PauseScr") && bar.value == paused);
		Play ("tap ResumeGame", "tap pauseMusic");
		Assert.True (!On ("PauseScr") && !music[1].isPlaying);
		Play ("tap playMusic", "tap taxiBooster", "tap goto_army", "tap goto_counter", "tap goto_Fire", "tap goto_Bus");
		Assert.True (music[1].isPlaying);
		// Taxi0's rotation is zero, so the stub's forward is (0, 0, 1), and the boost is expected
		// to be 50 along it.
		Assert.Equal (new Vector3 (0, 0, 50), Host.Find ("Taxi0").GetComponent<Rigidbody> ().velocity);
		// Each of the four goto_ taps is expected to open one market link.
		Assert.Equal (4, log.ToString ().Split ("OpenURL: market://").Length - 1);
		Play ("wait 14");
		Assert.Equal ("citymoun", SceneManager.current);
		Assert.False (Utilz.ins.isCurrLevelCleared);
		// bar still refers to the fuel scene's Slider after the load, so it holds the value at
		// which that scene ended: the 0.3 mark, give or take one frame's drain.
		Assert.InRange (bar.value, 0.27f, 0.3001f);
		foreach (var (tap, scene) in new[] { ("reload", "menu"), ("replayCurrLvl", "highway"), ("GotoMM", "menu") }) {
			// Each button leaves the fuel scene for its own scene: reload and GotoMM go to the
			// menu, and replayCurrLvl goes to highway.
			Play ("load fuel", "tap " + tap);
			Assert.Equal (scene, SceneManager.current);
		}
	}
}
