// Stand-in for Unity's UnityEngine.Font (a font asset and the OS font names it stands for).
namespace UnityEngine
{
	public class Font : Object
	{
		public string[] fontNames { get; set; } = new string[0];
	}
}
