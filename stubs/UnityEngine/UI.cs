// Stand-in for Unity's UnityEngine.UI namespace (uGUI). SettingPage imports it but uses none of
// its types, so only the namespace is given here, with its plainest type.
namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text { get; set; }
	}
}
