using System;
using System.Collections;
using System.Net;
using System.IO;
using System.Security.Cryptography.X509Certificates;

using UnityEngine;
using P31RestKit;
#if UNITY_IOS
using UnityEngine.iOS;
#endif

public class SnycPlayerData : SingletonClass<SnycPlayerData>
{
	public string LastDate = string.Empty;
	private string dateYearMonDay = "--/--/--";
	private string dateHourMin = "-- --";
    public string downloadlink = string.Empty;
	
	private bool information = true;
	private bool error = false;

	private int TTL;

	private bool timeouted = false;
    
	private void confirm(bool confirm)
    {
		UILogicPromptMsg.OnConfirm = null;
		UIProxy.Inst.Msg_ShowMsg(false, UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
        RecheckGift();
	}	
	private void confirmAndGotoFirstNovice(bool confirm)
	{
		UILogicPromptMsg.OnConfirm = null;
		UIProxy.Inst.Msg_ShowMsg(false, UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
		GameMgr.Singleton.GoToMenuOrNovice();
		RecheckGift();
	}

    public IEnumerator first_login()
    {
        timeouted = false;
        yield return SRMGameClient.Singleton.StartCoroutine(Check());
        if (timeouted == true)
        {
            LastDate = string.Empty;
            downloadlink = string.Empty;
            GameMgr.Singleton.GoToMenuOrNovice();
            yield break;
        }

        if (LastDate==string.Empty)
        {
            UILogicPromptMsg.OnConfirm = null;
            UIProxy.Inst.Msg_ShowMsg(false, UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
            RecheckGift();
            GameMgr.Singleton.GoToMenuOrNovice();
            yield break;
        }

        UILogicPromptMsg.OnConfirm = select;
        UILogicPromptMsg.OnConfirmInt = select;

        ////////////
        UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_CLOUD_SELECT_INQUIRY, dateYearMonDay, dateHourMin, string.Empty, string.Empty, string.Empty);
        UIProxy.Inst.Msg_SetCloudButton(false, true);
    }

    private void first_confirm(bool confirm)
    {
        UILogicPromptMsg.OnConfirm = null;
        UIProxy.Inst.Msg_ShowMsg(false, UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
        if (confirm == true)
        {
            doDownloadUserData();
        }
    }

	private void select(bool selection)
	{
		UILogicPromptMsg.OnConfirm = null;
		UILogicPromptMsg.OnConfirmInt = null;
		UIProxy.Inst.Msg_ShowMsg(false, UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
        RecheckGift();
		GameMgr.Singleton.GoToMenuOrNovice();
	}

	private void select(int selection)
	{
		if (selection == 0)
		{
			UILogicPromptMsg.OnConfirm = ConfirmUplaod;
			UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_CLOUD_UPLOAD_INQUIRY, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
		}
		else if (selection == 1&&LastDate!=string.Empty)
		{
			UILogicPromptMsg.OnConfirm = ConfirmDownload;
			UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_CLOUD_DOWNLOAD_INQUIRY, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
		}
	}

	private void ConfirmDownload(bool confirm)
	{
		if (confirm == true)
		{
			UILogicPromptMsg.OnConfirm = null;
			UIProxy.Inst.Msg_ShowMsg(false, UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
            init();
            doDownloadUserData();
		}
		else
		{
			UILogicPromptMsg.OnConfirm = null;
			UIProxy.Inst.Msg_ShowMsg(false, UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
            RecheckGift();
            GameMgr.Singleton.GoToMenuOrNovice();

		}
	}

	private void ConfirmUplaod(bool confirm)
	{
		if (confirm == true)
		{
			UILogicPromptMsg.OnConfirm = null;
			UIProxy.Inst.Msg_ShowMsg(false, UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
			SRMGameClient.Singleton.StartCoroutine(Upload());
		}
		else
		{
			UILogicPromptMsg.OnConfirm = null;
			UIProxy.Inst.Msg_ShowMsg(false, UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);

		}
	}
	public IEnumerator flow()
	{
        timeouted = false;
		error = false;

        if (SRMGameClient.Singleton.m_clientState != SRMGameClient.ClientState.CONNECT)
        {
            yield return SRMGameClient.Singleton.StartCoroutine(SRMGameClient.Singleton.ReConnect(null));
        }

        yield return SRMGameClient.Singleton.StartCoroutine(Check());
        if (timeouted == true || error == true)
        {
            LastDate = string.Empty;
            downloadlink = string.Empty;
            UILogicPromptMsg.OnConfirm = confirm;
            UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_NO_INTERNET, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
            yield break;
        }

        UILogicPromptMsg.OnConfirm = select;
        UILogicPromptMsg.OnConfirmInt = select;
		
		////////////
		UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_CLOUD_SELECT_INQUIRY, dateYearMonDay, dateHourMin, string.Empty, string.Empty, string.Empty);
		if (LastDate==string.Empty)
		{
			UIProxy.Inst.Msg_SetCloudButton(true, false);
		}

	}
		
	
	private void init()
    {
        error = false;
        timeouted = false;
        TTL = 3;
	}

	public IEnumerator Check(bool show_message = true)
	{
		float start = Time.realtimeSinceStartup;
        while (SRMGameClient.Singleton.m_clientState != SRMGameClient.ClientState.CONNECT
			&& SRMGameClient.Singleton.m_clientState != SRMGameClient.ClientState.DISCONNECT)
        {
			if ((Time.realtimeSinceStartup-start) > 5)
			{
				timeouted = true;
				yield break;
			}
            yield return null;
        }

        if (SRMGameClient.Singleton.m_clientState != SRMGameClient.ClientState.CONNECT)
        {
            if (show_message)
            {
                ////display no network connect
                error = true;
                UILogicPromptMsg.OnConfirm = confirm;
                UIProxy.Inst.Msg_ShowMsg(false, UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_NO_INTERNET, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
            }
            yield break;
        }

        //clear data
        init();
		
		Timeouter func = new Timeouter(SRMGameClient.Singleton, "DownloadUserData", UserDataCheckFunc, 5);		
		yield return SRMGameClient.Singleton.StartCoroutine(func.start());
		if (func.done == false)
		{
			timeouted = true;
		}
		
	}
	public IEnumerator Upload(bool info = true)
	{
		information = info;
		init();
		
		Timeouter func = new Timeouter(SRMGameClient.Singleton, "UploadUserData", UserDataUploadFunc, 5, information);		
		yield return SRMGameClient.Singleton.StartCoroutine(func.start());
		if (func.done == false)
		{
			timeouted = true;
		}		
	}
	

	private void UserDataUploadFunc(string ark_type, int ark_status, JSONObject ark_data, string serialNum, string errorMsg)
	{
		if (timeouted == true)
		{
			if (information == true)
			{
                UILogicPromptMsg.OnConfirm = confirm;
				UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_CLOUD_UPLOAD_FAIL, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
			}
			return;
		}
		if (errorMsg!=null)
		{
			if (information==true)
			{
                UILogicPromptMsg.OnConfirm = confirm;
				UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_CLOUD_UPLOAD_FAIL, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
			}
		}
		else 
		{
            if (information == true)
            {
                UILogicPromptMsg.OnConfirm = confirm;
                UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_CLOUD_UPLOAD_SUCCESS, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
            }
		}
	}

    private void doDownloadUserData()
    {
		if (downloadlink==string.Empty)
		{
			UILogicPromptMsg.OnConfirm = confirm;
			UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_CLOUD_DOWNLOAD_FAIL, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);	
			RecheckGift();
			GameMgr.Singleton.GoToMenuOrNovice();
			return;
		}
        bool done = false;
		while (done == false && TTL > 0)
        {
			try
			{	
				WebClient client = new WebClient();
				byte[] response  = client.DownloadData(downloadlink.Replace("\"", string.Empty));
                File.WriteAllBytes(Application.persistentDataPath + "/tmp", response);					
                done = true;
			}
			catch (WebException ex)
            {
                Debuger.Log(ex);
				UILogicPromptMsg.OnConfirm = confirmAndGotoFirstNovice;
				UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_CLOUD_DOWNLOAD_FAIL, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty); 
				TTL--;
			}
		}
        if (done==false)
        {
            error = true;
			RecheckGift();
            return;
        }
		//
        bool[] downflags = new bool[PlayerData2.Singleton.DownloadFlags.Length];
        for (int i = 0; i < downflags.Length; ++i)
            downflags[i] = PlayerData2.Singleton.DownloadFlags[i];
        //
        if (PlayerData2.Singleton.Load(Application.persistentDataPath + "/tmp"))
        {
            for (int i = 0; i < downflags.Length; ++i)
                PlayerData2.Singleton.DownloadFlags[i] = downflags[i];
			PlayerData2.Singleton.Save();
			UILogicPromptMsg.OnConfirm = confirm;
			UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_CLOUD_DOWNLOAD_SUCCESS, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
        }
        else
        {
			UILogicPromptMsg.OnConfirm = confirm;
			UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_CLOUD_DOWNLOAD_FAIL, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty); 
            //
            PlayerData2.Singleton.Load(string.Empty);
        }
        //
        UIProxy.Inst.TOP_Init();
        UIProxy.Inst.TOP_SetMoney(PlayerData2.Singleton.Coin, -1);
        UIProxy.Inst.TOP_SetDiamond(PlayerData2.Singleton.Diamond, -1);
        UIProxy.Inst.TOP_SetStar(PlayerData2.Singleton.TotalStar);
        UIProxy.Inst.TOP_SetRentMotorTicket(PlayerData2.Singleton.RentMotorTicket, -1);
        UIProxy.Inst.TOP_SetCharPhoto(PlayerData2.Singleton.CurChar);
        Messenger.Broadcast("PlayerAddHeart", PlayerData2.Singleton.Heart, PlayerData2.Singleton.Heart);
		RecheckGift();
        PlayerData2.Singleton.HasDoneIngameNovice = true;
        PlayerRunTimeData.Singleton.m_hasDoneFisrtRaceNovice = true;
        GameMgr.Singleton.GoToMenuOrNovice();
    }

	private void UserDataCheckFunc(string ark_type, int ark_status, JSONObject ark_data, string serialNum, string errorMsg)
	{
		if (timeouted == true)
		{
			return;
		}
		if (errorMsg!=null||TTL<=0)
		{
			error = true;
		}
		else 
		{
			if (ark_data.HasField("cmd_data") && ark_data["cmd_data"].HasField("date"))
			{		
				if (ark_data["cmd_data"].ToString().Contains("token") == true)
                {
					SRMGameClient.Singleton.Refresh();
					return;
				}
				LastDate = ark_data["cmd_data"]["date"].ToString();
				downloadlink = ark_data["cmd_data"]["URL"].ToString();
				string[] tmp = LastDate.Trim('\"').Split(' ');
				if (tmp.Length >= 2)
				{
					dateYearMonDay = tmp[0].Replace('-', '/');
					string[] time = tmp[1].Split(':');
					if (time.Length >= 2)
					{
						dateHourMin = time[0] + " " + time[1];
					}
				}
			}
			else
			{
				if (ark_data.ToString().Contains("Error"))
                {
					SRMGameClient.Singleton.Refresh();
					error = true;
				    return;
				}
				LastDate = string.Empty;
				dateYearMonDay = "--/--/--";
				dateHourMin = "-- --";
			}
		}
	}

    void RecheckGift()
    {
        if (UIMenuUnit.Singleton!=null)
		UIMenuUnit.Singleton.GiftPackage.GetComponent<GiftManager>().CheckGift();
    }
}
