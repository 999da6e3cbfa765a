// Stand-in for Unity's UnityEngine.AnimationCurve. src only declares fields of this type.
namespace UnityEngine
{
	[System.Serializable]
	public class AnimationCurve
	{
	}
}
