/*
 * Sets up and runs a race scene. Awake spawns the chosen player car at the first spawn point,
 * keeps or removes AI cars by Utilz.ins.GameMode and switches on the environment for
 * Utilz.ins.enviro. startRace then hides the loading panel and, after a further delay, hands the
 * camera to RCC_Camera and enables the car controls. Each frame, mode 2 tracks the AI car that
 * leads on laps, and mode 3 counts down a timer and loads endScene with a win or loss decided by
 * myCarController.ins.check_Timenow. Button handlers pause, resume, cycle the steering input and
 * trigger a short motion blur.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityStandardAssets.ImageEffects;
using System.Timers;

public class gameManager : MonoBehaviour {

	
	 public static gameManager insta;
	 public Text timingFont;
	 public GameObject MainCamAudiListn;
	 public GameObject Carcontrols;
	 public GameObject MainCam;

	 public GameObject[]AI_vehicles;
	 public GameObject[]vehicles;
	 public GameObject[]Spawn_Pts;

	public GameObject pauseScr;
	public GameObject Loading;
	 /// <summary>
	 /// Assigned in Start, after insta is assigned in Awake, so another object that reads ins in
	 /// its own Awake can find it unset.
	 /// </summary>
	 public static gameManager ins;
	 public bool letcarmove;
	 /// <summary>
	 /// Steering mode cycled by ChangeController: 0 uses neither the accelerometer nor the steering
	 /// wheel, 1 uses the accelerometer and 2 uses the steering wheel.
	 /// </summary>
	 int index;
	 int chckpt;
	 /// <summary>
	 /// Seconds remaining in mode 3. Awake sets it from the integer Random.Range(90,130), so it is
	 /// 90 to 129.
	 /// </summary>
	 int time;
	 /// <summary>
	 /// Collects frame time so that time drops once per second.
	 /// </summary>
	 float timecounter;
	 float adsCounter;
    public GameObject cityyy, mountain, jungle, highway;
    int countAudio;
    bool chnged;

	public int aiCArLaps;

	GameObject ActiveAiCar;

	// Use this for initialization
	void Awake () {

		insta = this;

		// Restores normal speed, because showPause lowers Time.timeScale and gotoHome leaves the
		// scene without raising it again.
		Time.timeScale = 1;

	Carcontrols.SetActive (false);

			Loading.SetActive (true);
			// carNo counts from 1: carNo 1 spawns vehicles[0].
			GameObject playerCar = Instantiate (vehicles[Utilz.ins.carNo - 1]);
			playerCar.transform.position = Spawn_Pts [0].transform.position;
			playerCar.transform.eulerAngles = Spawn_Pts [0].transform.eulerAngles;

		if(Utilz.ins.GameMode==1) {

			// Integer Random.Range leaves out its maximum, so rand is 0 to 3. Only the AI car at
			// index rand survives: for rand 2, cars 0, 1 and 3 are destroyed.
			int rand = UnityEngine.Random.Range (0, 4);

			if (rand == 0) {
				Destroy (AI_vehicles [1]);
				Destroy (AI_vehicles [2]);
				Destroy (AI_vehicles [3]);
			} else if (rand == 1) {
				Destroy (AI_vehicles [0]);
				Destroy (AI_vehicles [2]);
				Destroy (AI_vehicles [3]);
			}
		else if (rand == 2) {
			Destroy (AI_vehicles [1]);
			Destroy (AI_vehicles [0]);
			Destroy (AI_vehicles [3]);
		} else if (rand == 3) {
			Destroy (AI_vehicles [1]);
			Destroy (AI_vehicles [2]);
			Destroy (AI_vehicles [0]);
		}
	   }
		else if (Utilz.ins.GameMode == 2) {

		}
		else if (Utilz.ins.GameMode == 3) {

			// Mode 3 removes all four AI cars and shows the countdown text.
			time=UnityEngine.Random.Range(90,130);
			Destroy (AI_vehicles [1]);
				Destroy (AI_vehicles [2]);
				Destroy (AI_vehicles [0]);
		       Destroy (AI_vehicles [3]);

			timingFont.gameObject.SetActive (true);
		}

        // for envro
        if (Utilz.ins.enviro == 2)
        {
            cityyy.SetActive(true);
        }
        if (Utilz.ins.enviro == 3)
        {
            mountain.SetActive(true);
        }
        if (Utilz.ins.enviro == 4)
        {
            // Environments 4 and 1 switch jungle and highway against each other, while 2 and 3
            // only switch their own object on.
            highway.SetActive(false);
            jungle.SetActive(true);
        }
        if (Utilz.ins.enviro == 1)
        {
            jungle.SetActive(false);
            highway.SetActive(true);
        }

    }
	
	void Start () {

		StartCoroutine (startRace());
		ins = this;

	}

	IEnumerator startRace(){

		yield return new WaitForSeconds (1.5f);
		// for laoding off
		Loading.SetActive(false);
		// Controls unlock 5.3 s after Start, which is 1.5 s of loading plus 3.8 s more. The orbit
		// camera stays active until then.
		yield return new WaitForSeconds (3.8f);

		MainCam.GetComponent<RCC_Camera> ().enabled = true;
		MainCam.GetComponent<RCC_CameraOrbit> ().enabled = false;
		Carcontrols.SetActive (true);
		letcarmove = true;

	}

	// Update is called once per frame
	void Update () {

        if ( Utilz.ins.GameMode==2 ) {
          
            // Mode 2 keeps all four AI cars. A car becomes ActiveAiCar only when it has strictly
            // more laps than each of the other three. On a tie no branch matches and the earlier
            // leader, or null, is kept: laps 3,2,2,1 pick car 0, but laps 3,3,1,1 change nothing.
            if (AI_vehicles[0].GetComponent<RCC_AICarController>().lap > AI_vehicles[1].GetComponent<RCC_AICarController>().lap && AI_vehicles[0].GetComponent<RCC_AICarController>().lap > AI_vehicles[2].GetComponent<RCC_AICarController>().lap && AI_vehicles[0].GetComponent<RCC_AICarController>().lap > AI_vehicles[3].GetComponent<RCC_AICarController>().lap)
            {
                ActiveAiCar = AI_vehicles[0];
            }
            if (AI_vehicles[1].GetComponent<RCC_AICarController>().lap > AI_vehicles[0].GetComponent<RCC_AICarController>().lap && AI_vehicles[1].GetComponent<RCC_AICarController>().lap > AI_vehicles[2].GetComponent<RCC_AICarController>().lap && AI_vehicles[1].GetComponent<RCC_AICarController>().lap > AI_vehicles[3].GetComponent<RCC_AICarController>().lap)
            {
                ActiveAiCar = AI_vehicles[1];
            }
            if (AI_vehicles[2].GetComponent<RCC_AICarController>().lap > AI_vehicles[0].GetComponent<RCC_AICarController>().lap && AI_vehicles[2].GetComponent<RCC_AICarController>().lap > AI_vehicles[1].GetComponent<RCC_AICarController>().lap && AI_vehicles[2].GetComponent<RCC_AICarController>().lap > AI_vehicles[3].GetComponent<RCC_AICarController>().lap)
            {
                ActiveAiCar = AI_vehicles[2];
            }
            if (AI_vehicles[3].GetComponent<RCC_AICarController>().lap > AI_vehicles[0].GetComponent<RCC_AICarController>().lap && AI_vehicles[3].GetComponent<RCC_AICarController>().lap > AI_vehicles[1].GetComponent<RCC_AICarController>().lap && AI_vehicles[3].GetComponent<RCC_AICarController>().lap > AI_vehicles[2].GetComponent<RCC_AICarController>().lap)
            {
                ActiveAiCar = AI_vehicles[3];
            }

            // Once any car has led, aiCArLaps follows that car's lap count every frame.
            if (ActiveAiCar != null)
            {
                aiCArLaps = ActiveAiCar.GetComponent<RCC_AICarController>().lap;
            
                print("ActiveAiCar    " + ActiveAiCar.name);
            }
        }

        if(Utilz.ins.GameMode ==3 && timingFont.gameObject.activeInHierarchy) { 

            // Once more than one second has built up, time drops by one (never below zero) and the
            // counter restarts at 0.
            timecounter += Time.deltaTime;

            if(timecounter > 1){

                if(time > 0){

                    time --;

                }

                timecounter = 0;

            }

            timingFont.text = time.ToString() ;





            // Win while seconds remain: the remaining time replaces bestScore if it is larger. For
            // example, 40 left after a best of 35 stores 40. The state is then serialized and
            // endScene loads.
            if( myCarController.ins.check_Timenow  &&   time >0){

                Utilz.ins.isCurrLevelCleared = true;

                 if (Utilz.ins.bestScore < time)
                 {

                  Utilz.ins.bestScore = time;

                 }
                 Utilz.SerializeObject(Utilz.ins);
                 Application.LoadLevel("endScene");
                

            }
            // Loss once the countdown reaches zero without check_Timenow. bestScore is left as it
            // is and nothing is serialized here.
            if(!myCarController.ins.check_Timenow   && time <= 0){
                Utilz.ins.isCurrLevelCleared = false;
                Application.LoadLevel("endScene");

            }
            }

	}
	IEnumerator goforit(){
  
       
		// The blur lasts 2 seconds of scaled time, so a pause stretches it out.
		MainCamAudiListn.GetComponent<MotionBlur> ().enabled = true;
		yield return new WaitForSeconds (2f);
		MainCamAudiListn.GetComponent<MotionBlur> ().enabled = false;

        
	}

	public void bllur(){
		
		StartCoroutine (goforit ());

	}

	public void ChangeController()
	{

		// index cycles 0, 1, 2, 0. It starts at 0, so the first call selects accelerometer
		// steering.
		if (index < 2) {
			index++;
		} else if (index == 2) {
			index = 0;
		}

		switch (index) {

		case 0:
			RCC_Settings.Instance.useAccelerometerForSteering = false;
				RCC_Settings.Instance.useSteeringWheelForSteering = false;
				break;

		case 1:
			RCC_Settings.Instance.useAccelerometerForSteering = true;
			RCC_Settings.Instance.useSteeringWheelForSteering = false;


			break;

		case 2:
			RCC_Settings.Instance.useAccelerometerForSteering = false;
			RCC_Settings.Instance.useSteeringWheelForSteering = true;
			break;
			
		}


	}

	public void showPause(){

		// Disabling the AudioListener keeps the scene's audio from being heard while paused.
		MainCamAudiListn.GetComponent<AudioListener> ().enabled = false;
		// This tiny positive scale nearly freezes scaled time, including the countdown and
		// WaitForSeconds. resumeGame sets it back to 1.
		Time.timeScale = 0.000001f;
		pauseScr.SetActive (true);
		

	}


	public void ResetCar(){

	}

	public void replayLevl(){


		Loading.SetActive (true);

	}


	/// <summary>
	/// Reverses each step of showPause.
	/// </summary>
	public void resumeGame(){
		
		MainCamAudiListn.GetComponent<AudioListener> ().enabled = true;
		Time.timeScale = 1;
		pauseScr.SetActive (false);

	}

	public void ChangeCamera(){

		if (!chnged) {
			

			chnged = !chnged;
		} else {
			

			chnged = !chnged;

		}

	}


	public void gotoHome(){

		Loading.SetActive (true);
		Application.LoadLevel (0);

	}




}
