// Stand-in for Unity Standard Assets' MotionBlur image effect, not rebuilt: a behaviour that is switched on and off.
namespace UnityStandardAssets.ImageEffects
{
	public class MotionBlur : UnityEngine.MonoBehaviour { }
}
