using UnityEngine;

/// <summary>
/// Update has an empty body, so this component changes nothing as it stands.
/// </summary>
public class makeRotation : MonoBehaviour {

	// Update is called once per frame
	void Update () {
	
	}
}
