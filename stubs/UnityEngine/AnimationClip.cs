// Stand-in for Unity's UnityEngine.AnimationClip: a named clip with its length in seconds and its
// wrap mode (no curves are kept here).
namespace UnityEngine
{
	public class AnimationClip : Object
	{
		public float length { get; set; }
		public WrapMode wrapMode { get; set; }
	}
}
