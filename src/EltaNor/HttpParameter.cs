// One name=value parameter of an EltaNor request (missing from src), written from OAuth_Facebook
// and OAuth_SinaWeibo.
namespace EltaNor
{
	public class HttpParameter
	{
		public string Name;
		public string Value;

		public HttpParameter(string name, string value)
		{
			Name = name;
			Value = value;
		}
	}
}
