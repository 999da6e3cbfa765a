// The outcome of an EltaNor request (missing from src), written from OAuth_Facebook and
// OAuth_SinaWeibo.
namespace EltaNor
{
	public enum ReturnType
	{
		RETURNTYPE_SUCCESS,
		RETURNTYPE_NEED_OAUTH,
		RETURNTYPE_OAUTH_FAILED
	}
}
