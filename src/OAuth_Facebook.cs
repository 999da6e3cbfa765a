/*
 * A Facebook OAuth platform component exposed as a lazily found scene singleton, which registers
 * itself with the base platform on first access. It builds the authorize URL and, after a
 * successful auth callback, requests the user's id, gender and birthday once per Init. Replies
 * pass through the base handling and are then reshaped into a JSON object with UID, AccessToken,
 * Sex and BirthDate, raised through the static OnCallBackEvent. On quit, pause or destroy it saves
 * the oauth state and clears the cached instance, so the next access searches the scene and runs
 * Init again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using EltaNor;

public class OAuth_Facebook : OpenPlatformBase
{
    public readonly string METHOD_ME = "me";
    public readonly string GET_ACCESSTOKEN_URL = "oauth/access_token";
    public OAuth_Facebook()
    {
    }

    private static OAuth_Facebook s_instance = null;
    public static OAuth_Facebook instance
    {
        get
        {
            if (s_instance == null)
            {
                // If no such component is in the scene, this is null, Init is skipped and the
                // property returns null.
                s_instance = FindObjectOfType(typeof(OAuth_Facebook)) as OAuth_Facebook;
                if (s_instance != null)
                {
                    s_instance.Init();
                }
            }
            return s_instance;
        }
    }

    public static event Action<string, JSONObject> OnCallBackEvent;

    private void Init()
    {
        // This is reset before the isInited check, so each fresh lookup allows one more user-info
        // fetch.
        getUserInfo = false;

        if (isInited)
            return;
        InitWithPlatform(PlatformType.PLATFORM_FACEBOOK, "facebook");
        isInited = true;
    }

    private void OnApplicationQuit()
    {
        if (oauth != null)
            oauth.SavePlayerPrefers();
        s_instance = null;
    }

    private void OnApplicationPause()
    {
        if (oauth != null)
            oauth.SavePlayerPrefers();
        s_instance = null;
    }

    private void OnDestroy()
    {
        if (oauth != null)
            oauth.SavePlayerPrefers();
        s_instance = null;
    }

    bool getUserInfo;
    public void GetUserInfo()
    {
        List<HttpParameter> paras = new List<HttpParameter>();
        paras.Add(new HttpParameter("fields", "id,gender,birthday"));
        Task t = new Task();
        t.commandType = METHOD_ME;
        t.parameters = paras;
        t.requestMethod = RequestMethod.Get;
        // With an invalid token, nothing is sent. A NEED_OAUTH result is added to resultList
        // instead, under a lock because the list is shared.
        if (!oauth.VerifierAccessToken())
        {
            ResponseResult result = new ResponseResult();
            result.platformType = platformType;
            result.returnType = ReturnType.RETURNTYPE_NEED_OAUTH;
            result.commandType = t.commandType.ToString();
            result.description = "invalid accessToken";
            lock (resultList)
                resultList.Add(result);
            return;
        }

        SendCommand(t);
    }

    public override void Authorize()
    {
        // response_type=token asks for the access token directly in the redirect.
        fullAuthorizeUrl = string.Format("{0}?client_id={1}&response_type=token&redirect_uri={2}&scope=user_about_me,user_birthday", oauth.AuthorizeUrl, appKey, callbackUrl);
        base.Authorize();
    }

    public override void AuthCallback(string result)
    {
        // A cancel reports failure and skips the base callback handling and the user-info request.
        if(result == "UserCancel")
        {
            OnAuthorizingResult(false);
            return;
        }
        base.AuthCallback(result);

        if(!getUserInfo)
        {
            getUserInfo = true;
            GetUserInfo();
        }
    }

    protected override void HandleResponse(ResponseResult result)
    {
        base.HandleResponse(result);

        JSONObject resultObject = new JSONObject(result.description);
        JSONObject idObject = resultObject.GetField("id");
        // Replies without an "id" field get only the base handling and raise no event.
        if (idObject == null)
            return;
        JSONObject genderObject = resultObject.GetField("gender");
        JSONObject jo = new JSONObject(JSONObject.Type.OBJECT);
        jo.AddField("UID", idObject.str);
        jo.AddField("AccessToken", oauth.AccessToken);
        jo.AddField("Sex", genderObject != null ? genderObject.str : "");

        #region birthday
        string birthday = "00000000";
        try
        {
            string birthDayStr = resultObject.GetField("birthday").str;
            // This expects MM/DD/YYYY, so "07/15/1990" becomes "1990"+"07"+"15" = "19900715". A
            // missing field or a shorter string throws, and the catch leaves "00000000".
            birthday = birthDayStr.Substring(6) + birthDayStr.Substring(0, 2) + birthDayStr.Substring(3, 2);
        }
        catch { }
        jo.AddField("BirthDate",  birthday);
        #endregion

        if (OnCallBackEvent != null)
            OnCallBackEvent("Facebook", jo);
    }

    protected override string SetupTask(Task task)
    {
        // This adds format=json to the task's own parameter list before the base setup runs.
        task.parameters.Add(new HttpParameter("format", "json"));
        return base.SetupTask(task);
    }
}
