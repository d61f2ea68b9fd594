/*
 * Sets check_Timenow on entering a collider tagged Finish; Awake stores the latest instance in
 * ins.
 */
using UnityEngine;

public class myCarController : MonoBehaviour {

	public static myCarController ins;
	public bool check_Timenow;

	void Awake () {
		ins = this;
	}

	void OnTriggerEnter (Collider other) {
		if (other.gameObject.tag == "Finish") {
			check_Timenow = true;
		}
	}
}
