// Stand-in for Unity's UI package (UnityEngine.UI), not rebuilt: the widgets' values that the scripts use.
namespace UnityEngine.UI
{
	public class Text : Behaviour { public string text; }
	public class Slider : Behaviour { public float value; }
	public class Image : Behaviour { public Sprite sprite; }
}
