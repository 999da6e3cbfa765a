/*
 * Handles the month-card purchase and daily-reward flow by reacting to Messenger events, which are
 * registered only while the component is enabled. A purchase check reads the server's remaining
 * seconds and either starts a direct purchase or shows a prompt; the purchase result comes back as
 * SuccessBuyMonthCard. A successful purchase and RegMonthCard each start a coroutine on the
 * SRMGameClient singleton. GetMonthCardReward then records the card's times in PlayerData2 and
 * offers the daily diamonds. Prompts hand their confirm handler to UILogicPromptMsg.OnConfirm, and
 * each handler clears it before doing its work.
 */
using System;
using System.Globalization;

public class MonthCardFlow : SingletonMonoBehaviour<MonthCardFlow> {
    /// <summary>
    /// Seconds in one day, 86400.
    /// </summary>
    const int m_DayToSec = 24 * 60 * 60;

	void OnEnable () {
        Messenger.AddListener<JSONObject>("CheckCanBuyMonthCard", CheckCanBuyMonthCard);
        Messenger.AddListener("RegMonthCard", RegMonthCard);
        Messenger.AddListener<bool>("SuccessBuyMonthCard", SuccessBuyMonthCard);
        Messenger.AddListener<JSONObject>("GetMonthCardReward", GetMonthCardReward);

        Messenger.AddListener("CancelMonthCard", CancelMonthCard);
    }

    /// <summary>
    /// Removes exactly the listeners OnEnable adds, with matching signatures, so a disabled
    /// component receives none of these events.
    /// </summary>
    void OnDisable () {
        Messenger.RemoveListener<JSONObject>("CheckCanBuyMonthCard", CheckCanBuyMonthCard);
        Messenger.RemoveListener("RegMonthCard", RegMonthCard);
        Messenger.RemoveListener<bool>("SuccessBuyMonthCard", SuccessBuyMonthCard);
        Messenger.RemoveListener<JSONObject>("GetMonthCardReward", GetMonthCardReward);

        Messenger.RemoveListener("CancelMonthCard", CancelMonthCard);
    }

    /// <summary>
    /// Without a CONNECT client state, only the no-internet prompt is shown. Example:
    /// remain_seconds 200000 is at most 259200 (three days), so the purchase starts; 300000 shows
    /// the cannot-continue prompt. The value is truncated to int before the comparison.
    /// </summary>
    private void CheckCanBuyMonthCard(JSONObject jo) {

        if(SingletonMonoBehaviour<SRMGameClient>.Singleton.m_clientState == SRMGameClient.ClientState.CONNECT) {
            int day = 0;
            day = (int)(jo.GetField("remain_seconds").n);
            Debuger.Log(day);
            if(day <= (m_DayToSec *3)) {

                // Buys the item at index 7 of the SMS pay list; the first argument names the event
                // that reports the result to SuccessBuyMonthCard.
                SingletonMonoBehaviour<PayCheckManager>.Singleton.DirectlyBuy(
                    "SuccessBuyMonthCard",
                    SingletonClass<GameConfig>.Singleton.SMSPay.m_items[7].m_name
                );
            }
            else {
                //tell user cant buy today.
                UILogicPromptMsg.OnConfirm = OnConfirmMsgBox;
                UIProxy.Inst.Msg_ShowMsg(
                    true,
                    UILogicPromptMsg.PromptMsg.MSG_CANT_BUY_MONTH_CARD_CONTINUE,
                    string.Empty,
                    string.Empty,
                    string.Empty,
                    string.Empty,
                    string.Empty
                );
            }
        }
        else {
            UILogicPromptMsg.OnConfirm = OnConfirmMsgBox;
            UIProxy.Inst.Msg_ShowMsg(
                true,
                UILogicPromptMsg.PromptMsg.MSG_NO_INTERNET,
                string.Empty,
                string.Empty,
                string.Empty,
                string.Empty,
                string.Empty
            );
        }
    }

    /// <summary>
    /// Shared confirm handler for both prompts in CheckCanBuyMonthCard; it ignores isConfirm, so
    /// either answer ends the same way.
    /// </summary>
    void OnConfirmMsgBox(bool isConfirm) {
        UILogicPromptMsg.OnConfirm = null;
        UIProxy.Inst.Msg_ShowMsg(
            false,
            UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH,
            string.Empty,
            string.Empty,
            string.Empty,
            string.Empty,
            string.Empty
        );
    }

