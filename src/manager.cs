/*
 * Drives a level's petrol bar. After a 2.1 second loading delay it starts the music and drains
 * petrolBar in 0.02 steps at a random interval. It shows a hand pointer once, and when the value
 * reaches 0.3 it fails the level by loading scene 3 with isCurrLevelCleared false. Button handlers
 * play a tap sound, pause or resume through Time.timeScale, load scene 0 or 2, push the first taxi
 * forward and open store pages.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class manager : MonoBehaviour {

    public GameObject[] new_simples_Tyres;
    public GameObject[] old_simples_Tyres;
    public GameObject[] new_Porshe_Tyres;
    public GameObject[] old_Porshe_Tyres;
    public Texture[] simpleTextures;
    public Texture[] modified_Textures;
    public Texture[] porshes_Textures;

    public Text totalDiamnds;
    public Slider petrolBar;
	public GameObject PauseScr;
	public GameObject LoadingScr;
	public Transform[] taxi_Points;
	public GameObject[] Taxi;
	public GameObject[] TaxiParts;
	public GameObject[] porsheParts;
	public Texture TaxiMat;
	 public GameObject[]Levels;
	public GameObject handPointer;
	public AudioSource[] music;
	float decreasingFactor ;
	bool startTimer;
	bool hndGiven;
	float timer;

	// Use this for initialization
	void Start () {

		if (Time.timeScale != 1) {
			Time.timeScale = 1;
		}

		// music is replaced with this object's AudioSources in component order: [0] is the tap
		// sound played by ButnTap and [1] is the level music.
		music = GetComponents<AudioSource>();

		StartCoroutine (hideLoading(2.1f));


		LoadingScr.SetActive (true);

		PauseScr.SetActive (false);

		// Seconds between drain steps, picked once per load from 0.15 to 0.3.
		decreasingFactor= Random.Range (0.15f, 0.3f);


		if (Utilz.ins.Current_Lvl == 1) {

		} else if (Utilz.ins.Current_Lvl == 2) {

		}

	}



	// Update is called once per frame
	void Update () {



		if (startTimer) {
			timer = timer + Time.deltaTime;

			// Draining stops at 0.3. Starting from 3.0 with 0.2 s per step, it takes 135 steps,
			// about 27 s.
			if (timer > decreasingFactor && petrolBar.value > 0.3) {
				petrolBar.value = petrolBar.value - 0.02f;
				timer = 0;
			}

			// hndGiven makes the pointer appear only once per load.
			if (petrolBar.value < 2.4f && !hndGiven) {
				handPointer.SetActive (true);
				hndGiven = true;
			}

			if (petrolBar.value <= 0.3) {
                
				StartCoroutine (lvlFail (1.5f));

                // Clearing startTimer right after starting lvlFail stops the fail coroutine from
                // starting again on later frames.
                startTimer = false;


            }

		}
	}

	IEnumerator lvlComp(float t){


		yield return new WaitForSeconds (t);

		Utilz.ins.isCurrLevelCleared = true;

		Application.LoadLevel (3);
	}

	IEnumerator lvlFail(float t){


		yield return new WaitForSeconds (t);

		Utilz.ins.isCurrLevelCleared = false;

		Application.LoadLevel (3);


	}

	IEnumerator hideLoading(float t){

		yield return new WaitForSeconds (t);

		LoadingScr.SetActive (false);


		music[1].Play ();


		startTimer = true;


	}




	public void pauseMusic(){

		music [1].Stop ();

	}





	public void taxiBooster(){

		Taxi [0].GetComponent<Rigidbody> ().velocity = Taxi [0].transform.forward * 50;

	}


	public void playMusic(){

		music [1].Play ();

	}

	public void goto_army(){

		Application.OpenURL("market://details?id=com.example.army.truck.driver.free.apps");

	}

	public void goto_counter(){

		Application.OpenURL("market://details?id=com.example.sniper.assassin.killer.action.free.apps");

	}

	public void goto_Fire(){

		Application.OpenURL("market://details?id=com.example.fire.rescue.operation.apps");

	}

	public void goto_Bus(){

		Application.OpenURL("market://details?id=com.example.bus.city.sim.free.apps");

	}

	public void reload(){
		ButnTap ();
		Application.LoadLevel (0);

	}

	public void ButnTap(){

		music [0].Play ();

	}

	public void replayCurrLvl(){
		ButnTap ();
		Application.LoadLevel (2);

	}

	public void GotoMM(){
		ButnTap ();
		Application.LoadLevel (0);

	}

	public void ShowPause(){
		ButnTap ();

		PauseScr.SetActive (true);

		// A scale of exactly 0 stops scaled time completely, and ResumeGame sets it back to 1.
		Time.timeScale = 0f;

	}

	public void ResumeGame(){
		ButnTap ();
		PauseScr.SetActive (false);
		Time.timeScale = 1;

	}
}
