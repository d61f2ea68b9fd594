/*
 * Runs the front-end menu: a timed loading screen, a five-car carousel, mode and track selection,
 * coin unlocks and a quit prompt, all shown by switching GameObject panels on and off. Player
 * progress lives in the static Utilz.ins record, which Start loads from PlayerPrefs and most
 * handlers read or change. The static ins field lets the purchase listener call back into this
 * menu. The usual path is OnPlayGame, then selectVehicle, then a GameMode_ handler, then an Env_
 * handler, which starts a paused scene load and a coroutine that releases it after an
 * interstitial. A locked car or track opens the purchase panel, where unloclkCoins spends coins
 * instead.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Audio;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;



public class Main_Menu : MonoBehaviour {
	/// <summary>
	/// Set in Start so Purchaser can close or refresh these panels after a store purchase.
	/// </summary>
	public static Main_Menu ins;
	public Text totalcoins, totalcoinsNeeded;
	float timer;
bool isNextLevelLoaded=false;
	/// <summary>
	/// i is the carousel position, 1 to 5, kept equal to Utilz.ins.carNo by Next_Taxi and
	/// Prev_Taxi.
	/// </summary>
	int i = 1,j = 1;
	public GameObject blacky;
	public GameObject[] playButns, controlButns, cars;
	public GameObject QuitGameScr, lockbtn, PurcahseScr, purchaseError,noCoinsEnough, purchaseCar1,purchaseCar2,purchaseCar3,purchaseCar4,purchaseENV1,purchaseENV2,purchaseENV3,purchaseENV4;
	public GameObject soundButn, MainScreen, Taxi_Selection, light, gamedes,modeSel, envSel, LoadingScreen;

	public AudioSource[] music;

	private int diamondsQuantity;
	/// <summary>
	/// Stops the held escape key from reopening the quit panel every frame until QuitGameNo clears
	/// it.
	/// </summary>
	bool escaped = false;
	/// <summary>
	/// Shared between the load_ coroutines that fill it and showAdmobandLoadScene, which later sets
	/// allowSceneActivation on it.
	/// </summary>
	AsyncOperation async;
	public float timerout = .05f;


	private string zoneId = "rewardedVideo";

	void Start () 
	{
		ins = this;

		lockbtn.SetActive (false);
		envSel.SetActive (false);
		modeSel.SetActive (false);
		music[1].Play();
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		// Puts time back to normal speed in case the menu is reached with time paused.
		Time.timeScale = 1f;
		MainScreen.SetActive (false); Taxi_Selection.SetActive (false); gamedes.SetActive (false);
		LoadingScreen.SetActive (true);
		j = 1; i = 1;
		music = GetComponents<AudioSource> ();
		playButns[0].SetActive (true);

		// Data is read from PlayerPrefs only when no record is in memory, so coming back to the
		// menu keeps the current session's record.
		if (Utilz.ins == null)
			Utilz.ins = PlayerPrefs.HasKey (Utilz.serializeObjPrefs) ? Utilz.LoadFromXMLString (PlayerPrefs.GetString (Utilz.serializeObjPrefs)) : new UsersData ();
		// carNo is reset to 1 to match i = 1 and the carousel starting on the first car.
		Utilz.ins.Current_Lvl = 0;
		Utilz.ins.carNo = 1;


		// The loading screen stays up until showmenu swaps it for the main screen about three
		// seconds later.
		StartCoroutine (showmenu());

		AdsManager.Instance.InitAdmob(string.Empty,"ca-app-pub-0000000000000000/0000000000");
		AdsManager.Instance.LoadInterstitial();
	}



	IEnumerator load_Lake_Scene()
	{
		async=Application.LoadLevelAsync ("ftp_game");
		// Holds the loaded scene back from switching in until showAdmobandLoadScene allows it.
		async.allowSceneActivation = false;

		yield return async;
	}

	IEnumerator load_hi_jun_Scene ()
	{
		async=Application.LoadLevelAsync ("highway");
		async.allowSceneActivation = false;

		yield return async;
	}
	IEnumerator load_city_mou_Scene ()
	{
		async=Application.LoadLevelAsync ("citymoun");
		async.allowSceneActivation = false;

		yield return async;
	}
	IEnumerator showBlacky () 
	{
		// Sets the animator flag for one short moment, 0.03 seconds, to fire the screen-flash
		// transition, then clears it so it can fire again.
		blacky.GetComponent<Animator>().SetBool ("show",true);
		yield return new WaitForSeconds (0.03f);
		blacky.GetComponent<Animator>().SetBool ("show",false);
	}


	public void ButnTap () 
	{
		music[0].Play ();
	}

	void Update()
	{
		// Redrawn every frame, so any change to totalCoins shows up at once.
		totalcoins.text = Utilz.ins.totalCoins.ToString (); 
		if (Input.GetKey("escape") && escaped == false && MainScreen.activeInHierarchy)
		{
			ButnTap (); StartCoroutine (showBlacky()); MainScreen.SetActive (false); QuitGameScr.SetActive (true); escaped=true;
		}

		// While the car panel is open, the lock icon tracks the current car each frame; car 1
		// never shows it. For example, carNo 3 with isCT_3 false shows the lock.
		if (gamedes.activeInHierarchy) {
			
			if (Utilz.ins.carNo == 1) {
				lockbtn.SetActive (false);

			}
			if (Utilz.ins.carNo == 2) {

				if (!Utilz.ins.isCT_2) { lockbtn.SetActive (true); } else { lockbtn.SetActive (false); }
			}
			if (Utilz.ins.carNo == 3) {

				if (!Utilz.ins.isCT_3) { lockbtn.SetActive (true); } else { lockbtn.SetActive (false); }
			}
			if (Utilz.ins.carNo == 4) {

				if (!Utilz.ins.isCT_4) { lockbtn.SetActive (true); } else { lockbtn.SetActive (false); }
			}
			if (Utilz.ins.carNo == 5) {

				if (!Utilz.ins.isCT_5) { lockbtn.SetActive (true); } else { lockbtn.SetActive (false); }
			}
		
		} else {
			lockbtn.SetActive (false);

		}
	}

	IEnumerator showmenu () 
	{ 
		yield return new WaitForSeconds (3.01f);
				MainScreen.SetActive (true); Taxi_Selection.SetActive (true);
				LoadingScreen.SetActive (false);
}


	public void Next_Taxi ()
	{
		ButnTap ();
		// Clamped at 5, so tapping again on the last car runs the i == 5 branch again and keeps
		// car 5 shown.
		if (i < 5)
		{
			i++;
		}
		if (i == 2)
		{
			StartCoroutine (showBlacky());
			// Each step shows the new car and hides only the one before it, which works because
			// the carousel moves one place at a time.
			cars[1].SetActive (true);
			cars[0].SetActive (false);
			Utilz.ins.carNo = 2;
		}
		else if (i == 3)
		{
			StartCoroutine (showBlacky());
			cars[2].SetActive (true);
			cars[1].SetActive (false);
			Utilz.ins.carNo = 3;
		}
		else if (i == 4)
		{
			StartCoroutine (showBlacky());
			cars[3].SetActive (true);
			cars[2].SetActive (false);
			Utilz.ins.carNo = 4;
		}
		else if (i==5)
		{
			StartCoroutine (showBlacky());
			cars[4].SetActive (true);
			cars[3].SetActive (false);
			Utilz.ins.carNo = 5;
		}
	}

	public void Prev_Taxi ()
	{
		ButnTap ();
		// Clamped at 1, so tapping on the first car runs the i == 1 branch again.
		if (i > 1)
		{
			i--;
		}
		if (i == 1)
		{
			Utilz.ins.carNo = 1;
			StartCoroutine (showBlacky());
			cars[0].SetActive (true);
			cars[1].SetActive (false);
		}
		else if (i == 2)
		{
			StartCoroutine (showBlacky());
			cars[2].SetActive (false);
			cars[1].SetActive (true);
			Utilz.ins.carNo = 2;
		}
		else if (i == 3)
		{
			StartCoroutine (showBlacky());
			cars[3].SetActive (false);
			cars[2].SetActive (true);
			Utilz.ins.carNo = 3;
		}
		else if (i == 4)
		{
			StartCoroutine (showBlacky());
			cars[4].SetActive (false);
			cars[3].SetActive (true);
			Utilz.ins.carNo = 4;
		}
}


	public void OnPlayGame () 
	{
		ButnTap ();
		
		MainScreen.SetActive (false);
		StartCoroutine (showBlacky());
		gamedes.SetActive(true);
	}

	/// <summary>
	/// Unlocked cars go on to mode selection. Locked ones open the purchase panel with the price
	/// text and one purchaseCar panel, one index below carNo: car 2 uses purchaseCar1, and car 5
	/// uses purchaseCar4.
	/// </summary>
	public void selectVehicle ()
	{
		ButnTap ();

		if (Utilz.ins.carNo == 1) {
			gamedes.SetActive (false);
			modeSel.SetActive (true);
		} else if (Utilz.ins.carNo == 2) {
			if (Utilz.ins.isCT_2) {
				gamedes.SetActive (false);
				modeSel.SetActive (true);
			} else {
				totalcoinsNeeded.text = string.Empty;
				totalcoinsNeeded.text = "Purchase this car or Unlock with 12000 coins.";
				PurcahseScr.SetActive (true);
				purchaseCar1.SetActive(true);
				purchaseCar2.SetActive(false);
				purchaseCar3.SetActive(false);
				purchaseCar4.SetActive(false);

			}
		}
		if (Utilz.ins.carNo == 3) {
			if (Utilz.ins.isCT_3) {
				gamedes.SetActive (false);
				modeSel.SetActive (true);
			} else {
				totalcoinsNeeded.text = string.Empty;

				totalcoinsNeeded.text = "Purchase this car or Unlock with 30000 coins.";
				PurcahseScr.SetActive (true);
				purchaseCar2.SetActive(true);
				purchaseCar1.SetActive(false);
				purchaseCar3.SetActive(false);
				purchaseCar4.SetActive(false);

			}
		}
		if (Utilz.ins.carNo == 4) {
			if (Utilz.ins.isCT_4) {
				gamedes.SetActive (false);
				modeSel.SetActive (true);
			} else {
				totalcoinsNeeded.text = string.Empty;

				totalcoinsNeeded.text = "Purchase this car or Unlock with 45000 coins.";
				PurcahseScr.SetActive (true);
				purchaseCar3.SetActive(true);
				purchaseCar1.SetActive(false);
				purchaseCar2.SetActive(false);

				purchaseCar4.SetActive(false);

			}
		}
		if (Utilz.ins.carNo == 5) {
			if (Utilz.ins.isCT_5) {
				gamedes.SetActive (false);
				modeSel.SetActive (true);
			} else {
				totalcoinsNeeded.text = string.Empty;

				totalcoinsNeeded.text = "Purchase this car or Unlock with 70000 coins.";
				PurcahseScr.SetActive (true);
				purchaseCar4.SetActive(true);
				purchaseCar1.SetActive(false);
				purchaseCar2.SetActive(false);
				purchaseCar3.SetActive(false);

			}
		}
	}

	public void Backfrm_env () {
		ButnTap ();
		butFalsee ();
		envSel.SetActive (false);
		modeSel.SetActive (true);
		StartCoroutine (showBlacky());

	}

	public void Backfrm_mode () {
		ButnTap ();
		gamedes.SetActive (true);
		modeSel.SetActive (false);
		StartCoroutine (showBlacky());

	}

	public void BackfrmGamedes () 
	{
		ButnTap ();
		gamedes.SetActive (false);
		MainScreen.SetActive (true);
		StartCoroutine (showBlacky());
	}

	/// <summary>
	/// Decides between a car and a track by which panel is open. For example, with 15000 coins and
	/// car 2 locked, it sets isCT_2 and leaves 3000 coins. Short funds show noCoinsEnough and
	/// change nothing. Nothing is written to PlayerPrefs here; in this document only QuitGame and
	/// Purchaser.ProcessPurchase save the record.
	/// </summary>
	public void unloclkCoins()
	{
		if (gamedes.activeInHierarchy) {
			if (Utilz.ins.carNo == 2) {
				if (Utilz.ins.totalCoins >= 12000) {
					Utilz.ins.isCT_2 = true;

					Utilz.ins.totalCoins -= 12000;
					butFalsee ();
					PurcahseScr.SetActive (false);
				} else {
					noCoinsEnough.SetActive (true);
				}
			} else if (Utilz.ins.carNo == 3) {
				if (Utilz.ins.totalCoins >= 30000) {
					Utilz.ins.isCT_3 = true;

					Utilz.ins.totalCoins -= 30000;
					butFalsee ();
					PurcahseScr.SetActive (false);
				} else {
					noCoinsEnough.SetActive (true);
				}
			} else if (Utilz.ins.carNo == 4) {
				if (Utilz.ins.totalCoins >= 45000) {
					Utilz.ins.isCT_4 = true;

					Utilz.ins.totalCoins -= 45000;
					butFalsee ();
					PurcahseScr.SetActive (false);
				} else {
					noCoinsEnough.SetActive (true);
				}
			} else if (Utilz.ins.carNo == 5) {
				if (Utilz.ins.totalCoins >= 70000) {
					Utilz.ins.isCT_5 = true;

					Utilz.ins.totalCoins -= 70000;
					butFalsee ();

					PurcahseScr.SetActive (false);
				} else {
					noCoinsEnough.SetActive (true);
				}
			}
		} else if (envSel.activeInHierarchy) {
			if (Utilz.ins.enviro == 2) {
				if (Utilz.ins.totalCoins >= 9000) {
					Utilz.ins.totalCoins -= 9000;
					Utilz.ins.is_envT_2 = true;print ("                                   1");
					butFalsee ();

					PurcahseScr.SetActive (false);
				} else {
					noCoinsEnough.SetActive (true);
				}
			} else if (Utilz.ins.enviro == 3) {
				if (Utilz.ins.totalCoins >= 20000) {
					Utilz.ins.is_envT_3 = true;
					Utilz.ins.totalCoins -= 20000;
					butFalsee ();

					PurcahseScr.SetActive (false);print ("                                  2");
				} else {
					noCoinsEnough.SetActive (true);
				}
			} else if (Utilz.ins.enviro == 4) {
				if (Utilz.ins.totalCoins >= 29000) {
					Utilz.ins.is_envT_4 = true;
					Utilz.ins.totalCoins -= 29000;
					butFalsee ();

					PurcahseScr.SetActive (false);print ("                                   3");
				} else {
					noCoinsEnough.SetActive (true);
				}
			} else if (Utilz.ins.enviro == 5) {
				if (Utilz.ins.totalCoins >= 45000) {
					Utilz.ins.is_envT_5 = true;
					Utilz.ins.totalCoins -= 45000;print ("                                  4");
					butFalsee ();

					PurcahseScr.SetActive (false);
				} else {
					noCoinsEnough.SetActive (true);
				}
			}
		}
	}

	public void BackfrmCoinss () {
		ButnTap ();
		noCoinsEnough.SetActive (false);
		StartCoroutine (showBlacky());
	}

	public void BackfrmPurchase () {
		ButnTap ();
		butFalsee ();
		PurcahseScr.SetActive (false);
		StartCoroutine (showBlacky());
	}

	public void BackfrmnotCoins () {
		ButnTap ();
		butFalsee ();
		PurcahseScr.SetActive (false);
		noCoinsEnough.SetActive (false);
		StartCoroutine (showBlacky ());
	}

	/// <summary>
	/// Hides all eight product panels, so the next purchase screen shows just the one its handler
	/// turns on.
	/// </summary>
	public void butFalsee () {
		purchaseCar2.SetActive (false);
		purchaseCar1.SetActive (false);
		purchaseCar3.SetActive (false);
		purchaseCar4.SetActive (false);
		purchaseENV1.SetActive (false);
		purchaseENV4.SetActive (false);
		purchaseENV3.SetActive (false);
		purchaseENV2.SetActive (false);
	}
	public void BackfrmPurchaseError () {
		ButnTap ();
		PurcahseScr.SetActive (false);
		purchaseError.SetActive (false);
		purchaseCar2.SetActive (false);
		purchaseCar1.SetActive (false);
		purchaseCar3.SetActive (false);
		purchaseCar4.SetActive (false);
		purchaseENV1.SetActive (false);
		purchaseENV4.SetActive (false);
		purchaseENV3.SetActive (false);
		purchaseENV2.SetActive (false);
		StartCoroutine (showBlacky());
	}

	public void GotoShop () 
	{
		ButnTap ();
		StartCoroutine (showBlacky());
		MainScreen.SetActive (false);
	}


	/// <summary>
	/// Called right after a load_ coroutine has set async; StartCoroutine runs that coroutine up to
	/// its first yield, so async is assigned before this one runs.
	/// </summary>
	IEnumerator showAdmobandLoadScene() { 
		StartCoroutine (showBlacky());
		LoadingScreen.SetActive (true);
		AdsManager.Instance.ShowInterstitial();
		AdsManager.Instance.LoadInterstitial();
		yield return new WaitForSeconds (2.8f);
		// The scene switches in only after this timer ends, whatever the state of the ad.
		async.allowSceneActivation = true;
	}

	public void back_Frm_LevelSelection () 
	{
		ButnTap ();
		StartCoroutine (showBlacky());
		MainScreen.SetActive (true); Taxi_Selection.SetActive (true);		
	}

	public void Rate_US () 
	{
		ButnTap ();  
		Application.OpenURL ("market://details?id=com.car.racing.game");
	}

	//First mode
	public void GameMode_1_1 () 
	{
		StartCoroutine (showBlacky());ButnTap ();
		Utilz.ins.GameMode = 1;
		modeSel.SetActive(false);
		envSel.SetActive (true);
	}

	//Second mode
	public void GameMode_multi () 
	{
		ButnTap ();StartCoroutine (showBlacky());
		Utilz.ins.GameMode = 2;
		modeSel.SetActive(false);
		envSel.SetActive (true);
	}

	//Third mode
	public void GameMode_time () 
	{
		ButnTap ();StartCoroutine (showBlacky());
		Utilz.ins.GameMode = 3;
		modeSel.SetActive(false);
		envSel.SetActive (true);
	}

	/// <summary>
	/// The chosen track reaches the next scene through Utilz.ins.enviro, which is set before the
	/// lock check. This handler loads "ftp_game" and needs is_envT_5.
	/// </summary>
	public void Env_highway () 
	{
		ButnTap ();Utilz.ins.enviro = 5;
		if (Utilz.ins.is_envT_5) {

			StartCoroutine (load_Lake_Scene ());
			StartCoroutine(showAdmobandLoadScene());
			envSel.SetActive (false);
		} else {
			totalcoinsNeeded.text = string.Empty;

			totalcoinsNeeded.text = "Purchase this track or Unlock with 45000 coins.";
			PurcahseScr.SetActive (true);
			purchaseENV4.SetActive (true);
		}
	}
	/// <summary>
	/// Track 1 has no unlock check and loads "highway".
	/// </summary>
	public void Env_Lake ()
	{
		ButnTap ();Utilz.ins.enviro = 1;
		StartCoroutine (load_hi_jun_Scene ());
		StartCoroutine(showAdmobandLoadScene());
		envSel.SetActive (false);

	}

	/// <summary>
	/// Tracks 2 and 3 both load "citymoun" and differ only by enviro.
	/// </summary>
	public void Env_city ()
	{
		ButnTap ();Utilz.ins.enviro = 2;
		if (Utilz.ins.is_envT_2) {
			StartCoroutine (load_city_mou_Scene ());
			StartCoroutine(showAdmobandLoadScene());
			envSel.SetActive (false);
		} else {
			totalcoinsNeeded.text = string.Empty;

			totalcoinsNeeded.text = "Purchase this track or Unlock with 9000 coins.";
			PurcahseScr.SetActive (true);
			purchaseENV1.SetActive(true);
		}
	}

	public void Env_mountains ()
	{
		ButnTap ();Utilz.ins.enviro = 3;
		if (Utilz.ins.is_envT_3) {
			StartCoroutine (load_city_mou_Scene ());
			StartCoroutine(showAdmobandLoadScene());
			envSel.SetActive (false);
		} else {
			totalcoinsNeeded.text = string.Empty;

			totalcoinsNeeded.text = "Purchase this track or Unlock with 20000 coins.";
			PurcahseScr.SetActive (true);
			purchaseENV2.SetActive(true);
		}
	}

	/// <summary>
	/// Track 4 loads "highway", the same scene as track 1.
	/// </summary>
	public void Env_jungle ()
	{
		ButnTap ();Utilz.ins.enviro = 4;
		if (Utilz.ins.is_envT_4) {
			StartCoroutine (load_hi_jun_Scene ());
			StartCoroutine(showAdmobandLoadScene());
			envSel.SetActive (false);
		}
		else {
			totalcoinsNeeded.text = string.Empty;

			totalcoinsNeeded.text = "Purchase this track or Unlock with 29000 coins.";
			PurcahseScr.SetActive (true);
			purchaseENV3.SetActive(true);
		}
	}

	/// <summary>
	/// Saves the record to PlayerPrefs before the application quits.
	/// </summary>
	public void QuitGame () 
	{
		ButnTap ();
		Utilz.SerializeObject(Utilz.ins); Application.Quit ();

	}

	/// <summary>
	/// Clears escaped so the escape key can open the quit panel again.
	/// </summary>
	public void QuitGameNo () 
	{
		ButnTap (); StartCoroutine (showBlacky());
		MainScreen.SetActive (true); Taxi_Selection.SetActive (true);
		QuitGameScr.SetActive (false); escaped = false;
	}
}