    void SuccessBuyMonthCard(bool isSuccess) {
        if(isSuccess) {
            Debuger.Log("pay success Month card ");
            // The registration runs as a coroutine on SRMGameClient, so it is tied to that object
            // rather than to this component.
            SingletonMonoBehaviour<SRMGameClient>.Singleton.StartCoroutine(SingletonMonoBehaviour<SRMGameClient>.Singleton.regMonthCardReward());
        }
        else {
            Debuger.Log("pay fail Month card ");
        }
       
    }

    void RegMonthCard() {
        SingletonMonoBehaviour<SRMGameClient>.Singleton.StartCoroutine(SingletonMonoBehaviour<SRMGameClient>.Singleton.getMonthCardReward());
    }

    private void GetMonthCardReward(JSONObject jo) {
        string expireDate = jo.GetField("expire_date").str;
        DateTime expDate = new DateTime();
        // If parsing fails, TryParseExact leaves expDate as DateTime.MinValue, which the check
        // below then treats as expired.
        DateTime.TryParseExact(expireDate, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out expDate);

        // Only an unreceived reward gets a confirm prompt; the diamonds are granted in
        // OnConfirmGetMonthCardReward.
        if (jo.GetField("received").b == false) {
            UILogicPromptMsg.OnConfirm = OnConfirmGetMonthCardReward;
            UIProxy.Inst.Msg_ShowMsg(
                true,
                UILogicPromptMsg.PromptMsg.MSG_GET_MONTH_CARD_REWARD,
                string.Empty,
                string.Empty,
                string.Empty,
                string.Empty,
                string.Empty
            );
        } else {
            Debuger.Log("Had recieved today");
            UIProxy.Inst.Msg_ShowMsg(
                    false,
                    UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH,
                    string.Empty,
                    string.Empty,
                    string.Empty,
                    string.Empty,
                    string.Empty
                );
        }

        // The request time comes from the local clock. When it is already past the expiry, both
        // fields are set to the MaxValue/MinValue pair that CancelMonthCard also writes, marking
        // no active card.
        SingletonClass<PlayerData2>.Singleton.MonthCardRequestTime = DateTime.Now;
        SingletonClass<PlayerData2>.Singleton.MonthCardExpireTime = expDate;

        if (SingletonClass<PlayerData2>.Singleton.MonthCardRequestTime > SingletonClass<PlayerData2>.Singleton.MonthCardExpireTime) {
            SingletonClass<PlayerData2>.Singleton.MonthCardRequestTime = DateTime.MaxValue;
            SingletonClass<PlayerData2>.Singleton.MonthCardExpireTime = DateTime.MinValue;
        }
        SingletonClass<PlayerData2>.Singleton.Save();
        UIProxy.Inst.Pay_RefreshMonthCardInfo();
    }

    void OnConfirmGetMonthCardReward(bool b) {
        UILogicPromptMsg.OnConfirm = null;
        UIProxy.Inst.Msg_ShowMsg(
                    false,
                    UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH,
                    string.Empty,
                    string.Empty,
                    string.Empty,
                    string.Empty,
                    string.Empty
                );

        // Adds the per-day value of the first month-card item, saves locally, then uploads player
        // data through a coroutine on SRMGameClient.
        SingletonClass<PlayerData2>.Singleton.Diamond += SingletonClass<GameConfig>.Singleton.Pay.monthCardItem[0].items.goodsValuePerDay;

        SingletonClass<PlayerData2>.Singleton.Save();
        SingletonMonoBehaviour<SRMGameClient>.Singleton.StartCoroutine(SingletonClass<SnycPlayerData>.Singleton.Upload(false));
    }

    /// <summary>
    /// Writes the same no-card pair used for an expired card, saves, and refreshes the pay UI.
    /// </summary>
    private void CancelMonthCard() {
        SingletonClass<PlayerData2>.Singleton.MonthCardRequestTime = DateTime.MaxValue;
        SingletonClass<PlayerData2>.Singleton.MonthCardExpireTime = DateTime.MinValue;

        SingletonClass<PlayerData2>.Singleton.Save();
        UIProxy.Inst.Pay_RefreshMonthCardInfo();
    }
}
