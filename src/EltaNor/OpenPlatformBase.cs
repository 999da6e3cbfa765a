// The base of the EltaNor social-login components (missing from src), written from
// OAuth_Facebook and OAuth_SinaWeibo. Authorize opens the platform's sign-in page; the page's
// answer comes back through AuthCallback. SendCommand runs a request off the main thread and
// queues its ResponseResult in resultList; Update hands each one on in the main thread.
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

namespace EltaNor
{
	public class OpenPlatformBase : MonoBehaviour
	{
		protected bool isInited;
		protected List<ResponseResult> resultList = new List<ResponseResult>();
		protected PlatformType platformType;
		protected string fullAuthorizeUrl = string.Empty;
		protected string appKey = string.Empty;
		protected string callbackUrl = string.Empty;
		protected string uid = string.Empty;
		protected OAuth oauth;

		protected void InitWithPlatform(PlatformType type, string name)
		{
			platformType = type;
			oauth = new OAuth(name);
			appKey = oauth.AppKey;
			callbackUrl = oauth.CallbackUrl;
		}

		public virtual void Authorize()
		{
			Application.OpenURL(fullAuthorizeUrl);
		}

		/// <summary>
		/// Takes the token from a sign-in answer such as "access_token=abc&expires_in=3600".
		/// </summary>
		public virtual void AuthCallback(string result)
		{
			foreach (string pair in result.Split('&'))
			{
				string[] kv = pair.Split('=');
				if (kv.Length == 2 && kv[0] == "access_token")
				{
					oauth.AccessToken = kv[1];
				}
				else if (kv.Length == 2 && kv[0] == "expires_in")
				{
					oauth.ExpiresIn = DateTime.Now.AddSeconds(double.Parse(kv[1]));
				}
			}
			OnAuthorizingResult(oauth.VerifierAccessToken());
		}

		protected void OnAuthorizingResult(bool isSuccess)
		{
			Debug.Log(platformType + " authorizing: " + (isSuccess ? "success" : "failed"));
		}

		protected void SendCommand(Task task)
		{
			ThreadPool.QueueUserWorkItem(delegate(object state)
			{
				ResponseResult result = new ResponseResult();
				result.platformType = platformType;
				result.commandType = task.commandType;
				try
				{
					result.description = SetupTask(task);
					result.returnType = ReturnType.RETURNTYPE_SUCCESS;
				}
				catch (Exception e)
				{
					result.description = e.Message;
					result.returnType = ReturnType.RETURNTYPE_OAUTH_FAILED;
				}
				lock (resultList)
					resultList.Add(result);
			});
		}

		/// <summary>
		/// Sends the request: commandType relative to the platform's base URL.
		/// </summary>
		protected virtual string SetupTask(Task task)
		{
			return oauth.Request(oauth.BaseUrl + task.commandType, task.requestMethod, task.parameters.ToArray());
		}

		protected virtual void HandleResponse(ResponseResult result)
		{
			Debug.Log(platformType + " " + result.commandType + ": " + result.returnType);
		}

		/// <summary>
		/// Answers are handed on in order: a success to HandleResponse, a missing token to a new
		/// Authorize, a failure to OnAuthorizingResult(false).
		/// </summary>
		protected void Update()
		{
			ResponseResult result = null;
			lock (resultList)
			{
				if (resultList.Count > 0)
				{
					result = resultList[0];
					resultList.RemoveAt(0);
				}
			}
			if (result == null)
			{
				return;
			}
			if (result.returnType == ReturnType.RETURNTYPE_SUCCESS)
			{
				HandleResponse(result);
			}
			else if (result.returnType == ReturnType.RETURNTYPE_NEED_OAUTH)
			{
				Authorize();
			}
			else
			{
				OnAuthorizingResult(false);
			}
		}
	}
}
