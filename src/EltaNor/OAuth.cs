// One platform's OAuth session for the EltaNor social-login layer (missing from src), written from
// OAuth_Facebook and OAuth_SinaWeibo. The platform's app key, secret and URLs come from the
// TextAsset Resources/EltaNor/<platform> (JSON), which the repo does not hold, so they stay empty.
// The token is kept in PlayerPrefs under the platform's name.
using System;
using System.Collections.Generic;
using System.Net.Http;
using UnityEngine;

namespace EltaNor
{
	public class OAuth
	{
		private string m_name;
		private DateTime m_expiresIn;

		public string AppKey { get; private set; }
		public string AppSecret { get; private set; }
		public string CallbackUrl { get; private set; }
		public string AuthorizeUrl { get; private set; }
		public string BaseUrl { get; private set; }
		public string AccessToken { get; set; }
		public DateTime ExpiresIn { set { m_expiresIn = value; } }

		public OAuth(string name)
		{
			m_name = name;
			TextAsset config = Resources.Load("EltaNor/" + name) as TextAsset;
			JSONObject json = config != null ? new JSONObject(config.text) : new JSONObject(JSONObject.Type.OBJECT);
			AppKey = Field(json, "AppKey");
			AppSecret = Field(json, "AppSecret");
			CallbackUrl = Field(json, "CallbackUrl");
			AuthorizeUrl = Field(json, "AuthorizeUrl");
			BaseUrl = Field(json, "BaseUrl");
			AccessToken = PlayerPrefs.GetString(m_name + "_AccessToken");
			m_expiresIn = new DateTime(long.Parse("0" + PlayerPrefs.GetString(m_name + "_ExpiresIn")));
		}

		private static string Field(JSONObject json, string key)
		{
			return json.GetField(key) != null ? json.GetField(key).str : string.Empty;
		}

		public void SavePlayerPrefers()
		{
			PlayerPrefs.SetString(m_name + "_AccessToken", AccessToken);
			PlayerPrefs.SetString(m_name + "_ExpiresIn", m_expiresIn.Ticks.ToString());
			PlayerPrefs.Save();
		}

		/// <summary>
		/// True while a token is held and has not expired.
		/// </summary>
		public bool VerifierAccessToken()
		{
			return !string.IsNullOrEmpty(AccessToken) && m_expiresIn > DateTime.Now;
		}

		/// <summary>
		/// Sends the request and returns the response text; blocks, so it runs off the main thread.
		/// </summary>
		public string Request(string url, RequestMethod method, HttpParameter[] parameters)
		{
			List<KeyValuePair<string, string>> pairs = new List<KeyValuePair<string, string>>();
			foreach (HttpParameter parameter in parameters)
			{
				pairs.Add(new KeyValuePair<string, string>(parameter.Name, parameter.Value));
			}
			using (HttpClient client = new HttpClient())
			using (FormUrlEncodedContent content = new FormUrlEncodedContent(pairs))
			{
				HttpResponseMessage response;
				if (method == RequestMethod.Post)
				{
					response = client.PostAsync(url, content).Result;
				}
				else
				{
					response = client.GetAsync(url + "?" + content.ReadAsStringAsync().Result).Result;
				}
				return response.Content.ReadAsStringAsync().Result;
			}
		}
	}
}
