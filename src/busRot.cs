/*
 * A component whose LateUpdate body is empty, so it does nothing each frame.
 */
using UnityEngine;

public class busRot : MonoBehaviour
{
	float speed=50;
	void LateUpdate ()
	{
	}
}
