/*
 * Builds and runs the quest list panel. When the panel is enabled, it draws one row per configured
 * quest in three passes: achieved but unclaimed quests first, then unfinished ones, then claimed
 * ones. It records in m_rowIdx which quest each row shows. Row widgets are set through UIProxy,
 * and quest state is read from PlayerData2. A "ClickRecieveBtn" listener, added on enable and
 * removed on disable, maps a clicked button back to its row and grants that quest's rewards
 * through GetReward.
 */
using UnityEngine;

public class QuestMenu : MonoBehaviour {

	/// <summary>
	/// Maps each 0-based display row to the quest index it shows. It is resized to QuestNum on
	/// every enable and filled by CreateRow.
	/// </summary>
	private int[] m_rowIdx;

	/// <summary>
	/// Counts panel refreshes since the last enable. OnEnable resets it to 0.
	/// </summary>
	private int counter;
	
	// Use this for initialization
    void Start() {

	}
	
	// Update is called once per frame
    void Update() {

        UIProxy.Inst.Quest_CancelScrollBarAutoResize();

        // Only the first three Update calls after enabling refresh the panel, when counter is 0, 1
        // and 2. After that, only the scroll bar call above runs.
        if (counter < 3) {
            UIProxy.Inst.Quest_RefreshThePanel();
            counter += 1;
        }
	}

    void OnEnable() {
        
        int num = SingletonClass<GameConfig>.Singleton.Quest.QuestNum;
        m_rowIdx = new int[num];

        SingletonMonoBehaviour<UIMenuUnit>.Singleton.QuestMenu.SetActive(true);

        UIProxy.Inst.Quest_SetAllMissionShow(num);

        // This pairs with RemoveListener in OnDisable, so one subscription exists while the menu
        // is active.
        Messenger.AddListener<GameObject>("ClickRecieveBtn", ClickRecieveBtn);

        counter = 0;

        // row advances across all three passes. The passes split quests into achieved-unclaimed,
        // unachieved-unclaimed and claimed, so each quest gets exactly one row and row ends at
        // num, within m_rowIdx.
        int totalAchieveNum = 0;
        int row = 0;

        //draw achieved-the-condition bars first (they are not got-reward) 
        for (int i = 0; i < num; i++) {
            if (SingletonClass<PlayerData2>.Singleton.Quest.IsAchieved(i) && !SingletonClass<PlayerData2>.Singleton.Quest.GotReward[i]) {
                CreateRow(i, row);
                totalAchieveNum += 1;
                row += 1;
            }
        }

        //secondly, to draw not-done and not-received bars
        for (int i = 0; i < num; i++) {

            // Quests already drawn in the first pass are skipped, so the else-if picks only quests
            // that are neither achieved nor claimed.
            if (SingletonClass<PlayerData2>.Singleton.Quest.IsAchieved(i) && !SingletonClass<PlayerData2>.Singleton.Quest.GotReward[i]) {
                continue;
            } else if (!SingletonClass<PlayerData2>.Singleton.Quest.GotReward[i]) {
                CreateRow(i, row);
                row += 1;
            }
        }

        //finally, draw the donw-but-received bars
        for (int i = 0; i < num; i++) {
            if (SingletonClass<PlayerData2>.Singleton.Quest.GotReward[i]) {
                totalAchieveNum += 1;
                CreateRow(i, row);
                row += 1;
            }
        }

        // totalAchieveNum counts pass-one and pass-three quests. For example, with 10 quests, 2
        // achieved-unclaimed and 3 claimed, the panel gets 5 of 10.
        UIProxy.Inst.Quest_SetTotalAchieveNum(totalAchieveNum, num);

        UIProxy.Inst.Quest_SetScrollViewCenterTo(0);
    }

    void OnDisable() {

        Messenger.RemoveListener<GameObject>("ClickRecieveBtn", ClickRecieveBtn);

        UIProxy.Inst.Quest_SetScrollViewCenterTo(0);

		SingletonMonoBehaviour<UIMenuUnit>.Singleton.QuestMenu.SetActive(false);
	}

