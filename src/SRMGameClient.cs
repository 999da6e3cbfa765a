/*
 * Keeps the game's single connection to the game server. It picks the server address and runs a
 * key, register, login and auth handshake, then sends JSON game commands for rankings, gifts,
 * rival ghosts, month cards, phone data and version checks. Awake builds the ArkClient and asks
 * for a key. The server callbacks only record which handshake step finished in m_clientState, and
 * Update, while GameMgr's state is not Non, starts the next request until the state reaches
 * CONNECT or DISCONNECT. Most request coroutines wait once while the handshake is still running,
 * then send a command whose reply reaches dataHandlerFunc, which switches on ark_type and
 * cmd_type, updates shared singletons and broadcasts Messenger events for the UI. Two further
 * coroutines download the stage data package and the update package, showing progress in the
 * prompt window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// Other classes reach this component through SingletonMonoBehaviour's Singleton, and many
/// coroutines below also read and write state through SRMGameClient.Singleton rather than through
/// this, so they act on the registered instance.
/// </summary>
public class SRMGameClient : SingletonMonoBehaviour<SRMGameClient> {
    public const string GameCode = "jaguar";

    /// <summary>
    /// This is only a starting value: getServerURL assigns NEW_POKER_SERVER before its switch reads
    /// the field, so the inspector setting does not choose the address.
    /// </summary>
    public ServerList m_server = ServerList.TEST_SERVER;
    public bool m_showDebugInfo = false;
    /// <summary>
    /// Handshake progress. getKey sets WAIT_GETKEY, the callbacks set the finished steps
    /// (GETKEY_SUCCESS or GETKEY_FAILURE, REGISTER, LOGIN, AUTH), and Update turns each finished
    /// step into the next WAIT_ state or into CONNECT. Most callbacks leave DISCONNECT unchanged,
    /// so only getKey or a direct assignment moves the client out of it.
    /// </summary>
    public ClientState m_clientState = ClientState.NONE;
    /// <summary>
    /// Written only by NetworkStateListener, from the JSON that NetworkInfoManager raises.
    /// </summary>
    public enum NetworkState {
        Wifi,
        Mobile,
        None,
    }

    public enum ClientState {
        NONE,
        WAIT_GETKEY,
        GETKEY_SUCCESS,
        GETKEY_FAILURE,
        WAIT_REGISTER,
        REGISTER,
        WAIT_LOGIN,
        LOGIN,
        WAIT_AUTH,
        AUTH,
        CONNECT,
        DISCONNECT,
    }

    public enum ServerList {
        LOCALHOST,
        TEST_SERVER,
        NEW_POKER_SERVER,
        DALVEREX_SERVER,
        BRILETIA,
        ZALSATOR,
    }

    /// <summary>
    /// Base address of the stage data package. m_stageDataPackageName is appended to it, and
    /// getServerURL replaces it when the GAME_SERVER_URL environment variable is set.
    /// </summary>
    private string m_stageDataServerURL = "http://cdn.racing-game.example/download/1.33";

    /// <summary>
    /// Not serialized, so a value saved in the scene never overrides it. The leading slash is
    /// needed because the same name is appended both to the download base URL and to
    /// Application.persistentDataPath when the package is unzipped.
    /// </summary>
    [NonSerialized]
    public string m_stageDataPackageName = "/downloadpackage.zip";

    private string m_gameServerURL = string.Empty;
    private string m_updateURL = string.Empty;

    /// <summary>
    /// Every branch of getServerURL appends a colon and this port to its host; a full URL taken
    /// from GAME_SERVER_URL does not use it.
    /// </summary>
    public string m_GamePort = "6610";

    public string m_server_ver = "v1.1";
    /// <summary>
    /// Seconds that a request coroutine waits, once, while the handshake has neither connected nor
    /// failed. The request is sent after the wait whatever the state is by then.
    /// </summary>
    public float m_wait_connect_server_time = 5f;
    public float m_download_time_out_second = 90f;

    /// <summary>
    /// Serial number of the last command reply with a nonzero ark_status. After a "refresh" reply,
    /// that command is reloaded from the client and sent again. A reply with status 0 clears it.
    /// </summary>
    private string m_cmdSerialNum = null;
    /// <summary>
    /// One counter for both login and auth failures. It is raised before each comparison, so the
    /// first three failures retry and the fourth sets DISCONNECT.
    /// </summary>
    private int m_retryCount = 0;
    private int index;
    /// <summary>
    /// Built up line by line by getGift while one gift code's items are applied, shown in the
    /// success prompt, and cleared by ConfirmGiftMsg.
    /// </summary>
    private string m_getGiftMsg = string.Empty;

    /// <summary>
    /// Cache behind ArkId; it stays empty until set or until it is loaded from PlayerData2.
    /// </summary>
    private string m_arkID = string.Empty;
    public string ArkId {
        // Loads lazily: while the cache is empty and PlayerData2 holds a non-null id, that id is
        // copied into the cache. Otherwise the cached value, possibly empty, is returned.
        get {
            if (m_arkID.Length == 0 &&
                SingletonClass<PlayerData2>.Singleton != null &&
                SingletonClass<PlayerData2>.Singleton.ArkId != null) {
                m_arkID = SingletonClass<PlayerData2>.Singleton.ArkId;
            }
            return m_arkID;
        }
        // Does nothing when the value is unchanged. Otherwise it writes the id through to
        // PlayerData2, so the two copies stay equal.
        internal set {
            if (m_arkID != value) {
                m_arkID = value;
                SingletonClass<PlayerData2>.Singleton.ArkId = m_arkID;

                // Only on Android, and only when the in-app payment service exists, the new id is
                // also passed to that service and to the log storage.
                if (Application.platform == RuntimePlatform.Android &&
                    SingletonMonoBehaviour<PayService>.Singleton.IAPService != null) {
                    SingletonMonoBehaviour<PayService>.Singleton.IAPService.changeUserID(m_arkID);

                    // change userID for LogService as well
                    SingletonMonoBehaviour<LogService>.Singleton.LogStorage.changeArkID(m_arkID);
                }
            }
        }
    }

    public float time = 80f;
    /// <summary>
    /// Result of the last reply handled by dataHandlerFunc or dataHandler_CommandDownload: false
    /// after an error, a missing cmd_data or an expired token, and true when dataHandlerFunc
    /// reaches its end. CheckUpdateVer reads it after its command finishes.
    /// </summary>
    public bool requestSccess = true;
    public bool RequestSuccess {
        get { return requestSccess;}
    }



    /// <summary>
    /// Created once in Awake with the resolved server URL; every request in this class goes through
    /// it.
    /// </summary>
    public ArkClient Client { get; internal set; }
    /// <summary>
    /// Serializes the auto-property's backing field so the current network state shows in the
    /// inspector.
    /// </summary>
    [field:SerializeField]
    public NetworkState CurNetworkState { get; internal set; }

    public void ToMainMenu() {
        if (m_clientState != ClientState.CONNECT &&
            m_clientState != ClientState.DISCONNECT) {
        }
    }
    /// <summary>
    /// Asks the client to renew the session. The reply reaches dataHandlerFunc as ark_type
    /// "refresh", which then replays the command stored in m_cmdSerialNum.
    /// </summary>
    public void Refresh() {
        StartCoroutine(Client.doRefresh(dataHandlerFunc));
    }

    /// <summary>
    /// The order matters. getServerURL must fill m_gameServerURL before the ArkClient is built from
    /// it, and getKey needs Client to exist.
    /// </summary>
    protected override void Awake() {
        base.Awake();
        NetworkInfoManager.networkStateEvent += NetworkStateListener;
        getServerURL();
        Client = new ArkClient(m_gameServerURL, true, true, null);
        getKey();
    }

    /// <summary>
    /// Removes the handler from the static event so it is not called on a destroyed component.
    /// </summary>
    protected override void OnDestroy() {
        base.OnDestroy();
        NetworkInfoManager.networkStateEvent -= NetworkStateListener;
    }

    /// <summary>
    /// Set while downloadStageData runs, so a second call returns at once instead of starting a
    /// parallel download.
    /// </summary>
    [SerializeField]
    private bool stage_downloading = false;
    /// <summary>
    /// Set by CheckDownloadStageData when it opens the downloading prompt, so that
    /// downloadStageData knows to close that prompt when it finishes.
    /// </summary>
    [SerializeField]
    private bool message_show = false;

    /// <summary>
    /// Chooses the game server address. The switch picks a host from m_server, and a non-empty
    /// GAME_SERVER_URL then replaces both the game server URL and the stage download base.
    /// </summary>
    private void getServerURL() {
        m_server = ServerList.NEW_POKER_SERVER;
        switch (m_server) {
            case ServerList.LOCALHOST:
                m_gameServerURL = "http://127.0.0.1:" + m_GamePort;
                break;
            case ServerList.TEST_SERVER:
                m_gameServerURL = "http://203.0.113.52:" + m_GamePort;
                break;
            case ServerList.NEW_POKER_SERVER:
                m_gameServerURL = "http://game.racing-game.example:" + m_GamePort;
                break;
            case ServerList.DALVEREX_SERVER:
                m_gameServerURL = "http://10.2.192.51:" + m_GamePort;
                break;
            case ServerList.BRILETIA:
                m_gameServerURL = "http://192.168.131.47:" + m_GamePort;
                break;
            case ServerList.ZALSATOR:
                m_gameServerURL = "http://192.168.131.17:" + m_GamePort;
                break;
            default:
                break;
        } // switch
        // GAME_SERVER_URL points the client and the stage download at another server (this machine's stand-in).
        string serverURL = System.Environment.GetEnvironmentVariable("GAME_SERVER_URL");
        // When the variable is unset or empty, the switch result stays. When it is set, the stage
        // package base becomes that value followed by the same download path.
        if (!string.IsNullOrEmpty(serverURL)) {
            m_gameServerURL = serverURL;
            m_stageDataServerURL = serverURL + "/download/1.33";
        }
        Debuger.Log("New Client >> IP: >> " + m_gameServerURL);
    }

    /// <summary>
    /// Starts the handshake again from its first step. The reply sets GETKEY_SUCCESS or
    /// GETKEY_FAILURE through dataHandlerFunGetKeyResult, and Update picks it up from there.
    /// </summary>
    public void getKey() {
        Debuger.Log("vialocalareaNetwork");
        m_clientState = ClientState.WAIT_GETKEY;
        StartCoroutine(Client.getKey(dataHandlerFunGetKeyResult));
    }

    /// <summary>
    /// Signature for a coroutine factory, so ReConnect can start a fresh run of the request after
    /// it has dealt with the connection.
    /// </summary>
    public delegate IEnumerator RedoFuction();

    /// <summary>
    /// Shows the connecting prompt, then runs function. When the client is already connected it
    /// runs it directly. Otherwise it restarts the handshake with getKey and delivers pending logs
    /// first. Either way it does not wait for the handshake to finish before starting function, and
    /// a null function only triggers the reconnect.
    /// </summary>
    public IEnumerator ReConnect(RedoFuction function) {
        UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_CONNECTING, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
        if (m_clientState == ClientState.CONNECT) {
            if (function != null) {
                yield return StartCoroutine(function());
            }
        }
        else {
            getKey();
            SingletonMonoBehaviour<LogService>.Singleton.DeliverLog();
            if (function != null) {
                yield return StartCoroutine(function());
            }
        }
    }

    /// <summary>
    /// Advances the handshake by at most one step per frame. Each finished state is replaced by its
    /// WAIT_ state before the request starts, so the same request is never started twice while a
    /// reply is pending.
    /// </summary>
    void Update() {
        // While GameMgr's state is Non, no step is taken, so a handshake started during that time
        // waits in its finished state.
        if (SingletonClass<GameMgr>.Singleton.GameState != GameMgr.State.Non) {
            switch (m_clientState) {
                // Registers using the player's Account for the name arguments; the reply comes
                // back to dataHandlerFunc as "register".
                case ClientState.GETKEY_SUCCESS:
                    m_clientState = ClientState.WAIT_REGISTER;
                    StartCoroutine(Client.doRegister(dataHandlerFunc, SingletonClass<PlayerData2>.Singleton.Account, SingletonClass<PlayerData2>.Singleton.Account, "12345678", 0));
                    break;
                case ClientState.GETKEY_FAILURE:
                    m_clientState = ClientState.DISCONNECT;
                    Debuger.LogWarning("Cannot connect to GameServer");
                    break;
                // Reached after registering and also after a failed login, since that failure sets
                // REGISTER again, so this state sends the login once more.
                case ClientState.REGISTER:
                    m_clientState = ClientState.WAIT_LOGIN;
                    StartCoroutine(Client.doLogin(dataHandlerFunc, SingletonClass<PlayerData2>.Singleton.Account, SingletonClass<PlayerData2>.Singleton.Account));
                    break;
                // Reached after a login and also after a failed auth, which sets LOGIN again. Auth
                // carries the log service's session data.
                case ClientState.LOGIN:
                    m_clientState = ClientState.WAIT_AUTH;
                    StartCoroutine(Client.doAuth(dataHandlerFunc, null, null, null, SingletonMonoBehaviour<LogService>.Singleton.GetUserSessionData()));
                    break;
                // The handshake is done. Logs gathered so far are delivered now that the server
                // can be reached.
                case ClientState.AUTH:
                    m_clientState = ClientState.CONNECT;
                    Debuger.Log("Successfully Connect to GameServer");

                    SingletonMonoBehaviour<LogService>.Singleton.DeliverLog();
                    break;
                case ClientState.CONNECT:
                case ClientState.DISCONNECT:
                default:
                    break;
            }
        }

    }

    void OnDisable() {
    }

    /// <summary>
    /// Key reply. A DISCONNECT set meanwhile is kept, so a late reply cannot restart the chain.
    /// </summary>
    void dataHandlerFunGetKeyResult(bool isGetKeySuccessful) {
        if (m_clientState != ClientState.DISCONNECT) {
            m_clientState = isGetKeySuccessful ? ClientState.GETKEY_SUCCESS : ClientState.GETKEY_FAILURE;
        }
        GUIMessageText("isGetKeySuccessful: " + isGetKeySuccessful.ToString());
    }

    /// <summary>
    /// Shared reply handler for the handshake, refresh and most commands. Any transport error marks
    /// the client disconnected and stops. Each ark_type branch then runs independently, and
    /// reaching the end sets requestSccess to true.
    /// </summary>
    void dataHandlerFunc(string ark_type, int ark_status, JSONObject ark_data, string serialNum, string errorMsg) {
        // A transport error ends handling. The client is marked disconnected and the request
        // failed, so any caller that checks requestSccess sees false.
        if (errorMsg != null) {
            GUIMessageText(String.Format("Error Type: {0}\nMessage: {1}", ark_type, errorMsg));
            Debuger.LogWarning(String.Format("Error Type: {0}\nMessage: {1}", ark_type, errorMsg));
            m_clientState = ClientState.DISCONNECT;
            requestSccess = false;
            return;
        }

        // An expired token starts a refresh but does not stop handling, so the branches below
        // still run for this reply.
        if (ark_data.ToString().Contains("Error: Token has expired on")) {
            Debuger.LogWarning("Refresh!!");
            Refresh();
        }

        if (ark_type == "register") {
            GUIMessageText("doRegister:" + ark_data.print());
            if (m_clientState != ClientState.DISCONNECT) {
                m_clientState = ClientState.REGISTER;
            }
        }

        // On a nonzero status the login is retried through the REGISTER state until m_retryCount
        // passes 3.
        if (ark_type == "login") {
            GUIMessageText("doLogin:" + ark_data.print());
            if (m_clientState != ClientState.DISCONNECT) {
                if (ark_status == 0) {
                    m_clientState = ClientState.LOGIN;
                }
                else {
                    // With the counter at 0, failures one to three give 1, 2 and 3 and go back to
                    // REGISTER; the fourth gives 4 and disconnects. Auth failures raise the same
                    // counter.
                    if (++m_retryCount > 3) {
                        m_clientState = ClientState.DISCONNECT;
                    }
                    else {
                        m_clientState = ClientState.REGISTER;
                    }
                }
            }
        }
        // Member data replies are only reported in the debug message text.
        if (ark_type == "member_modify" || ark_type == "member_get") {
            string nick_name = ark_data.GetField("nick_name").str;
            string e_mail = ark_data.GetField("e_mail").str;

            GUIMessageText("doMember:" + ark_data.print());
        }
        if (ark_type == "auth") {
            if (ark_status == 0) {
                GUIMessageText("doAuth: success " + ark_data.print());
                // The id is stored through the ArkId setter, with its write-through to
                // PlayerData2, before the state check. So a successful auth stores the id even
                // when the client is already DISCONNECT.
                ArkId = ark_data.GetField("ark_id").str;
                if (m_clientState != ClientState.DISCONNECT) {
                    m_clientState = ClientState.AUTH;
                }
            }
            else {
                GUIMessageText("doAuth: fail ; retryCount: " + m_retryCount);
                // Same shared counter as login. Retrying goes back to LOGIN so that Update sends
                // auth again; a DISCONNECT set meanwhile is kept.
                if (++m_retryCount > 3) {
                    m_clientState = ClientState.DISCONNECT;
                }
                else {
                    if (m_clientState != ClientState.DISCONNECT) {
                        m_clientState = ClientState.LOGIN;
                    }
                }
            }
        }
        // Game command replies. The serial bookkeeping runs first, then the cmd_status check, then
        // the dispatch on cmd_type.
        if (ark_type == "command") {
            Debuger.Log("doCommand:" + ark_data.ToString());
            // A failed command keeps its serial so a later refresh can replay it; a successful one
            // clears the serial.
            if (ark_status != 0) {
                m_cmdSerialNum = serialNum;
            }
            else {
                m_cmdSerialNum = null;
            }

            // A nonzero cmd_status broadcasts Command_Error, but the reply is still dispatched
            // below.
            if (ark_data.HasField("cmd_status")) {
                if ((int)ark_data.GetField("cmd_status").n != 0) {
                    Messenger.Broadcast("Command_Error");
                }
            }

            // Without cmd_data the request counts as failed and the method returns before the
            // final success line.
            if (ark_data.HasField("cmd_data")) {

                Debuger.Log("cmd_type:" + ark_data.GetField("cmd_type").str + "\ncmd_data: " + ark_data.GetField("cmd_data").print());

                // Each cmd_type passes its cmd_data to a listener or a singleton. Types not listed
                // here are ignored but still count as a success.
                switch (ark_data.GetField("cmd_type").str) {
                    case "g_get":
                        receivedGift(ark_data);
                        break;
                    // The time is broadcast only when cmd_data contains ServerTime.
                    case "t_getTime":
                        if (ark_data.GetField("cmd_data").HasField("ServerTime")) {
                            Messenger.Broadcast<string>("GetServerTime", ark_data.GetField("cmd_data").GetField("ServerTime").str);
                        }
                        break;
                    case "r_rank_list":
                        Messenger.Broadcast<JSONObject>("GetRankList", ark_data.GetField("cmd_data"));
                        break;
                    case "r_get_event":
                        Messenger.Broadcast<JSONObject>("GetRaceDataList", ark_data.GetField("cmd_data"));
                        break;
                    case "r_upload":
                    case "r_upload_new":
                        Messenger.Broadcast<JSONObject>("RankUploadSucess", ark_data.GetField("cmd_data"));
                        break;
                    case "r_receive_reward":
                        Debuger.Log("r_receive_reward");
                        Messenger.Broadcast<JSONObject>("GetWeekReward", ark_data.GetField("cmd_data"));
                        break;
                    // Rebuilds the rival list from scratch. Each non-empty row is read by
                    // position: 0 grade, 1 nick name, 3 role, 4 ark id. m_IsGetRivalFinished is
                    // set once every row is added, so GetRivalInfo's caller can poll it.
                    case "r_get_rival":
                        SingletonClass<PlayerRunTimeData>.Singleton.RivalsData.Clear();

                        var list = ark_data.GetField("cmd_data").GetField("Rival_List").list;
                        for (int i = 0; i < list.Count; i++) {
                            var innerList = ((JSONObject)list[i]).list;
                            // Rows that are empty arrays are skipped and add no rival.
                            if (innerList.Count == 0) {
                                continue;
                            }
                            double grade = ((JSONObject)innerList[0]).n;
                            string nick_name = ((JSONObject)innerList[1]).str;
                            double role = ((JSONObject)innerList[3]).n;
                            string ark_id = ((JSONObject)innerList[4]).str;

                            PlayerRunTimeData.RivalData rival = new PlayerRunTimeData.RivalData();

                            rival.grade = grade;
                            rival.nick_name = nick_name;
                            // Convert.ToInt32 on a double rounds to the nearest integer with ties
                            // to even, so 2.5 becomes 2 and 3.5 becomes 4.
                            rival.role = Convert.ToInt32(role);
                            rival.ark_id = ark_id;

                            SingletonClass<PlayerRunTimeData>.Singleton.RivalsData.Add(rival);
                        }

                        SingletonClass<PlayerRunTimeData>.Singleton.m_IsGetRivalFinished = true;
                        break;
                    // Appends the ghost data URL at position 3 and the header URL at position 4 of
                    // each row. The URL lists are not cleared first, so they grow on every reply.
                    case "r_get_rival_ghost":
                        var ghosts_list = ark_data.GetField("cmd_data").GetField("Rival_List").list;
                        for (int i = 0; i < ghosts_list.Count; i++) {
                            var ghosts_innerList = ((JSONObject)ghosts_list[i]).list;
                            string ghost_url = ((JSONObject)ghosts_innerList[3]).str;
                            string ghost_header_url = ((JSONObject)ghosts_innerList[4]).str;
                            SingletonClass<PlayerRunTimeData>.Singleton.ghostDataURLs.Add(ghost_url);
                            SingletonClass<PlayerRunTimeData>.Singleton.ghostHeaderDataURLs.Add(ghost_header_url);
                        }
                        break;
                    case "r_check_event_rank":
                        Messenger.Broadcast<JSONObject>("CheckEventRank", ark_data.GetField("cmd_data"));
                        break;
                    case "r_reg_month_card":
                        Messenger.Broadcast("RegMonthCard");
                        break;
                    case "r_month_card_check":
                        if (ark_data.GetField("cmd_data").HasField("remain_seconds")) {
                            Messenger.Broadcast<JSONObject>("CheckCanBuyMonthCard", ark_data.GetField("cmd_data"));
                        }
                        break;
                    case "r_get_month_gift":
                        if (ark_data.GetField("cmd_data").HasField("received")) {
                            Messenger.Broadcast<JSONObject>("GetMonthCardReward", ark_data.GetField("cmd_data"));
                        }
                        break;
                    // A version check reply. If an UpdateURL is present, the update flags are set
                    // on PlayerRunTimeData; otherwise any main menu pop-out is cleared.
                    case "r_check_ver":
                        MainMenu menu = null;
                        if (MenuCore.Singleton != null) {
                            menu = MenuCore.Singleton.gameObject.GetComponent<MainMenu>();
                        }
                        // The version is saved with ToString, so it keeps the JSON form; the URL
                        // is saved with str.
                        if (ark_data.GetField("cmd_data").HasField("UpdateURL")) {
                            SingletonClass<PlayerRunTimeData>.Singleton.m_needUpdate = true;
                            SingletonClass<PlayerRunTimeData>.Singleton.m_updateVer = ark_data.GetField("cmd_data").GetField("Ver").ToString();
                            SingletonClass<PlayerRunTimeData>.Singleton.m_updateURL = ark_data.GetField("cmd_data").GetField("UpdateURL").str;
                            Debug.Log(">>>>>check<<<<<<<<" + SingletonClass<PlayerRunTimeData>.Singleton.m_updateVer + "!!!!!" + SingletonClass<PlayerRunTimeData>.Singleton.m_updateURL);
                            // On the race ranking menu the update prompt opens right away and
                            // m_needUpdate is cleared. Elsewhere m_needUpdate stays true for other
                            // code to act on.
                            if (menu != null && MenuCore.Singleton.MenuState == MenuCore.State.RaceRanking) {
                                m_updateURL = SingletonClass<PlayerRunTimeData>.Singleton.m_updateURL;
                                UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_PLEASE_UPDATE, "ver " + SingletonClass<PlayerRunTimeData>.Singleton.m_updateVer, string.Empty, string.Empty, string.Empty, string.Empty);
                                UILogicPromptMsg.OnConfirm = CheckUpdateGame;
                                SingletonClass<PlayerRunTimeData>.Singleton.m_needUpdate = false;
                            }
                        }
                        else {
                            // No update is available: the main menu pop-out is reset, and both
                            // flags are cleared so a later check can show the prompt again.
                            if (menu != null) {
                                MenuCore.Singleton.gameObject.GetComponent<MainMenu>().MainMenuPopOutState = MainMenuPopOutStates.NONE;
                            }
                            SingletonClass<PlayerRunTimeData>.Singleton.m_hasMainMenuUpdateShown = false;
                            SingletonClass<PlayerRunTimeData>.Singleton.m_needUpdate = false;
                        }
                        break;
                    case "r_reset_month_date":
                        Debuger.Log("Cancel month card");
                        Messenger.Broadcast("CancelMonthCard");
                        break;
                }
            }
            else {
                // Same handling as a missing cmd_data in the command branch: the request fails and
                // the method returns before the success line.
                requestSccess = false;
                Debuger.Log("cmd_data not exist");
                return;
            }
        }
        // Once the session is renewed, the stored failed request is reloaded by serial and sent
        // again with its own callback. The replay picks doCommand, doUpload or doDownload by the
        // stored ark_type; an unknown serial, which gives a null result, is skipped.
        if (ark_type == "refresh") {
            GUIMessageText("doRefresh:" + ark_data.print());
            if (m_cmdSerialNum != null) {
                ArkClient.CommandInfo cmdInfo = Client.reloadCommand(m_cmdSerialNum);
                if (cmdInfo != null) {
                    switch (cmdInfo.ark_type) {
                        case "command":
                            StartCoroutine(Client.doCommand(cmdInfo.callBackFunc, cmdInfo.ark_command, m_cmdSerialNum));
                            break;
                        case "upload":
                            StartCoroutine(Client.doUpload(cmdInfo.callBackFunc, cmdInfo.fileName, cmdInfo.bytes, cmdInfo.storeMethod));
                            break;
                        case "download":
                            StartCoroutine(Client.doDownload(cmdInfo.callBackFuncDownload, cmdInfo.data_id, cmdInfo.storeMethod));
                            break;
                    }
                }
            }
        }
        // An upload reply is only reported; no action depends on its status.
        if (ark_type == "upload") {
            GUIMessageText("doUpload:" + ark_data.print());
            if (ark_status == 0) {
            }
        }

        // Reply to the binary upload made by uploadGrade. It closes the open prompt first, then
        // handles the serial, cmd_status and cmd_data the same way as a command, but always
        // broadcasts RankUploadSucess.
        if (ark_type == "upload_binary") {
            // Passing false hides the prompt window. Every hide call in this class passes this
            // same message id.
            UIProxy.Inst.Msg_ShowMsg(false, UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
            Debuger.Log("doCommand:" + ark_data.ToString());
            if (ark_status != 0) {
                m_cmdSerialNum = serialNum;
            }
            else {
                m_cmdSerialNum = null;
            }


            if (ark_data.HasField("cmd_status")) {
                if ((int)ark_data.GetField("cmd_status").n != 0) {
                    Messenger.Broadcast("Command_Error");
                }
            }

            if (ark_data.HasField("cmd_data")) {

                Debuger.Log("cmd_type:" + ark_data.GetField("cmd_type").str + "\ncmd_data: " + ark_data.GetField("cmd_data").print());

                Messenger.Broadcast<JSONObject>("RankUploadSucess", ark_data.GetField("cmd_data"));
            }
            else {
                requestSccess = false;
                Debuger.Log("cmd_data not exist");
                return;
            }
        }

        // Reached only when no branch returned early, so an unknown ark_type also counts as a
        // success.
        requestSccess = true;
        Debuger.Log(ark_type + "(" + ark_status + ")");
    }

    /// <summary>
    /// Handler for file download replies. It stores or clears the replay serial, may refresh an
    /// expired token and reports the result in the message text. It never changes m_clientState or
    /// requestSccess, and the data bytes are not used here.
    /// </summary>
    void dataHandlerFuncDownload(string ark_type, int ark_status, JSONObject ark_data, string serialNum, string errorMsg, byte[] data) {
        // This runs before the error check, so a failed download with a nonzero status also
        // becomes the command replayed after a refresh.
        if (ark_status != 0) {
            m_cmdSerialNum = serialNum;
        }
        else {
            m_cmdSerialNum = null;
        }

        if (ark_data.ToString().Contains("Error: Token has expired on")) {
            Debuger.LogWarning("Refresh!!");
            Refresh();
        }

        if (errorMsg != null) {
            GUIMessageText(String.Format("Error Type: {0}\nMessage: {1}", ark_type, errorMsg));
        }
        else {
            if (ark_status != 0) {
                GUIMessageText("doDownload:" + ark_data.print());
            }
            else {
                GUIMessageText("doDownload OK");
            }
        }
        Debuger.Log(ark_type + "(" + ark_status + ")");
    }

    /// <summary>
    /// Parses the platform network message. HaveNetworkInfo must be true and Message.GetTypeName
    /// must equal "WIFI" or "mobile" exactly, case included; anything else counts as no network.
    /// </summary>
    void NetworkStateListener(string json) {
        Debuger.Log(json);
        JSONObject jsonObject = new JSONObject(json);
        Debuger.Log(jsonObject);
        if (jsonObject["HaveNetworkInfo"].b) {
            JSONObject innerJson = jsonObject["Message"];
            switch (innerJson["GetTypeName"].str) {
                case "WIFI":
                    CurNetworkState = NetworkState.Wifi;
                    break;
                case "mobile":
                    CurNetworkState = NetworkState.Mobile;
                    break;
                default:
                    CurNetworkState = NetworkState.None;
                    break;
            }
        }
        else {
            CurNetworkState = NetworkState.None;
        }
    }

    /// <summary>
    /// Holds only the latest debug text; each GUIMessageText call replaces the previous value.
    /// </summary>
    private string m_guiMsg = string.Empty;
    public void GUIMessageText(string str) {
        m_guiMsg = str;
    }

    /// <summary>
    /// Applies a redeemed gift code. Each error flag in cmd_data shows its own prompt and stops.
    /// Otherwise every item in itemlist is granted and one summary prompt is shown.
    /// </summary>
    private void receivedGift(JSONObject ark_data) {
        // Set before the checks so the error prompts and the success prompt all close through
        // ConfirmGiftMsg, which also clears m_getGiftMsg.
        UILogicPromptMsg.OnConfirm = ConfirmGiftMsg;
        if (ark_data.GetField("cmd_data").HasField("alreadyReceived")) {
            Debuger.Log("alreadyReceived");
            UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_CODE_ERROR_ALREADY_USED, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
            return;
        }
        if (ark_data.GetField("cmd_data").HasField("codeNotFind")) {
            Debuger.Log("codeNotFind");
            UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_CODE_ERROR_WRONG_CODE, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
            return;
        }
        // An unopened gift shows the same wrong code prompt as an unknown code.
        if (ark_data.GetField("cmd_data").HasField("giftNotOpen")) {
            Debuger.Log("giftNotOpen");
            UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_CODE_ERROR_WRONG_CODE, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
            return;
        }

        // Converts the batch name from UTF-16 bytes to UTF-8 and back into a string; the result is
        // only logged.
        byte[] srcBytes = System.Text.Encoding.Unicode.GetBytes(ark_data.GetField("cmd_data").GetField("batchname").ToString());
        byte[] dstBytes = System.Text.Encoding.Convert(System.Text.Encoding.Unicode, System.Text.Encoding.UTF8, srcBytes);
        string result = System.Text.Encoding.UTF8.GetString(dstBytes);
        Debuger.Log(result);

        var list = ark_data.GetField("cmd_data").GetField("itemlist").list;
        if (list == null) {
            Debuger.LogError("Itemlist is null!!");
            return;
        }
        // A null entry stops the loop. Items granted before it stay granted and saved, and the
        // summary prompt is not shown.
        for (int i = 0; i < list.Count; i++) {
            JSONObject itemList = (JSONObject)list[i];
            if (itemList == null) {
                Debuger.LogError("Itemlist is null!!");
                return;
            }
            Debuger.Log(itemList.ToString());
            // Relies on each field printing as a plain integer, such as 5; int.Parse throws on any
            // other text.
            int itemid = int.Parse(itemList.GetField("itemid").ToString());
            int amount = int.Parse(itemList.GetField("amount").ToString());
            Debuger.Log(itemList.GetField("itemid").ToString());
            Debuger.Log(itemList.GetField("amount").ToString());
            getGift(itemid, amount);
            GUIMessageText("Get gift :" + itemList.GetField("itemid").ToString() + " amount : " + itemList.GetField("amount").ToString());
        }
        // m_getGiftMsg now holds one line per granted item, such as the coin label followed by "
        // x500" for 500 coins.
        UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_CODE_SUCCESS, m_getGiftMsg, string.Empty, string.Empty, string.Empty, string.Empty);
    }

    /// <summary>
    /// Adds amount of the item with id giftid to PlayerData2, records the gain by its source for
    /// most items, and appends one label line to m_getGiftMsg. The numbers 0 to 4 passed for the
    /// five race items are the indexes used by the recorder.
    /// </summary>
    private void getGift(int giftid, int amount) {
        switch (giftid) {
            case (int)eItemID.Heart:
                SingletonClass<PlayerData2>.Singleton.Heart += amount;
                m_getGiftMsg += "爱心 x" + amount.ToString() + "\n";
                break;
            case (int)eItemID.Coin:
                SingletonClass<PlayerData2>.Singleton.Coin += amount;
                SingletonClass<GamePlayRecorder>.Singleton.RecordMoneyGainFromGiftCode(amount);
                m_getGiftMsg += "金币 x" + amount.ToString() + "\n";
                break;
            case (int)eItemID.Diamond:
                SingletonClass<PlayerData2>.Singleton.Diamond += amount;
                SingletonClass<GamePlayRecorder>.Singleton.RecordDiamondGainFromGiftCode(amount);
                m_getGiftMsg += "钻石 x" + amount.ToString() + "\n";
                break;
            case (int)eItemID.StartAcceleration:
                SingletonClass<PlayerData2>.Singleton.Item.StartAccelerationNum += amount;
                SingletonClass<GamePlayRecorder>.Singleton.RecordItemGainFromGiftCode(0, amount);
                m_getGiftMsg += "起步加速 x" + amount.ToString() + "\n";
                break;
            case (int)eItemID.AccelerationEnhanced:
                SingletonClass<PlayerData2>.Singleton.Item.AccelerationEnhancedNum += amount;
                SingletonClass<GamePlayRecorder>.Singleton.RecordItemGainFromGiftCode(1, amount);
                m_getGiftMsg += "加速强化 x" + amount.ToString() + "\n";
                break;
            case (int)eItemID.Boost:
                SingletonClass<PlayerData2>.Singleton.Item.IncreaseBoostCountNum += amount;
                SingletonClass<GamePlayRecorder>.Singleton.RecordItemGainFromGiftCode(2, amount);
                m_getGiftMsg += "+ 3 氮气 x" + amount.ToString() + "\n";
                break;
            case (int)eItemID.BoostEnhanced:
                SingletonClass<PlayerData2>.Singleton.Item.BoostEnhancedNum += amount;
                SingletonClass<GamePlayRecorder>.Singleton.RecordItemGainFromGiftCode(3, amount);
                m_getGiftMsg += "氮气强化 x" + amount.ToString() + "\n";
                break;
            case (int)eItemID.ProtectiveCover:
                SingletonClass<PlayerData2>.Singleton.Item.ProtectiveCoverNum += amount;
                SingletonClass<GamePlayRecorder>.Singleton.RecordItemGainFromGiftCode(4, amount);
                m_getGiftMsg += "防护罩 x" + amount.ToString() + "\n";
                break;
            case (int)eItemID.RentMotorTicket:
                SingletonClass<PlayerData2>.Singleton.RentMotorTicket += amount;
                SingletonClass<GamePlayRecorder>.Singleton.RecordTicketGainFromGiftCode(amount);
                m_getGiftMsg += "租车券 x" + amount.ToString() + "\n";
                break;
            // Unknown ids add nothing and no label, but Save below still runs.
            default:
                break;
        }
        // Saves after every single item, so each grant is persisted even if a later item fails.
        SingletonClass<PlayerData2>.Singleton.Save();
    }

    /// <summary>
    /// Closes the gift prompt and resets the callback and the summary text, so the next code starts
    /// with an empty message.
    /// </summary>
    private void ConfirmGiftMsg(bool isConfirm) {
        UIProxy.Inst.Msg_ShowMsg(false, UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
        UILogicPromptMsg.OnConfirm = null;
        m_getGiftMsg = string.Empty;
    }

    /// <summary>
    /// Asks for the server time. It returns without a prompt when disconnected. The reply is
    /// broadcast as GetServerTime by the t_getTime branch.
    /// </summary>
    public IEnumerator getServerTime() {
        if (m_clientState == ClientState.DISCONNECT) {
            yield break;
        }
        UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_CONNECTING, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
        // The wait pattern used by most requests: one fixed wait while the handshake is still
        // running, with no check of the state afterwards.
        if (SRMGameClient.Singleton.m_clientState != SRMGameClient.ClientState.CONNECT &&
            SRMGameClient.Singleton.m_clientState != SRMGameClient.ClientState.DISCONNECT) {
            yield return new WaitForSeconds(m_wait_connect_server_time);
        }
        JSONObject cmd = new JSONObject(JSONObject.Type.OBJECT);
        cmd.AddField("cmd_type", "t_getTime");
        yield return StartCoroutine(Client.doCommand(dataHandlerFunc, cmd));
    }

    /// <summary>
    /// Sends a gift code with the player's Account as userid. When disconnected it shows the no
    /// internet prompt instead, and confirming that prompt also returns to the main menu. The reply
    /// is handled by receivedGift.
    /// </summary>
    public void sendGiftCode(string code) {
        if (m_clientState == ClientState.DISCONNECT) {
            UILogicPromptMsg.OnConfirm = ConfirmNoInternetInfo;
            UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_NO_INTERNET, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
            return;
        }

        UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_CONNECTING, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
        JSONObject cmd = new JSONObject(JSONObject.Type.OBJECT);
        cmd.AddField("cmd_type", "g_get");
        JSONObject cmd_data = new JSONObject(JSONObject.Type.OBJECT);
        cmd_data.AddField("giftcode", code);
        cmd_data.AddField("userid", SingletonClass<PlayerData2>.Singleton.Account);
        cmd.AddField("cmd_data", cmd_data);
        StartCoroutine(Client.doCommand(dataHandlerFunc, cmd));
    }

    /// <summary>
    /// Uploads a race result as an r_upload_new command. The ghost data and header files are
    /// attached only when both exist under Common.GhostDownloadDataPath; otherwise the binary map
    /// is sent empty.
    /// </summary>
    public IEnumerator uploadGrade(float grade, string playerNickName, int playerRole, int motor, string raceRoad, string ghostDataFileName, string ghostHeaderFileName) {
        UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_CONNECTING_UPLOAD, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
        if (SRMGameClient.Singleton.m_clientState != SRMGameClient.ClientState.CONNECT &&
            SRMGameClient.Singleton.m_clientState != SRMGameClient.ClientState.DISCONNECT) {
            yield return new WaitForSeconds(m_wait_connect_server_time);
        }
        JSONObject cmd = new JSONObject(JSONObject.Type.OBJECT);
        cmd.AddField("cmd_type", "r_upload_new");
        JSONObject cmd_data = new JSONObject(JSONObject.Type.OBJECT);
        cmd_data.AddField("grade", grade);
        cmd_data.AddField("nick_name", playerNickName);
        cmd_data.AddField("role", playerRole);
        cmd_data.AddField("car_model", motor);
        cmd_data.AddField("autodrome", raceRoad);
        cmd_data.AddField("upload_token", string.Empty);


        // The keys name the parts sent with the command, the same names the ghost download reply
        // uses for its URLs.
        Dictionary<string, byte[]> binaryData = new Dictionary<string, byte[]>();
        string ghostDataFilePath = Common.GhostDownloadDataPath + ghostDataFileName;
        string ghostHeaderFilePath = Common.GhostDownloadDataPath + ghostHeaderFileName;
        if (File.Exists(ghostDataFilePath) &&
            File.Exists(ghostHeaderFilePath)) {
            byte[] ghostData = File.ReadAllBytes(ghostDataFilePath);
            byte[] ghostHeadData = File.ReadAllBytes(ghostHeaderFilePath);
            binaryData.Add("ghost_car_dat", ghostData);
            binaryData.Add("ghost_car_header", ghostHeadData);
        }

        cmd.AddField("cmd_data", cmd_data);
        Debuger.LogWarning("Upload cmd >> " + cmd.str);
        // The reply passes through dataHandlerFunc, and its upload_binary branch broadcasts
        // RankUploadSucess.
        yield return StartCoroutine(Client.doUploadBinary(dataHandlerFunc, cmd, null, binaryData));
    }

    /// <summary>
    /// Uploads the saved player file as binary. The caller's handler receives the reply, and no
    /// prompt is shown.
    /// </summary>
    public IEnumerator UploadUserData(ArkClient.DataHandler dataHandlerFunc) {
        if (SRMGameClient.Singleton.m_clientState != SRMGameClient.ClientState.CONNECT &&
            SRMGameClient.Singleton.m_clientState != SRMGameClient.ClientState.DISCONNECT) {
            yield return new WaitForSeconds(m_wait_connect_server_time);
        }
        JSONObject cmd = new JSONObject(JSONObject.Type.OBJECT);
        cmd.AddField("cmd_type", "r_upload_user");
        JSONObject cmd_data = new JSONObject(JSONObject.Type.OBJECT);
        Dictionary<string, byte[]> binary = new Dictionary<string, byte[]>();
        // File.ReadAllBytes throws when the file is missing, which ends this coroutine before any
        // request is sent.
        byte[] playerData = File.ReadAllBytes(Application.persistentDataPath + "/29B82BD9C2BFFA57");
        binary.Add("PlayerData", playerData);
        cmd_data.AddField("123", "123");
        cmd.AddField("cmd_data", cmd_data);
        yield return StartCoroutine(Client.doCommand(dataHandlerFunc, cmd, null, binary));
    }

    /// <summary>
    /// Requests the stored user data for the caller's handler. It sends at once, without the usual
    /// connection wait or disconnect check.
    /// </summary>
    public IEnumerator DownloadUserData(ArkClient.DataHandler UserDataHandlerFunc) {
        JSONObject cmd = new JSONObject();
        JSONObject cmd_data = new JSONObject();
        cmd.AddField("cmd_type", "r_download_user");
        cmd_data.AddField("123", "123");
        cmd.AddField("cmd_data", cmd_data);
        yield return StartCoroutine(Client.doCommand(UserDataHandlerFunc, cmd));
    }

    /// <summary>
    /// Requests a rank list; the reply is broadcast as GetRankList. The connecting prompt shown
    /// here is not closed in this method.
    /// </summary>
    public IEnumerator getRankList(int rank, string raceRoad, bool this_week, int rank_before_me) {
        UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_CONNECTING, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
        if (SRMGameClient.Singleton.m_clientState != SRMGameClient.ClientState.CONNECT &&
            SRMGameClient.Singleton.m_clientState != SRMGameClient.ClientState.DISCONNECT) {
            yield return new WaitForSeconds(m_wait_connect_server_time);
        }
        JSONObject cmd = new JSONObject(JSONObject.Type.OBJECT);
        cmd.AddField("cmd_type", "r_rank_list");
        JSONObject cmd_data = new JSONObject(JSONObject.Type.OBJECT);
        cmd_data.AddField("specific_rank", rank);
        cmd_data.AddField("autodrome", raceRoad);
        cmd_data.AddField("this_week", this_week);
        cmd_data.AddField("client_ver", SRMobile.Singleton.Version);
        cmd_data.AddField("rank_before_me", rank_before_me);
        cmd.AddField("cmd_data", cmd_data);
        yield return StartCoroutine(Client.doCommand(dataHandlerFunc, cmd));
    }

    /// <summary>
    /// Uploads a phone number with the client version. It shows no prompt, and dataHandlerFunc has
    /// no branch for this type, so only its common checks apply.
    /// </summary>
    public IEnumerator sendPlayerPhoneNumber(string phone_num) {
        if (SRMGameClient.Singleton.m_clientState != SRMGameClient.ClientState.CONNECT &&
            SRMGameClient.Singleton.m_clientState != SRMGameClient.ClientState.DISCONNECT) {
            yield return new WaitForSeconds(m_wait_connect_server_time);
        }
        JSONObject cmd = new JSONObject(JSONObject.Type.OBJECT);
        cmd.AddField("cmd_type", "r_upload_phone");
        JSONObject cmd_data = new JSONObject(JSONObject.Type.OBJECT);
        cmd_data.AddField("client_ver", SRMobile.Singleton.Version);
        cmd_data.AddField("phone", phone_num);
        cmd.AddField("cmd_data", cmd_data);

        yield return StartCoroutine(Client.doCommand(dataHandlerFunc, cmd));
    }

    /// <summary>
    /// Requests the event list, broadcast as GetRaceDataList, and closes the connecting prompt once
    /// the command coroutine has finished.
    /// </summary>
    public IEnumerator getRaceData() {
        UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_CONNECTING, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
        if (SRMGameClient.Singleton.m_clientState != SRMGameClient.ClientState.CONNECT &&
            SRMGameClient.Singleton.m_clientState != SRMGameClient.ClientState.DISCONNECT) {
            yield return new WaitForSeconds(m_wait_connect_server_time);
        }
        JSONObject cmd = new JSONObject(JSONObject.Type.OBJECT);
        cmd.AddField("cmd_type", "r_get_event");
        JSONObject cmd_data = new JSONObject(JSONObject.Type.OBJECT);
        cmd_data.AddField("client_ver", SRMobile.Singleton.Version);
        cmd.AddField("cmd_data", cmd_data);

        yield return StartCoroutine(Client.doCommand(dataHandlerFunc, cmd));
        UIProxy.Inst.Msg_ShowMsg(false, UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
    }

    /// <summary>
    /// Requests the weekly reward for a track; the reply is broadcast as GetWeekReward.
    /// </summary>
    public IEnumerator getWeekReward(string raceRoad) {
        UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_CONNECTING, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
        if (SRMGameClient.Singleton.m_clientState != SRMGameClient.ClientState.CONNECT &&
            SRMGameClient.Singleton.m_clientState != SRMGameClient.ClientState.DISCONNECT) {
            yield return new WaitForSeconds(m_wait_connect_server_time);
        }
        JSONObject cmd = new JSONObject(JSONObject.Type.OBJECT);
        cmd.AddField("cmd_type", "r_receive_reward");
        JSONObject cmd_data = new JSONObject(JSONObject.Type.OBJECT);
        cmd_data.AddField("autodrome", raceRoad);
        cmd.AddField("cmd_data", cmd_data);
        yield return StartCoroutine(Client.doCommand(dataHandlerFunc, cmd));
    }

    /// <summary>
    /// Checks an event table's rank. The reply goes to the caller's callback, not to
    /// dataHandlerFunc.
    /// </summary>
    public IEnumerator checkEventRank(string event_table, ArkClient.DataHandler callback) {
        if (SRMGameClient.Singleton.m_clientState != SRMGameClient.ClientState.CONNECT &&
            SRMGameClient.Singleton.m_clientState != SRMGameClient.ClientState.DISCONNECT) {
            yield return new WaitForSeconds(m_wait_connect_server_time);
        }

        JSONObject cmd = new JSONObject(JSONObject.Type.OBJECT);
        cmd.AddField("cmd_type", "r_check_event_rank");
        JSONObject cmd_data = new JSONObject(JSONObject.Type.OBJECT);
        cmd_data.AddField("table", event_table);
        cmd.AddField("cmd_data", cmd_data);

        yield return StartCoroutine(Client.doCommand(callback, cmd));
    }

    /// <summary>
    /// Sends r_update_reward. dataHandlerFunc has no branch for this type, so only its common
    /// checks apply.
    /// </summary>
    public IEnumerator updateReward(string event_table) {
        if (SRMGameClient.Singleton.m_clientState != SRMGameClient.ClientState.CONNECT &&
            SRMGameClient.Singleton.m_clientState != SRMGameClient.ClientState.DISCONNECT) {
            yield return new WaitForSeconds(m_wait_connect_server_time);
        }

        JSONObject cmd = new JSONObject(JSONObject.Type.OBJECT);
        cmd.AddField("cmd_type", "r_update_reward");
        JSONObject cmd_data = new JSONObject(JSONObject.Type.OBJECT);
        cmd_data.AddField("table", event_table);
        cmd.AddField("cmd_data", cmd_data);

        yield return StartCoroutine(Client.doCommand(dataHandlerFunc, cmd));
    }

    /// <summary>
    /// Requests the ghost of the racer at rank on stageName. When disconnected it shows the no
    /// internet prompt and stops. The reply is handled by dataHandler_CommandDownload.
    /// </summary>
    public IEnumerator downloadGhostData(int rank, string stageName, int i) {
        Debuger.Log("!!!!!!!!downloadGhostData stageName: " + stageName);
        if (m_clientState == ClientState.DISCONNECT) {
            UILogicPromptMsg.OnConfirm = ConfirmNoInternetInfo;
            UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_NO_INTERNET, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
            yield break;
        }

        if (SRMGameClient.Singleton.m_clientState != SRMGameClient.ClientState.CONNECT &&
            SRMGameClient.Singleton.m_clientState != SRMGameClient.ClientState.DISCONNECT) {
            yield return new WaitForSeconds(m_wait_connect_server_time);
        }

        JSONObject cmd = new JSONObject(JSONObject.Type.OBJECT);
        cmd.AddField("cmd_type", "r_download_new");
        JSONObject cmd_data = new JSONObject(JSONObject.Type.OBJECT);
        cmd_data.AddField("rank", rank);
        cmd_data.AddField("autodrome", stageName);
        cmd.AddField("cmd_data", cmd_data);
        index = i;

        Debuger.Log("Send cmd : " + cmd.str);
        yield return StartCoroutine(Client.doDownloadBinary(dataHandler_CommandDownload, cmd));
    }



    /// <summary>
    /// Shared confirm callback for the no internet prompts: it closes the prompt and sends the menu
    /// to the main menu state.
    /// </summary>
    private void ConfirmNoInternetInfo(bool isConfirm) {
        UILogicPromptMsg.OnConfirm = null;
        UIProxy.Inst.Msg_ShowMsg(false, UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
        MenuCore.Singleton.GoToState(MenuCore.State.MainMenu, 0);
    }

    /// <summary>
    /// Ghost download reply. It fails on null data, an expired token (after starting a refresh) or
    /// a transport error. When all required fields are present, it adds one rival and that rival's
    /// two ghost URLs.
    /// </summary>
    void dataHandler_CommandDownload(string ark_type, int ark_status, JSONObject ark_data, string serialNum, string errorMsg) {
        if (ark_data == null) {
            requestSccess = false;
            return;
        }
        Debuger.Log("Ark_data : " + ark_data.str);
        if (ark_data.ToString().Contains("Error: Token has expired on")) {
            Debuger.LogWarning("Refresh!!");
            Refresh();
            requestSccess = false;
            return;
        }
        if (errorMsg != null) {
            Debuger.LogError(String.Format("Error Type: {0}\nMessage: {1}", ark_type, errorMsg));
            requestSccess = false;
            return;
        }

        GUIMessageText("doCommand:" + ark_data.print());
        JSONObject cmd_data = ark_data.GetField("cmd_data");
        // If any of the six fields is missing, nothing is added and no failure is recorded.
        if (cmd_data.HasField("ghost_car_dat") &&
            cmd_data.HasField("ghost_car_header") &&
            cmd_data.HasField("md5_ghost_car_dat") &&
            cmd_data.HasField("md5_ghost_car_header") &&
            cmd_data.HasField("nick_name") &&
            cmd_data.HasField("role")) {
            PlayerRunTimeData.RivalData rival = new PlayerRunTimeData.RivalData();
            rival.nick_name = cmd_data.GetField("nick_name").str;
            // When the ghost is the player's own, a random default rival name replaces the
            // player's nickname. Random.Range with int bounds excludes the upper bound, so with 5
            // names the index is 0 to 4.
            if (cmd_data.GetField("ark_id").str == SingletonClass<PlayerData2>.Singleton.ArkId) {
                rival.nick_name = SingletonClass<GameConfig>.Singleton.RaceRival.DefaultRivalName[UnityEngine.Random.Range(0, SingletonClass<GameConfig>.Singleton.RaceRival.DefaultRivalName.Length)];
            }
            rival.role = (int)cmd_data.GetField("role").n;
            Debuger.LogError("SRMGameClient 1242");
            SingletonClass<PlayerRunTimeData>.Singleton.RivalsData.Add(rival);

            string ghostDataFileURL = cmd_data.GetField("ghost_car_dat").str;
            string ghostHeaderFileURL = cmd_data.GetField("ghost_car_header").str;
            // The data URL and the header URL are appended together, so the two lists keep
            // matching positions.
            SingletonClass<PlayerRunTimeData>.Singleton.ghostDataURLs.Add(ghostDataFileURL);
            SingletonClass<PlayerRunTimeData>.Singleton.ghostHeaderDataURLs.Add(ghostHeaderFileURL);

            string ghostDataFileMd5 = cmd_data.GetField("md5_ghost_car_dat").str;
            string ghostHeaderFileMd5 = cmd_data.GetField("md5_ghost_car_header").str;

            Debuger.Log(ark_type + "(" + ark_status + ")");
        }
    }

    /// <summary>
    /// Downloads the stage package and, when it is a zip, unzips it into persistent data, either
    /// now or later from the main menu. On success it marks all stages downloaded and grants the
    /// one-time download reward; on failure it shows the no internet prompt.
    /// </summary>
    public IEnumerator downloadStageData() {
        if (stage_downloading) {
            yield break;
        }
        stage_downloading = true;
        bool bDownloadSuccess = false;

        // url is built before backslashes become slashes. The replacement is stored back into the
        // field, so it applies to the save path now and to the URL on later calls.
        var url = m_stageDataServerURL + m_stageDataPackageName;
        m_stageDataPackageName = m_stageDataPackageName.Replace("\\", "/");
        Debuger.Log(url);
        // A null handle means the download never started. The flag is cleared so a later call can
        // try again.
        var abh = Singleton<AssetBundleDownloader>.Instance.Download(url, m_stageDataPackageName, string.Empty);
        if (abh == null) {
            Debuger.LogError("Assetbundle load error");
            stage_downloading = false;
            yield break;
        }

        // Progress goes to the prompt as a whole percentage; for example, 0.456 gives 45.6, which
        // the int cast cuts to 45.
        while (!abh.IsDone) {
            UIProxy.Inst.Msg_UpdateDownloadingRate((int)(abh.Progress * 100f));
            Debug.Log("loading......" + (abh.Progress * 100f));
            yield return null;
        }
        if (abh.Error == null) {
            // zip method
            if (m_stageDataPackageName.Contains(".zip")) {
                // delay unzip function if is playing race
                if (SingletonClass<GameMgr>.Singleton.GameState != GameMgr.State.Non) {
                    // delay unzip to main menu
                    SingletonMonoBehaviour<SRMobile>.Singleton.m_needUnZip = true;
                }
                else {
                    // Unzips into the persistent data root, sets every download flag, grants the
                    // one-time reward, then broadcasts StageDataDownloadDone. Listeners therefore
                    // see the flags and reward already applied.
                    CompressFile.UnZipFile(Application.persistentDataPath + m_stageDataPackageName, Application.persistentDataPath, string.Empty);
                    for (int i = 0; i < SingletonClass<PlayerData2>.Singleton.DownloadFlags.Length; i++) {
                        SingletonClass<PlayerData2>.Singleton.SetDownloadFlag(i, true);
                    }
                    GetDownloadReward();
                    Messenger.Broadcast("StageDataDownloadDone");
                }
            }
            // A deferred unzip also counts as a success, as does a package that is not a zip.
            bDownloadSuccess = true;
        }
        else {
            // Error Msg
            bDownloadSuccess = false;
        }
        // Releases the downloader handle after the error check and before any prompt changes.
        abh.UnLoad(false);
        if (message_show) {
            UIProxy.Inst.Msg_ShowMsg(false, UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
            message_show = false;
        }

        // The failure prompt needs MenuCore, because its confirm callback sends the menu to the
        // main menu state.
        if (!bDownloadSuccess &&
            MenuCore.Singleton != null) {
            UILogicPromptMsg.OnConfirm = ConfirmNoInternetInfo;
            UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_NO_INTERNET, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
        }

        // Cleared on every path that gets past the null handle check.
        stage_downloading = false;
    }

    /// <summary>
    /// Confirm callback of the download question. It closes the question and, if accepted, opens
    /// the downloading prompt and starts the download. Confirming during the download runs
    /// CancelDownloadStageData, which only hides the prompt while the coroutine keeps running.
    /// </summary>
    public void CheckDownloadStageData(bool isDownload) {
        UILogicPromptMsg.OnConfirm = null;
        UIProxy.Inst.Msg_ShowMsg(false, UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
        if (isDownload) {
            int rate = 0;
            SingletonMonoBehaviour<MenuSound>.Singleton.playAudioSource("ButtonEnter");
            UILogicPromptMsg.OnConfirm = CancelDownloadStageData;
            UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_DOWNLOADING, rate.ToString(), string.Empty, string.Empty, string.Empty, string.Empty);
            message_show = true;
            StartCoroutine(downloadStageData());
        }
    }

    /// <summary>
    /// Confirm callback of the update prompt. If accepted, it opens the downloading prompt and
    /// starts downloadUpdateAPK; if declined, the main menu may show the update again later.
    /// </summary>
    public void CheckUpdateGame(bool isDownload) {
        UILogicPromptMsg.OnConfirm = null;
        UIProxy.Inst.Msg_ShowMsg(false, UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
        if (isDownload) {
            int rate = 0;
            if (MenuSound.Singleton != null) {
                SingletonMonoBehaviour<MenuSound>.Singleton.playAudioSource("ButtonEnter");
            }
            // During the download, a confirm calls this method again with the user's choice.
            UILogicPromptMsg.OnConfirm = CheckUpdateGame;
            UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_DOWNLOADING, rate.ToString(), string.Empty, string.Empty, string.Empty, string.Empty);
            // The coroutine is started by its name as a string, so renaming downloadUpdateAPK
            // would stop this call from finding it.
            StartCoroutine("downloadUpdateAPK");
        }
        else {
            SingletonClass<PlayerRunTimeData>.Singleton.m_hasMainMenuUpdateShown = false;
        }
    }

    private void CancelDownloadStageData(bool isCancel) {
        UIProxy.Inst.Msg_ShowMsg(false, UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
        UILogicPromptMsg.OnConfirm = null;
    }

    /// <summary>
    /// Requests _num rivals near a rank on a track and clears m_IsGetRivalFinished, which the
    /// r_get_rival branch sets again once RivalsData is rebuilt.
    /// </summary>
    public IEnumerator GetRivalInfo(int _rank, string _track, int _num) {
        SingletonClass<PlayerRunTimeData>.Singleton.m_IsGetRivalFinished = false;
        if (_rank == 0) {
            // A rank of 0 means a random rank. Random.Range with int bounds excludes the maximum,
            // so a MaxRankNumber of 100 gives 1 to 99.
            _rank = UnityEngine.Random.Range(1, SingletonClass<PlayerRunTimeData>.Singleton.MaxRankNumber);
        }
        JSONObject cmd = new JSONObject(JSONObject.Type.OBJECT);
        cmd.AddField("cmd_type", "r_get_rival");
        JSONObject cmd_data = new JSONObject(JSONObject.Type.OBJECT);
        cmd_data.AddField("rank", _rank);
        cmd_data.AddField("autodrome", _track);
        cmd_data.AddField("rival_no", _num);
        cmd.AddField("cmd_data", cmd_data);
        yield return StartCoroutine(Client.doCommand(dataHandlerFunc, cmd));
    }

    /// <summary>
    /// Asks for the ghost URLs of the given rivals. Each rival becomes an object holding only its
    /// ark_id, sent together with the track and the scene of the current race.
    /// </summary>
    public IEnumerator GetRivalDataUrl(List<PlayerRunTimeData.RivalData> _rivals, string _track) {
        JSONObject cmd = new JSONObject(JSONObject.Type.OBJECT);
        cmd.AddField("cmd_type", "r_get_rival_ghost");
        JSONObject cmd_array = new JSONObject(JSONObject.Type.ARRAY);
        for (int i = 0; i < _rivals.Count; i++) {
            JSONObject rivals = new JSONObject(JSONObject.Type.OBJECT);
            rivals.AddField("ark_id", _rivals[i].ark_id);
            cmd_array.Add(rivals);
        }
        JSONObject cmd_data = new JSONObject(JSONObject.Type.OBJECT);
        cmd_data.AddField("autodrome", _track);
        cmd_data.AddField("scene", SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.m_ServerRaceContents.GetCurRaceContent().m_Race.m_Scene);
        cmd_data.AddField("rivals", cmd_array);
        cmd.AddField("cmd_data", cmd_data);
        yield return StartCoroutine(Client.doCommand(dataHandlerFunc, cmd));
    }

    /// <summary>
    /// One-time reward for downloading the stage data. The flag is set before the coins and
    /// diamonds are added and saved, so repeated downloads grant it only once.
    /// </summary>
    public void GetDownloadReward() {
        if (SingletonClass<PlayerData2>.Singleton.HasGetDownloadReward) {
            return;
        }
        SingletonClass<PlayerData2>.Singleton.HasGetDownloadReward = true;
        SingletonClass<PlayerData2>.Singleton.Coin += 10000;
        SingletonClass<PlayerData2>.Singleton.Diamond += 3;
        SingletonClass<PlayerData2>.Singleton.Save();
        SingletonClass<GamePlayRecorder>.Singleton.RecordMoneyGainFromGlobalContest(10000);
        SingletonClass<GamePlayRecorder>.Singleton.RecordDiamondGainFromGlobalContest(3);
    }

    /// <summary>
    /// Confirm callback that only closes the prompt and clears itself.
    /// </summary>
    private void CloseMsgWindow(bool b) {
        UIProxy.Inst.Msg_ShowMsg(false, UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
        UILogicPromptMsg.OnConfirm = null;
    }

    /// <summary>
    /// Forces a fresh handshake and polls each frame until it reaches CONNECT, then asks whether a
    /// month card can be bought. The reply is broadcast as CheckCanBuyMonthCard only when it
    /// includes remain_seconds.
    /// </summary>
    public IEnumerator CheckCanBuyMonthCard() {
        // Setting DISCONNECT makes ReConnect take the getKey path, and getKey immediately sets
        // WAIT_GETKEY, so the loop below does not stop on this value.
        SRMGameClient.Singleton.m_clientState = SRMGameClient.ClientState.DISCONNECT;
        yield return StartCoroutine(SRMGameClient.Singleton.ReConnect(null));
        // The loop ends only after Update has driven the handshake, which happens only while
        // GameMgr's state is not Non. A DISCONNECT shows the no internet prompt and ends the
        // coroutine.
        while (true) {
            if (SRMGameClient.Singleton.m_clientState == SRMGameClient.ClientState.DISCONNECT) {
                UIProxy.Inst.Msg_ShowMsg(false, UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_NO_INTERNET, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                UILogicPromptMsg.OnConfirm = CloseMsgWindow;
                yield break;
            }
            else if (SRMGameClient.Singleton.m_clientState == SRMGameClient.ClientState.CONNECT) {
                UIProxy.Inst.Msg_ShowMsg(false, UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                break;
            }
            yield return null;
        }
        JSONObject cmd = new JSONObject(JSONObject.Type.OBJECT);
        cmd.AddField("cmd_type", "r_month_card_check");
        JSONObject cmd_data = new JSONObject(JSONObject.Type.OBJECT);
        // Reads the m_arkID field, not the ArkId property, so it sends whatever id has been cached
        // or set so far.
        cmd_data.AddField("ark_id", SRMGameClient.Singleton.m_arkID);
        cmd.AddField("cmd_data", cmd_data);
        yield return StartCoroutine(Client.doCommand(dataHandlerFunc, cmd));
    }

    /// <summary>
    /// Registers a month card for the cached id; the reply is broadcast as RegMonthCard.
    /// </summary>
    public IEnumerator regMonthCardReward() {
        UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_CONNECTING, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
        if (SRMGameClient.Singleton.m_clientState != SRMGameClient.ClientState.CONNECT &&
            SRMGameClient.Singleton.m_clientState != SRMGameClient.ClientState.DISCONNECT) {
            yield return new WaitForSeconds(m_wait_connect_server_time);
        }
        JSONObject cmd = new JSONObject(JSONObject.Type.OBJECT);
        cmd.AddField("cmd_type", "r_reg_month_card");
        JSONObject cmd_data = new JSONObject(JSONObject.Type.OBJECT);
        cmd_data.AddField("ark_id", SRMGameClient.Singleton.m_arkID);
        cmd.AddField("cmd_data", cmd_data);
        yield return StartCoroutine(Client.doCommand(dataHandlerFunc, cmd));
    }

    /// <summary>
    /// Claims the month card gift. The reply is broadcast as GetMonthCardReward only when it
    /// includes received.
    /// </summary>
    public IEnumerator getMonthCardReward() {
        UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_CONNECTING, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
        if (SRMGameClient.Singleton.m_clientState != SRMGameClient.ClientState.CONNECT &&
            SRMGameClient.Singleton.m_clientState != SRMGameClient.ClientState.DISCONNECT) {
            yield return new WaitForSeconds(m_wait_connect_server_time);
        }
        JSONObject cmd = new JSONObject(JSONObject.Type.OBJECT);
        cmd.AddField("cmd_type", "r_get_month_gift");
        JSONObject cmd_data = new JSONObject(JSONObject.Type.OBJECT);
        cmd_data.AddField("ark_id", SRMGameClient.Singleton.m_arkID);
        cmd.AddField("cmd_data", cmd_data);
        yield return StartCoroutine(Client.doCommand(dataHandlerFunc, cmd));
    }

    /// <summary>
    /// Fetches the stored phone number. The reply goes to ChangePhoneCallback, and no connection
    /// wait or prompt is used.
    /// </summary>
    public IEnumerator getPhone() {
        JSONObject cmd = new JSONObject(JSONObject.Type.OBJECT);
        cmd.AddField("cmd_type", "r_get_phone");
        JSONObject cmd_data = new JSONObject(JSONObject.Type.OBJECT);
        cmd_data.AddField("d", "d");
        cmd.AddField("cmd_data", cmd_data);
        yield return StartCoroutine(Client.doCommand(ChangePhoneCallback, cmd));
    }

    /// <summary>
    /// Resets the month card date; it does nothing when disconnected. The reply is broadcast as
    /// CancelMonthCard.
    /// </summary>
    public IEnumerator CancelMonthCard() {
        if (m_clientState == ClientState.DISCONNECT) {
            yield break;
        }


        UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_CONNECTING, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
        if (SRMGameClient.Singleton.m_clientState != SRMGameClient.ClientState.CONNECT &&
            SRMGameClient.Singleton.m_clientState != SRMGameClient.ClientState.DISCONNECT) {
            yield return new WaitForSeconds(m_wait_connect_server_time);
        }
        JSONObject cmd = new JSONObject(JSONObject.Type.OBJECT);
        cmd.AddField("cmd_type", "r_reset_month_date");
        JSONObject cmd_data = new JSONObject(JSONObject.Type.OBJECT);
        cmd_data.AddField("ark_id", SRMGameClient.Singleton.m_arkID);
        cmd.AddField("cmd_data", cmd_data);
        yield return StartCoroutine(Client.doCommand(dataHandlerFunc, cmd));
    }

    /// <summary>
    /// Sends the phone number to the profile UI. The value is taken by position, as the second
    /// field of ark_data, with any double quotes removed.
    /// </summary>
    void ChangePhoneCallback(string ark_type, int ark_status, JSONObject ark_data, string serialNum, string errorMsg) {
        if (errorMsg != null) {
            Debug.Log("get phone error:" + errorMsg.ToString());
        }
        else {
            JSONObject _cmd_data = new JSONObject(ark_data.GetField("cmd_data"));
            Debug.Log(ark_data);
            UIProxy.Inst.Profile_SetPhoneNumber(ark_data[1].str.Replace("\"", string.Empty));
        }

    }

    /// <summary>
    /// Marks the update prompt as shown before asking, so the main menu does not ask twice. The
    /// mark is undone when the reply failed, so a later visit can check again.
    /// </summary>
    public IEnumerator CheckUpdateVer() {
        SingletonClass<PlayerRunTimeData>.Singleton.m_hasMainMenuUpdateShown = true;
        JSONObject cmd = new JSONObject(JSONObject.Type.OBJECT);
        cmd.AddField("cmd_type", "r_check_ver");
        JSONObject cmd_data = new JSONObject(JSONObject.Type.OBJECT);
        // The client version string is sent as a float; for example, "1.33" becomes 1.33.
        cmd_data.AddField("version", float.Parse(SRMobile.Singleton.Version));
        cmd_data.AddField("bundleNo", SRMobile.Singleton.m_agentID);
        cmd.AddField("cmd_data", cmd_data);
        yield return StartCoroutine(Client.doCommand(dataHandlerFunc, cmd));
        if (!requestSccess) {
            SingletonClass<PlayerRunTimeData>.Singleton.m_hasMainMenuUpdateShown = false;
        }
    }

    /// <summary>
    /// Downloads the update package named by the version check and opens it from persistent data.
    /// It does nothing when no URL was stored, and every path that gets past that check clears
    /// m_hasMainMenuUpdateShown.
    /// </summary>
    public IEnumerator downloadUpdateAPK() {
        if (SingletonClass<PlayerRunTimeData>.Singleton.m_updateURL == string.Empty) {
            yield break;
        }

        bool bDownloadSuccess = false;
        // new Uri throws on text that is not an absolute URI, which ends the coroutine before the
        // download starts.
        System.Uri uri = new System.Uri(SingletonClass<PlayerRunTimeData>.Singleton.m_updateURL);
        // The last path segment becomes the local file name; for example, a path ending in
        // /files/app.apk gives "/app.apk".
        string apkName = "/" + uri.Segments[uri.Segments.Length - 1];
        Debuger.Log(SingletonClass<PlayerRunTimeData>.Singleton.m_updateURL + "  " + apkName);
        var abh = Singleton<AssetBundleManager>.Instance.Download(SingletonClass<PlayerRunTimeData>.Singleton.m_updateURL, apkName, string.Empty);
        if (abh == null) {
            Debuger.LogError("Assetbundle load error");
            SingletonClass<PlayerRunTimeData>.Singleton.m_hasMainMenuUpdateShown = false;
            yield break;
        }

        while (!abh.IsDone) {
            UIProxy.Inst.Msg_UpdateDownloadingRate((int)(abh.Progress * 100f));
            yield return null;
        }
        if (abh.Error == null) {
            bDownloadSuccess = true;
            // The saved package is opened by its local path under Application.persistentDataPath.
            Application.OpenURL(Application.persistentDataPath + apkName);
        }
        else {
            // Error Msg
            bDownloadSuccess = false;
        }
        abh.UnLoad(false);
        UIProxy.Inst.Msg_ShowMsg(false, UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);

        // A failed download shows the no internet prompt, whose confirm sends the menu to the main
        // menu state.
        if (!bDownloadSuccess) {
            UILogicPromptMsg.OnConfirm = ConfirmNoInternetInfo;
            UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_NO_INTERNET, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
        }

        SingletonClass<PlayerRunTimeData>.Singleton.m_hasMainMenuUpdateShown = false;
    }
}
