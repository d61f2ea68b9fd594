/*
 * Shows a race's end result after a short loading delay, choosing the cleared or failed panel and
 * a per-mode detail screen from the shared Utilz.ins state. Start also shows an interstitial ad
 * through AdsManager and then loads the next one. Button handlers either return to scene 0 or
 * reload the race scene that matches Utilz.ins.enviro.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class endscreen : MonoBehaviour {


	public GameObject loading;
    public GameObject cmp;
    public GameObject fail;
	public Text totalcoins;
	public Text score;
    public GameObject scoretext;


    public GameObject[] detailScrs;

	// Use this for initialization
	void Start () {

        // showResult waits 1.2 s, so the loading panel set below stays visible until the result is shown.
        StartCoroutine(showResult());

        loading.SetActive(true);
        AdsManager.Instance.ShowInterstitial();
        AdsManager.Instance.LoadInterstitial();
    }

    IEnumerator showResult()
    {

        yield return new WaitForSeconds(1.2f);


        loading.SetActive(false);

        // for level cleard or failed
        if (Utilz.ins.isCurrLevelCleared)
        {
            // Each cleared result adds 3000 to the shared coin total before it is shown and passed
            // to Utilz.SerializeObject.
            Utilz.ins.totalCoins += 3000;

            cmp.SetActive(true);

            totalcoins.text = Utilz.ins.totalCoins.ToString();

            Utilz.SerializeObject(Utilz.ins);




            // detial text shows
            if (Utilz.ins.GameMode == 1)
            {

                // detailScrs is indexed as cleared mode 1, cleared mode 2, failed mode 1, failed
                // mode 2; mode 3 uses the score text instead.
                detailScrs[0].SetActive(true);

            }
            if (Utilz.ins.GameMode == 2)
            {

                detailScrs[1].SetActive(true);

            }
            if (Utilz.ins.GameMode == 3)
            {

                scoretext.SetActive(true);
              
                // bestScore holds the seconds left in a timed race, shown times 100: a best of 95
                // seconds displays 9500.
                score.text = (Utilz.ins.bestScore * 100).ToString();

            }
        }
        else
        {
            if (Utilz.ins.GameMode == 1)
            {

                detailScrs[2].SetActive(true);

            }
            if (Utilz.ins.GameMode == 2)
            {

                detailScrs[3].SetActive(true);

            }

            fail.SetActive(true);
        }

    }

    public void gotoHome(){

		loading.SetActive (true);
		Application.LoadLevel (0);

	}

	public void replayCurrLvlv(){



		// The replay scene comes from enviro: 5 loads scene 1, 2 or 3 loads scene 3, and 1 or 4
		// loads scene 2.
		loading.SetActive (true);

		//replay the current Level

        if (Utilz.ins.enviro == 5)
        {
            Application.LoadLevel(1);

        }
        else if (Utilz.ins.enviro == 2 || Utilz.ins.enviro == 3)
        {

            Application.LoadLevel(3);
        }
        else if (Utilz.ins.enviro == 4 || Utilz.ins.enviro == 1)
        {

            Application.LoadLevel(2);

        }

	}

}