    /// <summary>
    /// line is a 0-based row, while UIProxy rows are 1-based, hence every line + 1.
    /// </summary>
    void CreateRow(int questID, int line) {

        QuestConfig.Quest _q = SingletonClass<GameConfig>.Singleton.Quest.QuestList[questID];

        UIProxy.Inst.Quest_SetQuestContent(line + 1, _q.name);

        //enhance one of the prizes to drawn in right icon
        if (_q.coin > 0) {
            // Only the first positive reward in this order gets an icon. A quest with no positive
            // reward gets no reward info set.
            UIProxy.Inst.Quest_SetRewardInfo(line + 1, UILogicMissionPage.IconType.MONEY, _q.coin.ToString());
        } else if (_q.heart > 0) {
            UIProxy.Inst.Quest_SetRewardInfo(line + 1, UILogicMissionPage.IconType.HEART, _q.heart.ToString());
        } else if (_q.accEnhance > 0) {
            UIProxy.Inst.Quest_SetRewardInfo(line + 1, UILogicMissionPage.IconType.ACCELERATION_ENHANCED, _q.accEnhance.ToString());
        } else if (_q.enhanceBoost > 0) {
            UIProxy.Inst.Quest_SetRewardInfo(line + 1, UILogicMissionPage.IconType.BOOST_ENHANCED, _q.enhanceBoost.ToString());
        } else if (_q.increaseBoost > 0) {
            UIProxy.Inst.Quest_SetRewardInfo(line + 1, UILogicMissionPage.IconType.INCREASE_BOOST_COUNT, _q.increaseBoost.ToString());
        } else if (_q.startAcc > 0) {
            UIProxy.Inst.Quest_SetRewardInfo(line + 1, UILogicMissionPage.IconType.START_ACCELERATION, _q.startAcc.ToString());
        } else if (_q.protectiveCover > 0) {
            UIProxy.Inst.Quest_SetRewardInfo(line + 1, UILogicMissionPage.IconType.PROTECTIVE_COVER, _q.protectiveCover.ToString());
        }

        //determine the check box is checked or not
        if (SingletonClass<PlayerData2>.Singleton.Quest.GotReward[questID]) {
            // For a claimed quest, the checkbox is checked and the receive button is set with
            // true. An achieved, unclaimed quest gets false instead.
            UIProxy.Inst.Quest_SetCheckBox(line + 1, true);
            UIProxy.Inst.Quest_SetToReceiveBtn(line + 1, true);

        } else {
            UIProxy.Inst.Quest_SetCheckBox(line + 1, false);

            //determine whether the quest is completed
            if (SingletonClass<PlayerData2>.Singleton.Quest.IsAchieved(questID)) {
                // Unachieved quests show a progress bar of AchievedNum out of AchievedMax instead
                // of the button.
                UIProxy.Inst.Quest_SetToReceiveBtn(line + 1, false);
            } else {
                UIProxy.Inst.Quest_SetToProgressBar(line + 1);
                UIProxy.Inst.Quest_SetProgress(line + 1, SingletonClass<PlayerData2>.Singleton.Quest.AchievedNum[questID],
                                                        SingletonClass<PlayerData2>.Singleton.Quest.AchievedMax[questID]);
            }
        }

        // GetReward later reads this to turn a clicked row back into a quest index.
        m_rowIdx[line] = questID;
    }

    /// <summary>
    /// line is 0-based. The method returns with no effect if the row is out of range, already
    /// claimed or not achieved, so repeated clicks grant rewards once. Otherwise it adds every
    /// reward field, logs coins and items under recorder categories 0 to 4, marks the quest claimed
    /// and saves.
    /// </summary>
    void GetReward(int line) {

        if (line >= SingletonClass<GameConfig>.Singleton.Quest.QuestNum) {
            return;
        }

        int _idx = m_rowIdx[line];
        if (SingletonClass<PlayerData2>.Singleton.Quest.GotReward[_idx]) {
            return;
        }

        if (!SingletonClass<PlayerData2>.Singleton.Quest.IsAchieved(_idx)) {
            return;
        }

        SingletonMonoBehaviour<MenuSound>.Singleton.playAudioSource("GetReward");

        //give the reward
        QuestConfig.Quest _q = SingletonClass<GameConfig>.Singleton.Quest.QuestList[_idx];
        SingletonClass<PlayerData2>.Singleton.Coin += _q.coin;
        SingletonClass<GamePlayRecorder>.Singleton.RecordMoneyGainFromQuest(_q.coin);

        SingletonClass<PlayerData2>.Singleton.Heart  += _q.heart;
        SingletonClass<PlayerData2>.Singleton.Item.AccelerationEnhancedNum += _q.accEnhance;
        SingletonClass<PlayerData2>.Singleton.Item.IncreaseBoostCountNum += _q.increaseBoost;
        SingletonClass<PlayerData2>.Singleton.Item.BoostEnhancedNum += _q.enhanceBoost;
        SingletonClass<PlayerData2>.Singleton.Item.StartAccelerationNum += _q.startAcc;
        SingletonClass<PlayerData2>.Singleton.Item.ProtectiveCoverNum += _q.protectiveCover;
        SingletonClass<GamePlayRecorder>.Singleton.RecordItemGainFromQuest(0, _q.startAcc);
        SingletonClass<GamePlayRecorder>.Singleton.RecordItemGainFromQuest(1, _q.accEnhance);
        SingletonClass<GamePlayRecorder>.Singleton.RecordItemGainFromQuest(2, _q.increaseBoost);
        SingletonClass<GamePlayRecorder>.Singleton.RecordItemGainFromQuest(3, _q.enhanceBoost);
        SingletonClass<GamePlayRecorder>.Singleton.RecordItemGainFromQuest(4, _q.protectiveCover);
        
        // The flag is set before Save, so the saved data blocks a second grant.
        SingletonClass<PlayerData2>.Singleton.Quest.GotReward[_idx] = true;
        SingletonClass<PlayerData2>.Singleton.Save();
    }

    void ClickRecieveBtn(GameObject btn) {

        //due to the rigidbody of child of Content is NULL, we must determine the index by parent's name.
        string name = btn.transform.parent.parent.name.Replace("*t_", string.Empty);
        int n = 0;
        // If parsing fails, n stays 0 and the click does nothing.
        int.TryParse(name, out n);

        //due to the counter-begin starts from 1
        if (n > 0) {
            GetReward(n - 1);
            // The checkbox is checked even when GetReward returned early. n is used directly
            // because UIProxy rows are 1-based.
            UIProxy.Inst.Quest_SetCheckBox(n, true);
            UIProxy.Inst.TOP_RefreshTopMenuRedTip();
        }
    }
}
