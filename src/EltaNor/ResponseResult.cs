// The answer to an EltaNor request (missing from src), written from OAuth_Facebook and
// OAuth_SinaWeibo: description holds the response text or the reason it failed.
namespace EltaNor
{
	public class ResponseResult
	{
		public PlatformType platformType;
		public ReturnType returnType;
		public string commandType;
		public string description;
	}
}
