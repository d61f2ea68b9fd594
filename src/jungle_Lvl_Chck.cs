/*
 * When enabled, gives every level button above Total_Lvl_Unlocked, up to button 14, the img
 * sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class jungle_Lvl_Chck : MonoBehaviour {

    public    Sprite img;

    public   GameObject[] butns;


    private void OnEnable()
    {
        for (int i = 14; i > Utilz.ins.Total_Lvl_Unlocked; i--)
        {

            butns[i - 1].GetComponent<Image>().sprite = img;

        }

    }


}
