/*
 * Queues HTTP requests to a game server and runs them from Unity's Update in two loops.
 * doActionUpdate sends one request at a time from m_sendQue and reads the reply's status.
 * doGetUpdate polls the server with a "doGet" request every few seconds and hands deferred results
 * back to waiting requests by serial number. Before an action goes out, an access token is
 * checked, and for TA requests an S3 token too; if one is missing, a token request is queued ahead
 * and the original is queued again behind it. Payloads are MD5-hashed, RC4-encrypted with a key
 * built from that hash and the token, then Base64-encoded into a JSON envelope.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Security.Cryptography;
using System.Text;


public class HttpRequestMgr : MonoBehaviour
{
    /// <summary>
    /// Static counter that every enqueue method takes a value from and then increments. The serial
    /// tags a request so that doGet results, and getTAPathDataFromS3, can find it again in
    /// m_responQue.
    /// </summary>
    public static int m_curSerial = 1;
    /// <summary>
    /// Gates output from hrmPrint at run time.
    /// </summary>
    public static bool m_print = true;

    /// <summary>
    /// Base URL for both action and doGet requests; the path and query from buildRequest are
    /// appended to it.
    /// </summary>
    public static string Def_serverIP = "http://192.168.141.97:60082";
    public static string Def_versionKey = "version";
    public static string Def_serialKey = "serial";
    public static string Def_type1Key = "type1";
    public static string Def_type2Key = "type2";
    public static string Def_index1Key = "index1";
    public static string Def_index2Key = "index2";
    public static string Def_promokey = "promoCode";
    public static string Def_isUsedKey = "used";
    public static string Def_dataKey = "data";
    /// <summary>
    /// Envelope key for the MD5 hash, which is sent in the clear next to the encrypted data it was
    /// taken from.
    /// </summary>
    public static string Def_dataHashKey = "data_hash";
    /// <summary>
    /// Key that carries a request's serial out to the server and back in each doGet result item.
    /// </summary>
    public static string Def_serialNumberKey = "SerialNumber";
    public static string Def_settingKey = "default";
    public static string Def_cmdKey = "cmd";
    public static string Def_gameCenterIDKey = "gameCenterID";
    public static string Def_dbKey = "key";
    public static string Def_timeKey = "time";
    public static string Def_md5Key = "md5";
    public static string Def_sceneIndeKey = "SceneIdx";
    public static string Def_rankKey = "rank";
    /// <summary>
    /// Reply key whose integer value is compared with ArkmqStatusDef in both update loops.
    /// </summary>
    public static string Def_arkStatusKey = "status";
    public static string Def_nameKey = "Name";

    /// <summary>
    /// Token server base. The token URL is this value plus Def_webApi, the MD5 of
    /// Def_webApi_needMd5, Def_webApi_tail and the game center ID, joined in that order.
    /// </summary>
    public static string Def_tokenServer = "http://192.168.141.97:60080/";
    public static string Def_webApi = "WebApi/AddMemberToDALVEREXPortal/getUserAccessToken/";
    public static string Def_webApi_needMd5 = "AddMemberToDALVEREXPortalgetUserAccessToken";
    public static string Def_webApi_tail = "/json/cheetah/GameCenter/";

    /// <summary>
    /// S3 token endpoint; a Base64 JSON of the current access credentials is appended after
    /// "Valid=".
    /// </summary>
    public static string Def_webApi_s3TokenApi = "OutSideApi/AWSService/_IGSAWSServices/As3GenerateToken.php?Valid=";
	
    /// <summary>
    /// A status below 100 (OK, Data) means the server accepted the action and the result will come
    /// through doGet. 100 and above is treated as a final reply. 101 can trigger a fresh token
    /// request.
    /// </summary>
    enum ArkmqStatusDef{ OK = 1,Data=2, Error = 100, ErrorToken=101,ErrorFormat=102,ErrorDeliver=103 }
	/// <summary>
	/// Seconds allowed for an in-flight action and for each entry waiting in m_responQue. The same
	/// amount is also taken off the token lifetime as a margin.
	/// </summary>
	const float m_responTimeOut = 10.0f;
    /// <summary>
    /// Seconds between doGet polls while any request still waits for a result.
    /// </summary>
    const float m_doGetColdDownMax = 2;

    /// <summary>
    /// Token, key version and access ID are filled in by getTokenRespon and sent in every envelope
    /// built by buildRequest.
    /// </summary>
    private string m_token = string.Empty;
    private string m_codeName = "cheetah";
    private string m_keyVersion = string.Empty;
    private string m_accessID = string.Empty;
    /// <summary>
    /// Start of the current token's lifetime; m_tokenValidTimeMax holds the server's "Expire" value
    /// in seconds.
    /// </summary>
    private DateTime m_tokenValidBeginTime;
    private double m_tokenValidTimeMax;
    /// <summary>
    /// Set when a token reply fails. checkToken reads it once to fail the waiting request, then
    /// clears it.
    /// </summary>
    private bool m_getTokenFail = false;
    private bool m_getS3TokenFail = false;

    private string m_doAction = "doAction";
    private string m_doGet = "doGet";

    /// <summary>
    /// S3 credentials from getS3TokenRespon, copied onto each GetTA request when it is sent.
    /// </summary>
    private string m_s3AccessKeyId = string.Empty;
    private string m_s3SecretAccessKey = string.Empty;
    private string m_s3SessionToken = string.Empty;
    /// <summary>
    /// True just after a fresh token arrives. A 101 reply triggers a new token request only while
    /// this is false. While it is true, a 101 is logged and handled as a final reply.
    /// </summary>
    private bool m_firstUseToken = false;
    /// <summary>
    /// Serves as the only S3 token validity flag. It is set when credentials arrive and cleared
    /// when a GetTA or SendTA request uses them, so each S3 token serves one TA request.
    /// </summary>
    private bool m_firstUseS3Token = false;
    /// <summary>
    /// While false, a token request is already pending or has just failed, so no second request is
    /// issued. Success restores it, and so does the failure branch of checkToken.
    /// </summary>
    private bool m_autoAskToken = true;
    private bool m_autoAskS3Token = true;

    /// <summary>
    /// FIFO of requests not yet sent. m_responQue below holds accepted actions waiting for a doGet
    /// result; each entry ages until m_responTimeOut.
    /// </summary>
    private Queue<HttpRequestData> m_sendQue = new Queue<HttpRequestData>();
    private List<HttpRequestData> m_responQue = new List<HttpRequestData>();
    /// <summary>
    /// The single in-flight action request; at most one is sent at a time.
    /// </summary>
    private HttpRequestData m_requestProc = null;
    /// <summary>
    /// The in-flight doGet poll, or null when none is running.
    /// </summary>
    private WWW m_doGetProc = null;
    
    private float m_doGetColdDownTimer = 0;
    /// <summary>
    /// Scenes with a pending TA upload, keyed by scene index. When removals empty it, the stored
    /// SendTAResponDelegate is told true.
    /// </summary>
    private Dictionary<int, int> m_taSendSerialList = new Dictionary<int, int>();
    private SendTAResponDelegate m_sendTaResponDelegate = null;

    /// <summary>
    /// Comma-joined list of commands whose results come back through doGet polling.
    /// </summary>
    private string NeedDoGetString = "get,set,getTARank,myRank,getChListRank,getListRank,mayI,check,getPromo,checkStatus,getTALast";
    private string m_macUDID = string.Empty;

    // callback functions
    
    [System.Diagnostics.Conditional("DEF_SRMOBILE_DEBUG")]
    void hrmPrint(string val)
    {
        // The Conditional attribute drops calls to this method unless DEF_SRMOBILE_DEBUG is
        // defined. When calls remain, m_print still decides whether anything is logged.
        if (m_print)
            Debuger.Log("[hmr]" + val + "\n");
    }



    bool isNeedDoGet(string cmd)
    {
        // Tests cmd as a substring of the whole comma-joined list, not item by item, so any cmd
        // that appears inside an entry (for example "get" or "Rank") counts.
        return (NeedDoGetString.Contains(cmd)) ;
    }


    public string MacUDID
    {
        get { return m_macUDID; }
        set { m_macUDID = value; }
    }

    public string Token
    {
        get { return m_token; }
        set { m_token = value; }
    }

    public string KeyVersion
    {
        get { return m_keyVersion; }
        set { m_keyVersion = value; }
    }

    public string AccessID
    {
        get { return m_accessID; }
        set { m_accessID = value; }
    }

    public bool isTokenValid()
    {
        // Valid while the time since resetTokenTime is below Expire minus the timeout. With Expire
        // 3600, the token counts as valid for under 3590 seconds. Before any token arrives, the
        // start time is DateTime's default and the max is 0, so this is false and the first
        // request asks for a token.
        return ((DateTime.Now - m_tokenValidBeginTime).TotalSeconds < (m_tokenValidTimeMax - HttpRequestMgr.m_responTimeOut));
    }

    public bool isS3TokenValid()
    {
        // No clock is involved: the S3 token counts as valid from its arrival until the next TA
        // request uses it.
        return m_firstUseS3Token;
    }

    public void resetS3TokenTime()
    {
        m_firstUseS3Token = true;
    }

    public void resetTokenTime()
    {
        // Called when a token arrives, and also after each accepted (status below 100) action
        // reply, which moves the lifetime window forward.
        m_tokenValidBeginTime = DateTime.Now; 
    }

    /// <summary>
    /// Used as both delegates of every SendTA request. A dictionary means a doGet result, which
    /// holds the scene and its new rank. A WWW (a final-status reply or an expired entry) or null
    /// (a send timeout) cancels the whole TA batch.
    /// </summary>
    void sendTARespon(System.Object data)
    {

        if (data is System.Collections.IDictionary)
        {
            // The casts need exactly Dictionary<string, object> values; any other IDictionary type
            // throws InvalidCastException.
            Dictionary<string, object> jsonData = (Dictionary<string, object>)data;
            Dictionary<string, object> serverData = (Dictionary<string, object>)jsonData[Def_dataKey];
            int sceneIndex = Convert.ToInt32(serverData[Def_sceneIndeKey]);
            int nowRank = Convert.ToInt32(serverData[Def_rankKey]);
            GhostSys ghS = GhostSys.getInstance();
            string fileName = string.Empty;
            string fileMD5 = string.Empty;

            GhostData ghData = new GhostData();

            // Loads the scene's "MyNet" header, overwrites only Rank, and saves it back under the
            // same scene.
            ghS.loadHeaderFile(sceneIndex, "MyNet", ref ghData, ref fileName, ref fileMD5);
            ghData.Rank = nowRank;
            ghS.saveHeaderFile(sceneIndex, "MyNet", ghData, ref fileName, ref fileMD5);


            // Matches are gathered first because removing from a Dictionary while enumerating it
            // throws. Keys are unique, so at most one scene matches.
            List<int> needRemoveSceneList = new List<int>();
            foreach (KeyValuePair<int, int> pair in m_taSendSerialList)
            {
                if (pair.Key == sceneIndex)
                {
                    needRemoveSceneList.Add(pair.Key);
                }
            }
            foreach (int key in needRemoveSceneList)
            {
                removeSendTaSerial(key);
            }
        }
        else if(data is WWW)
        {
            // Any reply that is not a doGet result ends the batch, and the caller's delegate
            // receives false.
            cancelSendTASerial();
        }
        else
        {
            cancelSendTASerial();
        }
    }

    /// <summary>
    /// Used as both delegates of the S3 token request. m_autoAskS3Token is cleared first and
    /// restored only on success, so after a failure the next checkS3Token takes its failure branch.
    /// </summary>
    void getS3TokenRespon(System.Object data)
    {
        m_autoAskS3Token = false;
        if (data is WWW)
        {            
            System.Object parsed = Common.fromJson(((WWW)data).text);
            if (parsed != null)
            {
                Dictionary<string, System.Object> statusMessage = (Dictionary<string, object>)parsed;
                if (statusMessage.ContainsKey("AccessKeyId") && statusMessage.ContainsKey("SecretAccessKey") && statusMessage.ContainsKey("SessionToken") && statusMessage.ContainsKey("Expiration"))
                {
                    // Each credential sits under the key "0" of a nested dictionary. "Expiration"
                    // must be present but is not read.
                    m_s3AccessKeyId = (string)((Dictionary<string, object>)statusMessage["AccessKeyId"])["0"];
                    m_s3SecretAccessKey = (string)((Dictionary<string, object>)statusMessage["SecretAccessKey"])["0"];
                    m_s3SessionToken = (string)((Dictionary<string, object>)statusMessage["SessionToken"])["0"];
                    if (m_s3AccessKeyId == null || m_s3SecretAccessKey == null || m_s3SessionToken == null )
                    {
                        m_getS3TokenFail = true;
                    }
                    else
                    {
                        resetS3TokenTime();
                        m_getS3TokenFail = false;
                        m_autoAskS3Token = true;
                    }
                }
                else
                {
                    m_getS3TokenFail = true;                    
                }
            }
            else
            {
                m_getS3TokenFail = true;       
            }

        }
        else
        {
            m_getS3TokenFail = true;
        }
    }

    /// <summary>
    /// Used as both delegates of the token request. A timeout passes null, which ends in the
    /// failure flag. Success sets the lifetime start and both auto-ask and first-use flags.
    /// </summary>
    void getTokenRespon(System.Object data)
    {
        m_firstUseToken = false;
        m_autoAskToken = false;
        if (data is WWW)
        {
            System.Object parsed = Common.fromJson(((WWW)data).text);
            if (parsed != null )
            {
                Dictionary<string, System.Object> statusMessage = (Dictionary<string, object>)parsed;
                if (statusMessage.ContainsKey("AccessID") && statusMessage.ContainsKey("Version") && statusMessage.ContainsKey("AccessToken") && statusMessage.ContainsKey("Expire"))
                {
                    AccessID = (string)statusMessage["AccessID"];
                    Token = (string)statusMessage["AccessToken"];
                    KeyVersion = (string)statusMessage["Version"];
                    // Stored before the null checks, so a failed reply can still change the
                    // lifetime value.
                    m_tokenValidTimeMax = Convert.ToInt32(statusMessage["Expire"]);
                    if (AccessID == null || Token == null || KeyVersion == null )
                    {
                        m_getTokenFail = true;
                        return;
                    }
                    else
                    {
                        resetTokenTime();
                        m_autoAskToken = true;
                        m_firstUseToken = true;
                    }
                }
                else
                {
                    m_getTokenFail = true;
                }
            }
            else
            {
                m_getTokenFail = true;
            }

        }
        else
        {
            m_getTokenFail = true;
        }
    }

    /// <summary>
    /// Returns true only while the token is valid. Otherwise the request is held back in one of
    /// three ways. If no token request is pending, one is queued and hrd goes behind it. If the
    /// last token request failed, hrd is dropped, its timeout delegate gets null, and the flags are
    /// reset so the next request asks again. While a request is pending, hrd is just queued again.
    /// </summary>
    bool checkToken(HttpRequestData hrd)
    {
        if (!isTokenValid())
        {
            if (m_autoAskToken)
            {
                m_autoAskToken = false;
                askToken(MacUDID, new RequestTimeOutDelegate(getTokenRespon), new RequestResponDelegate(getTokenRespon));                
                m_sendQue.Enqueue(hrd);                
            }
            else if (m_getTokenFail)
            {
                m_autoAskToken = true;
                m_getTokenFail = false;
                if (hrd.m_timeOutDelegate != null)
                {
                    hrd.m_timeOutDelegate.Invoke(null);                                
                }
            }
            else
            {                
                m_sendQue.Enqueue(hrd);
            }
            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Same three-way hold as checkToken, for the S3 token. On failure it also cancels the whole TA
    /// batch, and it calls the timeout delegate only for GetTA requests.
    /// </summary>
    bool checkS3Token(HttpRequestData hrd)
    {
        if (!isS3TokenValid())
        {
            if (m_autoAskS3Token)
            {
                m_autoAskS3Token = false;
                askS3Token();
                m_sendQue.Enqueue(hrd);
            }
            else if (m_getS3TokenFail)
            {
                m_autoAskS3Token = true;
                m_getS3TokenFail = false;   
                cancelSendTASerial();
                if (hrd.m_type == HttpRequestType.GetTA && hrd.m_timeOutDelegate != null)
                {
                    hrd.m_timeOutDelegate.Invoke(null);
                }
            }
            else
            {                
                m_sendQue.Enqueue(hrd);
            }
            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Builds the query part of a request. Fixed envelope fields plus an optional "cmd" (the JSON
    /// of data) go into a SortedDictionary, so keys serialize alphabetically. The JSON is then
    /// Base64-encoded and passed through Common.EncodeToRFC3548. With null data, as for doGet,
    /// there is no "cmd" key.
    /// </summary>
    string buildRequest(SortedDictionary<string, string> data, string action)
    {        
        SortedDictionary<string, string> mainData = new SortedDictionary<string, string>();
        mainData.Add("action", action);
        mainData.Add("gamecode", m_codeName);
        mainData.Add("accessid", m_accessID);
        mainData.Add("keyver", m_keyVersion);
        mainData.Add("token", m_token);
        if (data != null)
	        mainData.Add("cmd", Common.toJson(data));
        mainData.Add("setting", Def_settingKey);                
        return "/prow/jstr/?" + Common.EncodeToRFC3548(Common.EncodeTo64(Common.toJson(mainData)));           
    }
    
    /// <summary>
    /// Runs once per frame. It first follows the in-flight request to its end or timeout. When
    /// nothing is in flight, it sends the next queued request.
    /// </summary>
    void doActionUpdate()
    {        
        bool needCheckNext = false;
        if (m_requestProc == null)
        {            
            needCheckNext = true;
        }       
        else
        {
            // Still loading: the timer adds the frame time. After m_responTimeOut seconds, the
            // timeout delegate gets null and the request is disposed and dropped. Returning here
            // keeps a new request from starting this frame.
            if (!m_requestProc.m_wwwData.isDone)
            {
                if (m_requestProc.m_wwwData.error != null)
                {
                    Debuger.LogError(m_requestProc.m_wwwData.error);
                }
                m_requestProc.m_timer += Time.deltaTime;
                if (m_requestProc.m_timer > m_responTimeOut)
                {
                    if (m_requestProc.m_timeOutDelegate != null)
                    {
                        m_requestProc.m_timeOutDelegate.Invoke(null);                        
                    }
                    m_requestProc.m_wwwData.Dispose();
                    m_requestProc = null;
                }
                return;
            }
            else
            {
                // ret starts at 100, so a reply that cannot be parsed, or is not a dictionary,
                // counts as a final reply.
                System.Object responseObj = Common.fromJson(m_requestProc.m_wwwData.text);
                bool okNow = true;
                bool forSendOther = false;
                int ret = 100;
                if (responseObj != null)
                {
                    if (responseObj is System.Collections.IDictionary)
                    {
                        Dictionary<string, System.Object> rev = (Dictionary<string, System.Object>)responseObj;
                        if (rev.ContainsKey(Def_arkStatusKey))
                        {                            
                            ret = Convert.ToInt32(rev[HttpRequestMgr.Def_arkStatusKey]);                           
                        }
                        else
                        {
                            okNow = false;
                            forSendOther = true;
                        }

                        // Accepted action: the result will come later through doGet, so the
                        // request goes the deferred way below. A reply without a status key, such
                        // as a token server reply, goes the same way.
                        if (ret < 100)
                        {
                            okNow = false;
                            forSendOther = true;
                            m_firstUseToken = false;
                        }
                        else if ( ret == (int)ArkmqStatusDef.ErrorToken && !m_firstUseToken)
                        {
                            Debuger.LogError(ArkmqStatusDef.ErrorToken);
                            okNow = false;
                            m_autoAskToken = false;
                            askToken(MacUDID, new RequestTimeOutDelegate(getTokenRespon), new RequestResponDelegate(getTokenRespon));
                            m_sendQue.Enqueue(m_requestProc);
                            m_requestProc = null;
                            return;
                        }
                        if (ret == (int)ArkmqStatusDef.ErrorToken)
                        {
                            Debuger.LogError(ArkmqStatusDef.ErrorToken);
                        }
                    }
                }


                // A final reply (any status of 100 or above, including errors) reaches the caller
                // through m_timeOutDelegate with the WWW, not through the response delegate.
                if (okNow)
                {                    
                    
                    if (m_requestProc.m_timeOutDelegate != null)
                    {
                        m_requestProc.m_timeOutDelegate.Invoke(m_requestProc.m_wwwData);
                    }                    
                }
                else if (forSendOther)
                {
                    
                    // Action and TA requests wait in m_responQue for their doGet result. Token
                    // requests get their reply right away through the response delegate.
                    switch (m_requestProc.m_type)
                    {
                        case HttpRequestType.DoAction:
                        case HttpRequestType.SendTA:
                        case HttpRequestType.GetTA:
                            m_responQue.Add(m_requestProc);
                            
                            break;
                        case HttpRequestType.AskS3Token:
                        case HttpRequestType.AskToken:                            
                            if (m_requestProc.m_responDelegate != null)
                            {
                                m_requestProc.m_responDelegate.Invoke(m_requestProc.m_wwwData);
                            }
                              break;                        
                    }                   
                    resetTokenTime();
                }
               
                needCheckNext = true;
                m_requestProc = null;
            }
        }

        // At most one request is dequeued per frame. Each case can return early: the request was
        // queued again or dropped, and m_requestProc stays null.
        if (needCheckNext && m_sendQue.Count > 0)
        {
            HttpRequestData peekHrd = m_sendQue.Dequeue();
            string quest = string.Empty;
            switch (peekHrd.m_type)
            {
                case HttpRequestType.GetTA:
                    if (!checkS3Token(peekHrd))
                            return;
                    
                    // Credentials are copied onto the request so getTAPathDataFromS3 can find them
                    // later by serial. Clearing the first-use flag means the next TA request needs
                    // a new S3 token.
                    peekHrd.m_s3AccessKeyId = m_s3AccessKeyId;
                    peekHrd.m_s3SecretAccessKey = m_s3SecretAccessKey;
                    peekHrd.m_s3SessionToken = m_s3SessionToken;
                    m_firstUseS3Token = false;
                    // m_data must be a SortedDictionary<string, string> here, as built by
                    // getTAData; otherwise the cast throws.
                    string taJson = Common.toJson((SortedDictionary<string, string>)peekHrd.m_data);
                    // The hash is kept on the request because the doGet result for this serial is
                    // decrypted with it.
                    string taHash = Common.Md5Sum(Common.getToGeHashString(peekHrd.m_data));
                    peekHrd.m_hash = taHash;
                    SortedDictionary<string, string> dataManSingTest = new SortedDictionary<string, string>();
                    dataManSingTest.Add(HttpRequestMgr.Def_dataHashKey, taHash);
                    dataManSingTest.Add(HttpRequestMgr.Def_dataKey, this.encryptData(taHash, taJson));
                    dataManSingTest.Add(HttpRequestMgr.Def_serialNumberKey, ((int)peekHrd.m_serialNumber).ToString());
                    string taSending = this.buildRequest(dataManSingTest, this.m_doAction);
                    m_requestProc = peekHrd;
                    quest = Def_serverIP + taSending;
                    break;
                case HttpRequestType.DoAction:
                    if (!checkToken(peekHrd))
                        return;
                    string actionJson = Common.toJson((SortedDictionary<string, string>)peekHrd.m_data);                    
                    string hashStirng = Common.Md5Sum(Common.getToGeHashString(peekHrd.m_data));
                    SortedDictionary<string, string> dataMan = new SortedDictionary<string, string>();
                    peekHrd.m_hash = hashStirng;
                    dataMan.Add(HttpRequestMgr.Def_dataHashKey, hashStirng);                    
                    dataMan.Add(HttpRequestMgr.Def_dataKey, encryptData(hashStirng, actionJson));
                    dataMan.Add(HttpRequestMgr.Def_serialNumberKey, peekHrd.m_serialNumber.ToString());
                    dataMan.Add(Common.GetRandomStr(4), Common.GetRandomStr(8));   // 加一個假的值
                    
                    
                    string sending = buildRequest(dataMan, m_doAction);
                    m_requestProc = peekHrd;
                    quest = Def_serverIP + sending;
                    break;
                case HttpRequestType.AskToken:
                    // The token request is a plain URL with the game center ID at the end and
                    // needs no access token, so no check runs first.
                    string gameCenterID = (string)peekHrd.m_data;                    
                    quest = HttpRequestMgr.Def_tokenServer + HttpRequestMgr.Def_webApi + Common.Md5Sum(HttpRequestMgr.Def_webApi_needMd5) + HttpRequestMgr.Def_webApi_tail + gameCenterID;
                    m_requestProc = peekHrd;
                    break;
                case HttpRequestType.AskS3Token:
                            // The S3 token request needs a valid access token; the current
                            // credentials travel Base64-encoded in the query.
                            if (!checkToken(peekHrd))
                                return;

                            SortedDictionary<string, string> dataS3 = new SortedDictionary<string, string>();
                            dataS3.Add("AccessID", m_accessID);
                            dataS3.Add("AccessToken", m_token);
                            dataS3.Add("Version", m_keyVersion);
                            dataS3.Add("GameAlias", m_codeName);
                            string tmp = Common.EncodeToRFC3548(Common.EncodeTo64(Common.toJson(dataS3)));
                            quest = Def_tokenServer + Def_webApi_s3TokenApi + tmp;
                            m_requestProc = peekHrd;
                    break;
                    
                case HttpRequestType.SendTA:
                    if (!checkS3Token(peekHrd))
                            return;

                            m_firstUseS3Token = false;

                            // m_data holds the scene index. The ghost system is initialized for
                            // that scene and its "MyNet" header is loaded before the upload.
                            int id = (int)peekHrd.m_data;
                            SortedDictionary<string, string> dataTa = new SortedDictionary<string, string>();                            
                            GhostSys ghS = GhostSys.getInstance();                            
                            ghS.initial(id);                            

                            string ghNetFN = string.Empty, ghNetFM5 = string.Empty;
                            GhostData ghData = new GhostData();
                            
                            ghS.loadHeaderFile( id, "MyNet", ref ghData, ref ghNetFN, ref ghNetFM5);
                            
                            // Upload name: the UDID with ":" changed to "_", then "_" and the
                            // scene index, so "aa:bb" and scene 3 give "aa_bb_3".
                            // getTAPathDataFromS3 builds the same name.
                            string ghNetServerFN = m_macUDID.Replace(":", "_") + "_" + id;                                                      
                            string md5 = SendDataToS3Server(ghNetFM5, ghNetServerFN, m_s3AccessKeyId, m_s3SecretAccessKey, m_s3SessionToken);
                            // A null or empty upload result cancels the whole TA batch. The
                            // request is dropped, and the slot stays free for the next frame.
                            if (md5 == null || md5.Length == 0)
                            {
                                cancelSendTASerial();
                                return;                                
                            }
                            // Quotes are removed from the returned MD5; getTAPathDataFromS3 puts
                            // them back around the md5 it is given.
                            md5 = md5.Replace("\"", string.Empty);

                            dataTa.Add(Def_md5Key, md5); 
                            dataTa.Add(Def_gameCenterIDKey, m_macUDID);
                            dataTa.Add(Def_cmdKey, "sendTA");
                            dataTa.Add(Def_timeKey, ghData.getTotalTime().ToString());
                            dataTa.Add(Def_dataKey, ghData.getServerStr());
                                                       
                            string s1 = Common.toJson(dataTa);
                            string hash = Common.Md5Sum(Common.getToGeHashString(dataTa));
                            SortedDictionary<string, string> dataMan2 = new SortedDictionary<string, string>();
                            peekHrd.m_hash = hash;
                            dataMan2.Add(Def_dataHashKey, hash);                            
                            dataMan2.Add(Def_dataKey, encryptData(hash, s1));
                            dataMan2.Add(Def_serialNumberKey, peekHrd.m_serialNumber.ToString());                            
                            string sending2 = buildRequest(dataMan2, m_doAction);
                            quest = Def_serverIP + sending2;
                            m_requestProc = peekHrd;
                    break;
            }
            // Each case that reaches this point has set m_requestProc. The GET starts here and is
            // followed on later frames until done or timed out.
            m_requestProc.m_wwwData = new WWW(quest);
        }
    }



    /// <summary>
    /// Two RC4 stages. RC4 keyed by the ASCII hash encrypts the token, and the result keys a second
    /// RC4 that encrypts the data. The output is Base64-encoded and passed through
    /// Common.EncodeToRFC3548.
    /// </summary>
    string encryptData(string hashString, string dataString)
    {
        RC4 rc4 = new RC4(Encoding.ASCII.GetBytes(hashString));
        byte[] key1 = rc4.Encrypt(m_token);
        rc4 = new RC4(key1);
        byte[] bodyAnswer = rc4.Encrypt(dataString);
        string postbodyEncoded = Common.EncodeToRFC3548(Common.EncodeTo64(bodyAnswer));
        return postbodyEncoded;
    }

    /// <summary>
    /// Builds the same two-stage key as encryptData and runs it on the Base64-decoded text, then
    /// reads the bytes as ASCII.
    /// </summary>
    string decryptData(string hashString, string dataString)
    {                
        RC4 rc4 = new RC4(Encoding.ASCII.GetBytes(hashString));
        byte[] key1 = rc4.Encrypt(m_token);
        rc4 = new RC4(key1);
        return Encoding.ASCII.GetString(rc4.Decrypt(Common.DecodeFrom64(dataString)));
    }

    /// <summary>
    /// Runs once per frame after doActionUpdate. It ages waiting requests, handles a finished poll,
    /// and starts a new poll every m_doGetColdDownMax seconds while any request still needs a
    /// result.
    /// </summary>
    void doGetUpdate()
    {
        bool needDoGetProcStart = false;

        List<HttpRequestData> removeRespon = new List<HttpRequestData>();
        // Expired entries are only collected here, because the list cannot change while it is
        // being enumerated. Any unexpired entry that still needs doGet turns polling on.
        foreach (HttpRequestData hrd in m_responQue)
        {
            hrd.m_timer += Time.deltaTime;
            if (hrd.m_timer >= HttpRequestMgr.m_responTimeOut)
            {
                removeRespon.Add(hrd);
            }
            else if (hrd.m_needDoGet)
            {
                needDoGetProcStart = true;
            }
        }

        foreach (HttpRequestData removeItem in removeRespon)
        {
            // Only entries still waiting for a result get their timeout callback, with the WWW of
            // their accepted reply. Entries already answered stay in the list until they expire
            // and then leave silently.
            if (removeItem.m_needDoGet)
            {
                if (removeItem.m_timeOutDelegate != null)
                {
                    removeItem.m_timeOutDelegate.Invoke(removeItem.m_wwwData);                    
                }
            }
            m_responQue.Remove(removeItem);            
        }

        // While a poll is loading, nothing else happens this frame, including starting a new poll.
        if (m_doGetProc != null)
        {
            if (m_doGetProc.isDone)
            {
                System.Object parsed = Common.fromJson(m_doGetProc.text);
                if (parsed!=null)
                {
                    Dictionary<string, System.Object> dataSet = (Dictionary<string, System.Object>)parsed;
                    // An expired-token poll reply asks for a new token, unless a token request is
                    // pending or has failed.
                    if(dataSet.ContainsKey(Def_arkStatusKey) && Convert.ToInt32(dataSet[Def_arkStatusKey]) == (int)ArkmqStatusDef.ErrorToken)
                    {                        
                        if(m_autoAskToken && !m_getTokenFail)
                        {
                            m_autoAskToken = false;
                            askToken(MacUDID, new RequestTimeOutDelegate(getTokenRespon), new RequestResponDelegate(getTokenRespon));
                        }
                    }
                    else if (dataSet.ContainsKey(Def_dataKey))
                    {
                        // The data list holds one item per finished request. Each item goes to the
                        // first waiting entry with the same serial.
                        List<System.Object> serialList = (List<System.Object>)dataSet[Def_dataKey];
                        if (serialList == null)
                        {
                            m_doGetProc = null;
                            return;
                        }
                        foreach (System.Object serialObj in serialList)
                        {
                            Dictionary<string, System.Object> serialItem = (Dictionary<string, System.Object>)serialObj;
                            if (serialItem == null)
                            {
                                m_doGetProc = null;
                                return;
                            }
                            int serial = int.Parse((string)serialItem[Def_serialNumberKey]);
                            foreach (HttpRequestData hrd in m_responQue)
                            {
                                if (hrd.m_serialNumber == serial)
                                {
                                    // Marks the entry as answered, so it no longer turns polling
                                    // on and is dropped without a callback when it expires.
                                    hrd.m_needDoGet = false;
                                    if (hrd.m_responDelegate != null)
                                    {
                                        string cmd = (string)serialItem[Def_cmdKey];
                                        System.Object serialResult = serialItem;
                                        // "get" and "mayI"/"check" decrypt with one RC4 keyed only
                                        // by the request hash; "get" also maps "none" to null.
                                        // "checkStatus" uses the two-stage decryptData. Any other
                                        // command, such as sendTA, passes the whole item
                                        // dictionary on.
                                        switch (cmd)
                                        {
                                            case "get":
                                                
                                                if (parsed == null)
                                                {
                                                    Debuger.LogWarning("data not have data");
                                                    serialResult = null;
                                                    break;
                                                }
                                                Dictionary<string, System.Object> getDataColl =  serialItem;
                                                                                                
                                                System.Object getData =  getDataColl[Def_dataKey];
                                                
                                                if (getData == null)
                                                {
                                                    serialResult = null;
                                                    break;
                                                }

                                                RC4 dataRc4 = new RC4(Encoding.ASCII.GetBytes(hrd.m_hash));
                                                // RC4 is symmetric, so Encrypt here reverses the
                                                // server's encryption.
                                                string undoData =  Encoding.ASCII.GetString(dataRc4.Encrypt(Common.DecodeFrom64((string)getData)));                                                
                                                if (undoData != "none")
                                                {
                                                    serialResult = undoData;
                                                }
                                                else
                                                {
                                                    serialResult = null;
                                                }

                                                break;
                                            case "mayI":
                                            case "check":
                                                if (parsed == null)
                                                {
                                                    Debuger.LogWarning("data not have data");
                                                    serialResult = null;
                                                }
                                                Dictionary<string, System.Object> getDataColl1 =  serialItem;
                                                System.Object getData1 = getDataColl1[Def_dataKey];
                                                
                                                if (getData1 == null)
                                                {
                                                    serialResult = null;
                                                    break;
                                                }
                                                RC4 dataRc41 = new RC4(Encoding.ASCII.GetBytes(hrd.m_hash));
                                                serialResult = Encoding.ASCII.GetString(dataRc41.Encrypt(Common.DecodeFrom64((string)getData1)));                                                
                                                break;
                                            case "checkStatus":
                                                if (parsed == null)
                                                {
                                                    Debuger.LogWarning("data not have data");
                                                    serialResult = null;
                                                }
                                                Dictionary<string, System.Object> getDataColl2 = serialItem;
                                                System.Object getData2 = getDataColl2[Def_dataKey];
                                                if (getData2 == null)
                                                {
                                                    serialResult = null;
                                                    break;
                                                }
                                                serialResult = this.decryptData(hrd.m_hash, (string)getData2);
                                                break;

                                            default:
                                                break;
                                        }
                                        hrd.m_responDelegate.Invoke(serialResult);
                                    }
                                    break;
                                }
                            }
                        }
                    }
                }
                // Clearing the poll lets the next one start once the cooldown runs out.
                m_doGetProc = null;
            }
            else
            {
                return;
            }
        }

        if (needDoGetProcStart)
        {
            // The cooldown grows only while some request waits. An expired token that may be
            // re-requested replaces this poll with a token request. The timer is not reset then,
            // so the poll can start on a later frame without a new wait.
            m_doGetColdDownTimer += Time.deltaTime;
            if (m_doGetColdDownTimer >= HttpRequestMgr.m_doGetColdDownMax)
            {
                if (!isTokenValid() && m_autoAskToken)
                {
                    m_autoAskToken = false;
                    askToken(MacUDID, new RequestTimeOutDelegate(getTokenRespon), new RequestResponDelegate(getTokenRespon));
                    return;
                }

                // The doGet envelope has no "cmd"; the server tells results apart by the serial
                // inside each item.
                m_doGetProc = new WWW(Def_serverIP + buildRequest(null, m_doGet));

                m_doGetColdDownTimer = 0;
            }
        }
        
       

    }


    // unity functions

    void Update()
    {
        // Action handling comes first, so a request moved to m_responQue this frame is aged in the
        // same frame.
        doActionUpdate();
        doGetUpdate();
    }


// send interface
    

    public void send(SortedDictionary<string, string> data, RequestTimeOutDelegate timeOutDelegate, RequestResponDelegate responDelegate)
    {
        // data must contain the "cmd" key, or the indexer throws KeyNotFoundException. The cmd
        // decides whether the result is waited for through doGet.
        HttpRequestData hrd = new HttpRequestData(data, m_curSerial++, isNeedDoGet(data[Def_cmdKey]));
        hrd.m_type = HttpRequestType.DoAction;
        hrd.m_timeOutDelegate = timeOutDelegate;
        hrd.m_responDelegate = responDelegate;
        m_sendQue.Enqueue(hrd);
    }

// send interface
    public void askToken(string gameCenterID, RequestTimeOutDelegate timeOutDelegate, RequestResponDelegate responDelegate)
    {
        // Clears the failure flag, so a reply failure is judged fresh for this request. The game
        // center ID is the request's data.
        m_getTokenFail = false;
        HttpRequestData hrd = new HttpRequestData(gameCenterID, m_curSerial++, false);
        hrd.m_type = HttpRequestType.AskToken;
        hrd.m_timeOutDelegate = timeOutDelegate;
        hrd.m_responDelegate = responDelegate;        
        m_sendQue.Enqueue(hrd);

    }

    public void askS3Token()
    {
        // Both delegates point to getS3TokenRespon, which handles success, timeout and bad replies
        // alike.
        HttpRequestData hrd = new HttpRequestData(null, m_curSerial++, false);
        hrd.m_type = HttpRequestType.AskS3Token;
        hrd.m_timeOutDelegate = new RequestTimeOutDelegate(getS3TokenRespon);
        hrd.m_responDelegate = new RequestResponDelegate(getS3TokenRespon);
        m_sendQue.Enqueue(hrd);
    }

// send
    public void sendTAData(SendTAResponDelegate sendTaResponDelegate, params int[] sceneIndexList)
    {
        // The delegate is replaced on each call. Off the iPhone player, or with no network, the
        // batch is cancelled at once and the delegate receives false.
        m_sendTaResponDelegate = sendTaResponDelegate;
        if (!Common.isIphonePlayer() || !HttpRequestMgr.hasInternet())
        {
            cancelSendTASerial();
            return;
        }
        foreach (int sceneIndex in sceneIndexList)
        {
            // A scene already pending is skipped, so it is not uploaded twice in one batch.
            if (m_taSendSerialList.ContainsKey(sceneIndex))
                continue;
            int serial = m_curSerial++;                
            HttpRequestData hrd = new HttpRequestData(sceneIndex, serial, true);
            m_taSendSerialList.Add(sceneIndex, m_curSerial);
            hrd.m_type = HttpRequestType.SendTA;
            hrd.m_timeOutDelegate = new RequestTimeOutDelegate(sendTARespon);
            hrd.m_responDelegate = new RequestResponDelegate(sendTARespon);                
            m_sendQue.Enqueue(hrd);
        }

    }

    /// <summary>
    /// Only removing the last pending scene reports true; earlier removals report nothing.
    /// </summary>
    public void removeSendTaSerial(int sceneIndex)
    {
        if (m_taSendSerialList.ContainsKey(sceneIndex))
        {
            m_taSendSerialList.Remove(sceneIndex);
            if (m_taSendSerialList.Count == 0 && m_sendTaResponDelegate != null)
            {
                m_sendTaResponDelegate.Invoke(true);
            }
        }
    }

    public void cancelSendTASerial()
    {
        // Drops every pending scene and reports false. The delegate stays set, so repeated cancels
        // report false again each time.
        m_taSendSerialList.Clear();
        if (m_sendTaResponDelegate != null)
        {
            m_sendTaResponDelegate.Invoke(false);
        }
    }


    /// <summary>
    /// The cmd is "getTA". The "key" and "data" values are themselves JSON strings (the game center
    /// ID and the scene index), nested inside the payload. The returned serial can be passed to
    /// getTAPathDataFromS3 later.
    /// </summary>
    public int getTAData(RequestResponDelegate responDelegate, RequestTimeOutDelegate timeOutDelegate, int sceneIndex, string gameGenterID)
    {
        int serial = m_curSerial++;
        SortedDictionary<string, string> dataDb = new SortedDictionary<string, string>();

        dataDb.Add(HttpRequestMgr.Def_gameCenterIDKey, gameGenterID);

        SortedDictionary<string, string> dataKey = new SortedDictionary<string, string>();
        dataKey.Add(HttpRequestMgr.Def_sceneIndeKey, sceneIndex.ToString());
                
        SortedDictionary<string, string> dataMan = new SortedDictionary<string, string>();
        dataMan.Add(HttpRequestMgr.Def_cmdKey, "getTA");        
        dataMan.Add(HttpRequestMgr.Def_dbKey, Common.toJson(dataDb));
        dataMan.Add(HttpRequestMgr.Def_dataKey, Common.toJson(dataKey));
        HttpRequestData hrd = new HttpRequestData(dataMan, serial, true);
        hrd.m_type = HttpRequestType.GetTA;
        hrd.m_timeOutDelegate = timeOutDelegate;
        hrd.m_responDelegate = responDelegate;                
        m_sendQue.Enqueue(hrd);
        return serial;
    }


    public bool getTAPathDataFromS3(string gameCenterID, int sceneIndex, string md5, string localFileName, int serialNum)
    {
        // Same name rule as the SendTA upload: "aa:bb" and scene 3 give "aa_bb_3".
        string serverFileName = gameCenterID.Replace(":", "_") + "_" + sceneIndex;
        // -1 uses the manager's current S3 credentials. Any other serial uses the credentials
        // copied onto that waiting GetTA request, and the result is false once the entry has
        // expired out of m_responQue.
        if (serialNum != -1)
        {
            foreach (HttpRequestData hrd in m_responQue)
            {
                if (hrd.m_serialNumber == serialNum)
                {
                    return HttpRequestMgr.GetDataFromServer(localFileName, serverFileName, hrd.m_s3AccessKeyId, hrd.m_s3SecretAccessKey, hrd.m_s3SessionToken, "\""+md5+"\"");
                }
            }
        }
        else
        {
            return HttpRequestMgr.GetDataFromServer(localFileName, serverFileName, m_s3AccessKeyId, m_s3SecretAccessKey, m_s3SessionToken, "\"" + md5 + "\"");
        }
        
        return false;
    }

    public static bool hasInternet()
    {
        // True for any reachability other than NotReachable.
        return Application.internetReachability != NetworkReachability.NotReachable;
    }


    public static string SendDataToS3Server(string localFileName, string serverFileName, string accessKey, string secretKey, string securityToken)
    {
        return string.Empty;        
    }

    public static bool GetDataFromServer(string localFileName, string serverFileName, string accessKey, string secretKey, string securityToken, string fileMD5)
    {
        return false;
    }


    
}
