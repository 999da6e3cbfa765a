/*
 * Shows one row for each daily mission, using config text and rewards and the player's saved
 * progress. Progress below the target shows a bar, progress equal to the target shows a receive
 * button, and progress above it shows a received tag. Claiming adds the reward, moves progress one
 * past the target so the row reads as received from then on, and saves. OnDisable resets the
 * receive handlers, and Init wires them again only for rows that can be claimed.
 */
using UnityEngine;

public class UILogicDailyMission : UILogicBase {
    public enum DailyMissionState
    {
        IN_PROGRESS,
        ACHEIVE,
        GOT
    }

    [System.Serializable]
    private class DailyMissionContent
    {
        [SerializeField]
        public UILabel m_description;
        [SerializeField]
        public GameObject m_progress;
        [SerializeField]
        public GameObject m_recieveBtn;
        [SerializeField]
        public GameObject m_recievedTag;
        [SerializeField]
        public NGUISpriteChange m_RewardSprite;
        [SerializeField]
        public UILabel m_value;

    }

    [SerializeField]
    private UITimeLine m_tlAll;
    [SerializeField]
    private DailyMissionContent[] m_contents;
    /// <summary>
    /// Mission configs from GameConfig, read by position; entry i belongs to m_contents[i] and to
    /// DailyMissionProgress[i].
    /// </summary>
    private DailyMissionConfig.DailyMission[] m_DailyMission;

    public void Init()
    {
        m_DailyMission = SingletonClass<GameConfig>.Singleton.DailyMission.m_dailyMission;
        InitAllContents();
        m_tlAll.GotoAndStop(0);
        m_tlAll.Play();

    }

    private void InitAllContents()
    {
        // The config and progress arrays need at least as many entries as m_contents.
        for (int i = 0; i < m_contents.Length; i++)
        {
            int progress = SingletonClass<PlayerData2>.Singleton.DailyMissionProgress[i];
            int maxProgress = m_DailyMission[i].m_maxValue;
            m_contents[i].m_description.text = m_DailyMission[i].m_discription;
            m_contents[i].m_RewardSprite.ChangeSprite((int)m_DailyMission[i].m_Reward.m_Type);
            m_contents[i].m_value.text = string.Format("{0}", m_DailyMission[i].m_Reward.m_Value);
            if (progress < maxProgress)
            {
                //进度条
                m_contents[i].m_recievedTag.SetActive(false);
                m_contents[i].m_recieveBtn.SetActive(false);
                m_contents[i].m_progress.SetActive(true);
                // Example: progress 3 of 5 fills 0.6 and reads "3/5". The float casts prevent
                // integer division.
                m_contents[i].m_progress.transform.FindChild("Normal").GetComponent<UISprite>().fillAmount =
                    (float)progress / (float)maxProgress;
                m_contents[i].m_progress.transform.FindChild("Label").GetComponent<UILabel>().text = progress.ToString() + "/" + maxProgress.ToString();
            }
            else if (progress == maxProgress)
            {
                //领取
                m_contents[i].m_recievedTag.SetActive(false);
                m_contents[i].m_progress.SetActive(false);
                m_contents[i].m_recieveBtn.SetActive(true);
                // Only rows in this state get the claim handler, so a row shown as received stays
                // inert after OnDisable sets UC.Wait.
                UIEventListener.Get(m_contents[i].m_recieveBtn.transform.FindChild("Receive").gameObject).onClick = GetReward;
            }
            else
            {
                //领取标志
                m_contents[i].m_recieveBtn.SetActive(false);
                m_contents[i].m_progress.SetActive(false);
                m_contents[i].m_recievedTag.SetActive(true);
            }
        }
    }

    private void GetReward(GameObject go)
    {
        SingletonMonoBehaviour<MenuSound>.Singleton.playAudioSource("ButtonEnter");
        Debuger.Log(go.transform.parent.parent.name);
        // The row index comes from the name of the button's grandparent, parsed as a number
        // counted from 1. Example: "2" gives row 1. A name that is not a number makes int.Parse
        // throw.
        int contentId = int.Parse(go.transform.parent.parent.name) -1;
        if (m_DailyMission[contentId].m_Reward.m_Type == DailyMissionConfig.RewardType.COIN)
        {
            SingletonClass<PlayerData2>.Singleton.Coin += m_DailyMission[contentId].m_Reward.m_Value;
        }
        else if (m_DailyMission[contentId].m_Reward.m_Type == DailyMissionConfig.RewardType.HEART)
        {
            SingletonClass<PlayerData2>.Singleton.Heart += m_DailyMission[contentId].m_Reward.m_Value;
        }
        // Pushing progress one past the target marks the mission as received, so the next
        // InitAllContents shows the tag and not the button again.
        SingletonClass<PlayerData2>.Singleton.DailyMissionProgress[contentId]++;
        SingletonClass<PlayerData2>.Singleton.Save();
        // Only toggles the three row objects and leaves the progress bar values as they were.
        SetDailyMissionUI(contentId, DailyMissionState.GOT);
    }

    private void OnEnable()
    {
        base.OnEnable();
    }
    private void OnDisable()
    {
        base.OnDisable();
        for (int i = 0; i < m_contents.Length; i++)
        {
            // Clears every row's claim handler, so only a new Init can wire one again.
            UIEventListener.Get(m_contents[i].m_recieveBtn.transform.FindChild("Receive").gameObject).onClick =  UC.Wait;
        }
    }
    private void SetDailyMissionUI(int missionId , DailyMissionState state)
    {
        if (state == DailyMissionState.IN_PROGRESS)
        {
            m_contents[missionId].m_recievedTag.SetActive(false);
            m_contents[missionId].m_recieveBtn.SetActive(false);
            m_contents[missionId].m_progress.SetActive(true);
        }
        else if (state == DailyMissionState.ACHEIVE)
        {
            m_contents[missionId].m_recievedTag.SetActive(false);
            m_contents[missionId].m_progress.SetActive(false);
            m_contents[missionId].m_recieveBtn.SetActive(true);
        }
        else
        {
            m_contents[missionId].m_recieveBtn.SetActive(false);
            m_contents[missionId].m_progress.SetActive(false);
            m_contents[missionId].m_recievedTag.SetActive(true);
        }
    }
}
