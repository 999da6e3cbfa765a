/*
 * Runs the Sina Weibo OAuth2 login as a Unity component built on OpenPlatformBase. Authorize
 * builds the mobile authorize URL, and AuthCallback takes the redirect result, pulls out the code
 * and posts it to the token endpoint. HandleResponse sends the token reply to
 * GetAccessTokenCallback, which stores the token, expiry and uid and then asks for user info. The
 * user-info reply is reshaped into a JSON object and raised through OnCallBackEvent. Token results
 * queued in resultList are consumed in Update, and a static instance is found lazily, then cleared
 * on quit, pause and destroy after preferences are saved.
 */
using System;
using System.Collections.Generic;
using EltaNor;
using EltaNor.Json;
using System.Reflection;
using UnityEngine;

public class OAuth_SinaWeibo : OpenPlatformBase
{
    
    private static OAuth_SinaWeibo s_instance = null;
	/// <summary>
	/// The token URL is also the command type that Update, SetupTask and HandleResponse compare
	/// against, so the request goes to this absolute URL.
	/// </summary>
	public readonly string GET_ACCESSTOKEN_URL = "https://api.weibo.com/oauth2/access_token";
	/// <summary>
	/// Relative path, which SetupTask prefixes with oauth.BaseUrl.
	/// </summary>
	public readonly string GET_USERINFO_URL = "users/show.json";

    public static event Action<string, JSONObject> OnCallBackEvent;

    public OAuth_SinaWeibo()
    {

    }

	void Update(){
		// At most one token result is handled per frame. The break after Remove is needed because
		// changing the list during foreach invalidates the enumerator.
		if (resultList.Count > 0) {
			lock (resultList) {
				foreach (ResponseResult result in resultList) {
					if (result.commandType == GET_ACCESSTOKEN_URL) {
						Debug.Log ("Removed");
						if (result.returnType == ReturnType.RETURNTYPE_SUCCESS) {
							OnAuthorizingResult (true);
						} else {
							OnAuthorizingResult (false);
						}
						resultList.Remove (result);
						break;
					}
				}
			}
		}
		base.Update ();
	}



    private void Init()
    {
        if (isInited)
        {
            return;
        }
        InitWithPlatform(PlatformType.PLATFORM_SINAWEIBO, "sinaweibo");
        isInited = true;
    }

	/// <summary>
	/// Returns null when no OAuth_SinaWeibo exists in the scene, and the isInited flag keeps Init
	/// from running more than once.
	/// </summary>
	public static OAuth_SinaWeibo instance
    {
        
		get
        {
           	if(s_instance == null) {
               	s_instance = FindObjectOfType(typeof(OAuth_SinaWeibo)) as OAuth_SinaWeibo;
			
                if(s_instance != null)
                {
                    s_instance.Init();
                }
            }
           return s_instance;
        }
		
       
    }
	
    protected void OnApplicationQuit()
    {
        if (oauth != null)
        {
			oauth.SavePlayerPrefers();
        }
		s_instance = null;
    }
	/// <summary>
	/// Clearing the cache here means the next instance access searches the scene again.
	/// </summary>
	private void OnApplicationPause() {
		if (oauth != null)
		{
			oauth.SavePlayerPrefers ();
		}
		s_instance = null;
	}

	private void OnDestroy(){
		if (oauth != null) {
			oauth.SavePlayerPrefers();
		}
		s_instance = null;

	}

	private void GetAccessToken(string code){
		Task task;
		List<HttpParameter> parameter = new List<HttpParameter> ();
		parameter.Add (new HttpParameter ("client_id", oauth.AppKey));
		parameter.Add (new HttpParameter ("client_secret", oauth.AppSecret));
		parameter.Add (new HttpParameter ("grant_type", "authorization_code"));
		parameter.Add (new HttpParameter ("code", code));
		parameter.Add (new HttpParameter ("redirect_uri", oauth.CallbackUrl));

		task.commandType = GET_ACCESSTOKEN_URL;

		task.parameters = parameter;
		task.requestMethod = RequestMethod.Post;
		SendCommand (task);
	}

