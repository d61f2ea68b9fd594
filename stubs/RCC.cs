// Stand-in for RCC (Realistic Car Controller, a vehicle-physics asset), not rebuilt: the camera and AI
// behaviours and the settings that gameManager calls.
using UnityEngine;

public class RCC_Camera : MonoBehaviour { }
public class RCC_CameraOrbit : MonoBehaviour { }
public class RCC_AICarController : MonoBehaviour { public int lap; }

public class RCC_Settings
{
	public static readonly RCC_Settings Instance = new RCC_Settings ();
	public bool useAccelerometerForSteering, useSteeringWheelForSteering;
}
