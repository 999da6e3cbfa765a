/*
 * Bundles the state of one HTTP request and its callbacks, and renders the object's public fields
 * as JSON text.
 */
using System.Reflection;
using UnityEngine;

public class HttpRequestData
{
	public object m_data;
	public WWW m_wwwData;
	public int m_serialNumber;
	public bool m_needDoGet;
	public float m_timer;
	public string m_hash;
	public HttpRequestType m_type;
	public RequestTimeOutDelegate m_timeOutDelegate = null;
	public RequestResponDelegate m_responDelegate = null;
	public string m_s3AccessKeyId = string.Empty;
	public string m_s3SecretAccessKey = string.Empty;
	public string m_s3SessionToken = string.Empty;

	public HttpRequestData(object data, int num, bool needDoGet)
	{
		m_data = data;
		m_serialNumber = num;
		m_needDoGet = needDoGet;
	}

	static bool deepToString =false;
	public override string ToString() {
		JSONObject json = new JSONObject();
		
		// GetMembers also returns methods and properties, but GetField finds only public fields by
		// name, so only non-null public fields reach the JSON.
		MemberInfo[] memberInfo = this.GetType().GetMembers();
		foreach (var member in memberInfo) {
			FieldInfo info = this.GetType().GetField(member.Name);
			if(info!=null)
			{
				if(info.GetValue(this)!=null)
				{
                    // deepToString is fixed at false here, so each value is written through its
                    // own ToString instead of Common.toMiniJson.
                    if (deepToString)
                    {
                        json.AddField(member.Name, Common.toMiniJson(info.GetValue(this)));
                    }
                    else
                    {
                        if (info.GetValue(this) != null)
                        {
							json.AddField(member.Name, info.GetValue(this).ToString());
                        }
                    }
				}
			}
		}
		return json.print ();
	}
}