    public override void Authorize()
	{
        fullAuthorizeUrl = string.Format("{0}?client_id={1}&response_type=code&redirect_uri={2}&display=mobile", oauth.AuthorizeUrl, appKey, callbackUrl);
        base.Authorize();
    }

	public void GetCodeCallback(String result){

		string[] pArray;
		string code;
		// Takes the text after the first '=', so "code=abc123" gives "abc123". Text after a second
		// '=' is dropped, and input with no '=' throws IndexOutOfRangeException.
		pArray = result.Split ('=');
		code = pArray [1];
		GetAccessToken (code);
	}

	public void GetAccessTokenCallback(ResponseResult result){
		string json = result.description;
		if(!string.IsNullOrEmpty(json) && json.IndexOf("access_token")>=0){
			var d = JsonReader.Deserialize<Dictionary<string,object>>(json);
			oauth.AccessToken = d["access_token"].ToString();
			// expires_in counts seconds from now, so 3600 sets the expiry one hour past local
			// time.
			oauth.ExpiresIn = DateTime.Now.AddSeconds(Convert.ToDouble(d["expires_in"]));
			uid = d["uid"].ToString();
			result.returnType = ReturnType.RETURNTYPE_SUCCESS;
			base.HandleResponse(result);
			// The user-info request is made only after a successful token reply.
			GetUserInfo();
		}
		else{
			result.returnType = ReturnType.RETURNTYPE_OAUTH_FAILED;
			base.HandleResponse(result);
		}
	}

    public override void AuthCallback(string result)
    {
        if (result == "UserCancel")
        {
            OnAuthorizingResult(false);
            return;
        }
		GetCodeCallback (result);
    }
    protected override string SetupTask(Task task)
    {
        string commandUrl = string.Empty;
        // The token request uses its own absolute URL with no access_token added. Every other
        // command gets the token appended and the base URL prepended.
        if (task.commandType == GET_ACCESSTOKEN_URL)
        {
			commandUrl = task.commandType;
        }
        else
        {
            task.parameters.Add(new HttpParameter("access_token", oauth.AccessToken));
            commandUrl = oauth.BaseUrl + task.commandType;
        }

		return oauth.Request(commandUrl, task.requestMethod, task.parameters.ToArray());
    }

    protected override void HandleResponse(ResponseResult result)
    {
		if (result.commandType == GET_ACCESSTOKEN_URL)
		{
			GetAccessTokenCallback(result);
			return;
		}
		base.HandleResponse (result);
		JSONObject jsOb = new JSONObject (result.description);
		JSONObject dataObj = new JSONObject (JSONObject.Type.OBJECT);
		dataObj.AddField("UID", uid);
		dataObj.AddField("AccessToken", oauth.AccessToken);
		JSONObject genderObj = jsOb.GetField("gender");
		// If gender is missing, no event is raised, although the base handler has already run.
		if (genderObj == null) {
			return;
		}
		dataObj.AddField("Sex", genderObj.str);
		// BirthDate is always sent as the fixed string "00000000".
		dataObj.AddField("BirthDate", "00000000");
		if (OnCallBackEvent != null) {
			OnCallBackEvent ("Weibo", dataObj);
		}
    }

    public void GetUserInfo()
    {
        Task task;

        List<HttpParameter> parameter = new List<HttpParameter>();
        parameter.Add(new HttpParameter("source", appKey));
        parameter.Add(new HttpParameter("access_token", oauth.AccessToken));
        parameter.Add(new HttpParameter("uid", uid));
        task.commandType = GET_USERINFO_URL;
        task.parameters = parameter;
        task.requestMethod = RequestMethod.Get;

		// When the token fails verification, a failure result is queued in resultList and no
		// request is sent.
		if (!oauth.VerifierAccessToken())
        {
            ResponseResult result = new ResponseResult();
            result.platformType = PlatformType.PLATFORM_SINAWEIBO;
            result.returnType = ReturnType.RETURNTYPE_OAUTH_FAILED;
            result.commandType = task.commandType.ToString();
            result.description = "invalid accessToken";
            resultList.Add(result);
            return;
        }

        SendCommand(task);
    }


}
