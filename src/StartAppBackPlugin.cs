/*
 * Loads an ad on start and quits the application when Escape is released, unless
 * StartAppWrapper.onBackPressed returns true for this object's name.
 */
using UnityEngine;
using StartApp;

public class StartAppBackPlugin : MonoBehaviour
{
    void Start()
    {
        StartAppWrapper.loadAd();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (!StartAppWrapper.onBackPressed(gameObject.name))
            {
                exit();
            }

        }

    }
    private void exit()
    {
        Application.Quit();
    }

}
