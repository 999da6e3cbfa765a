/*
 * Fetches the list of global race events from the game server and tracks the fetch in
 * m_RecieveRaceState. GetRaceData resets the state and contents, then sends the request. The reply
 * arrives separately through the "GetRaceDataList" message, whose handler fills and sorts
 * m_ServerRaceContents and marks it RECIEVED. CheckNewRace compares that result with the contents
 * saved locally.
 */
using System.Collections.Generic;
using System.Collections;
using System;

public class GlobalRaceReciever : SingletonMonoBehaviour<GlobalRaceReciever>
{
    public GlobalRaceContents m_ServerRaceContents;
    public DataRecieveState m_RecieveRaceState;
    public RaceRecord CurRaceRecord
    {
        // Requires m_ServerRaceContents to have been created by ResetGlobalRaceContentFromServer.
        get { return m_ServerRaceContents.CurRaceRecord; }
    }
    void OnEnable()
    {
        Messenger.AddListener<JSONObject>("GetRaceDataList", GetRaceDataList);
    }
    void OnDisable()
    {
        Messenger.RemoveListener<JSONObject>("GetRaceDataList", GetRaceDataList);
    }
    public void ResetGlobalRaceContentFromServer()
    {
        // The existing object is reused and cleared rather than replaced.
        if (m_ServerRaceContents == null)
            m_ServerRaceContents = new GlobalRaceContents();
        m_ServerRaceContents.Clear();
    }

    public IEnumerator GetRaceData()
    {
        // Set before the request because SendGetRaceDataRequest sends only from the UNRECIEVE
        // state.
        m_RecieveRaceState = DataRecieveState.UNRECIEVE;
        ResetGlobalRaceContentFromServer();
        yield return StartCoroutine(SendGetRaceDataRequest());
    }
    IEnumerator SendGetRaceDataRequest()
    {
        // need to recconect.
        if (SingletonMonoBehaviour<SRMGameClient>.Singleton.m_clientState == SRMGameClient.ClientState.DISCONNECT)
        {
            // Marking NETWORK_ERROR first means this call does not send the request, even if the
            // reconnect succeeds. The no-internet prompt appears after the reconnect attempt
            // finishes.
            m_RecieveRaceState = DataRecieveState.NETWORK_ERROR;
            yield return StartCoroutine(SingletonMonoBehaviour<SRMGameClient>.Singleton.ReConnect(null));
            UILogicPromptMsg.OnConfirm = ConfirmNoInternetInfo;
            UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_NO_INTERNET, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
        }

        if (m_RecieveRaceState == DataRecieveState.UNRECIEVE)
        {
            m_RecieveRaceState = DataRecieveState.RECIEVING;
            yield return StartCoroutine(SingletonMonoBehaviour<SRMGameClient>.Singleton.getRaceData());
        }
    }
    void ConfirmNoInternetInfo(bool isConfirm)
    {
        UILogicPromptMsg.OnConfirm = null;
        UIProxy.Inst.Msg_ShowMsg(false, UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
        // Leaves the current screen for the main menu unless it is already showing.
        if (SingletonMonoBehaviour<MenuCore>.Singleton.MenuState != MenuCore.State.MainMenu)
            SingletonMonoBehaviour<MenuCore>.Singleton.GoToState(MenuCore.State.MainMenu, 0f);
    }
    void GetRaceDataList(JSONObject jo)
    {
        // A "black" field takes precedence over any data in the reply and leaves the state at
        // DATA_ERROR.
        if (jo.HasField("black"))
        {
            Debuger.Log(" You are in black list!!!! ");
            UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_YOU_ARE_IN_BLACKLIST, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
            UILogicPromptMsg.OnConfirm = OnConfirmBlackList;
            m_RecieveRaceState = DataRecieveState.DATA_ERROR;
        }
        else
        {
            if (jo.HasField("server_time"))
            {
                // Stores the server time string together with the local clock at the moment of
                // receipt.
                SingletonClass<PlayerRunTimeData>.Singleton.m_ServerTime = jo.GetField("server_time").str;
                SingletonClass<PlayerRunTimeData>.Singleton.m_SystemTimeAtRaceMenu = DateTime.Now;
            }
            if (jo.HasField("event_list"))
            {
                ArrayList eventList = jo.GetField("event_list").list;

                // Entries are parsed only when the field's n is not -1, but the contents are
                // sorted and marked RECIEVED either way. A reply without "event_list" or "black"
                // leaves the state unchanged.
                if (jo.GetField("event_list").n != -1)
                {
                    for (int idx = 0; idx < eventList.Count; ++idx)
                    {
                        JSONObject p = (JSONObject)eventList[idx];
                        m_ServerRaceContents.GetRaceDataFromServer(p);
                    }
                }
                m_ServerRaceContents.m_RaceContents.Sort(new SortByRaceContentPriority());
                m_RecieveRaceState = DataRecieveState.RECIEVED;
            }
        }
    }
    void OnConfirmBlackList(bool isConfirm)
    {
        UIProxy.Inst.Msg_ShowMsg(false, UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
        UILogicPromptMsg.OnConfirm = null;
        if (isConfirm) SingletonMonoBehaviour<MenuCore>.Singleton.GoToState(MenuCore.State.MainMenu, 0.1f);
    }
    public bool CheckNewRace()
    {
        // Before a successful fetch this always answers false.
        if (m_RecieveRaceState == DataRecieveState.RECIEVED)
        {
            GlobalRaceContents ServerRaceContents = m_ServerRaceContents;
            GlobalRaceContents LoaclRaceContnet = GlobalRaceContents.Load();
            if (LoaclRaceContnet != null)
            {
                // With a local save, the answer is true only when some saved race is still on the
                // server and is flagged both not entered and new; the first match returns.
                foreach (RaceContent LocalRaceContent in LoaclRaceContnet.m_RaceContents)
                {
                    int Index = ServerRaceContents.HasRaceContent(LocalRaceContent.m_RankListID);
                    if (Index >= 0)
                        if (LocalRaceContent.m_IsNotEntered && LocalRaceContent.m_IsNew)
                            return true;
                }
                return false;
            }
            else
            {
                // Without a local save, any race from the server counts as new.
                if (ServerRaceContents.m_RaceContents.Count > 0)
                    return true;
                else return false;
            }
        }
        else
        {
            return false;
        }
    }
}
