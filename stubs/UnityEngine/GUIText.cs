// Stand-in for Unity's legacy UnityEngine.GUIText (screen text; keeps its text).
namespace UnityEngine
{
	public class GUIText : Behaviour
	{
		public string text { get; set; }
	}
}
