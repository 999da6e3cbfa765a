// Stand-in for Unity's UnityEngine.QualitySettings (only a kept value here).
namespace UnityEngine
{
	public static class QualitySettings
	{
		public static int vSyncCount { get; set; }
	}
}
