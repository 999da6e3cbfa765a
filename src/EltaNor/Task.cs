// The EltaNor social-login layer's request record (missing from src), written from
// OAuth_Facebook and OAuth_SinaWeibo. A struct: OAuth_SinaWeibo fills a Task it never news.
using System.Collections.Generic;

namespace EltaNor
{
	public struct Task
	{
		public string commandType;
		public List<HttpParameter> parameters;
		public RequestMethod requestMethod;
	}
}
