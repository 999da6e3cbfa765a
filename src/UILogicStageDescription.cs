/*
 * Fills the stage description panel before a story stage with star goals and rewards, goal text,
 * title art and the scene picture. Init wires the next button and plays the entry animation.
 * Pressing next broadcasts "StoryNoteNextState" and plays the timeline of the button's parent.
 * ResetNextStepBtn rewinds that timeline.
 */
using UnityEngine;

public class UILogicStageDescription : UILogicBase
{
    [SerializeField]
    UILabel titleLab;
    [SerializeField]
    UILabel goalNoteLab;
    [SerializeField]
    UILabel goalTipLab;
    /// <summary>
    /// Goal and reward labels for each star tier, filled by SetRewardInfo.
    /// </summary>
    [SerializeField]
    Conditions conditions;
    [SerializeField]
    UILabel bonusLab;
    [SerializeField]
    GameObject nextBtn;
    [SerializeField]
    UITimeLine enterTL;
    [SerializeField]
    NGUISpriteChange m_titleTex;
    /// <summary>
    /// Two scene sprite holders; SetSceneTexture shows one and hides the other.
    /// </summary>
    [SerializeField]
    NGUISpriteChange[] scene;
    [SerializeField]
    GameObject m_MoneyStageLabel;

    [System.Serializable]
    class Conditions
    {
        public Condition oneStar;
        public Condition twoStar;
        public Condition threeStar;
    }
    [System.Serializable]
    class Condition
    {
        public UILabel goal;
        public UILabel rewardNum;
    }


    void OnEnable()
    {
        base.OnEnable();
    }

    void OnDisable()
    {
        base.OnDisable();
    }

    public void Init()
    {
        UIEventListener.Get(nextBtn).onClick = NextState;

        enterTL.GotoAndStop(0);
        enterTL.Play();

        // The UITimeLine for the next button's parent restarts from frame 0 along with the entry
        // timeline.
        UITimeLine tmp = UC.GetTimeLine(nextBtn.transform.parent);
        tmp.GotoAndStop(0);
        tmp.Play();
    }

    void NextState(GameObject button)
    {
        Messenger.Broadcast("StoryNoteNextState");

        UC.GetTimeLine(nextBtn.transform.parent).Play();
    }

    public void SetRewardInfo(string threeStarGoal, string threeStarReward, string twoStarGoal, string twoStarReward, string oneStarGoal, string oneStarReward, string goal, string tip, string threeStarsReward, string title, ChallengeType type)
    {
        conditions.threeStar.goal.text = threeStarGoal;
        conditions.threeStar.rewardNum.text = threeStarReward;

        conditions.twoStar.goal.text = twoStarGoal;
        conditions.twoStar.rewardNum.text = twoStarReward;

        conditions.oneStar.goal.text = oneStarGoal;
        conditions.oneStar.rewardNum.text = oneStarReward;

        goalNoteLab.text = goal;
        goalTipLab.text = tip;

        // The three-star bonus label hides once the current story already has three stars; a stage
        // at two stars still shows it.
        bonusLab.gameObject.SetActive(!(SingletonClass<PlayerData2>.Singleton.Storys[SingletonClass<PlayerRunTimeData>.Singleton.CurStoryIndex].Star == 3));

        bonusLab.text = threeStarsReward;
        titleLab.text = title;
        // The challenge type's integer value picks the title sprite.
        m_titleTex.ChangeSprite((int)type);
    }

    public void SetSceneTexture(int spriteId)
    {
        // Ids 0 to 3 go to the first holder; higher ids go to the second, shifted down by 4, so id
        // 6 shows sprite 2 there.
        if (spriteId < 4) //前四個場景
        {
            scene[0].gameObject.SetActive(true);
            scene[1].gameObject.SetActive(false);
            scene[0].ChangeSprite(spriteId);
        }
        else
        {
            spriteId -= 4;
            scene[0].gameObject.SetActive(false);
            scene[1].gameObject.SetActive(true);
            scene[1].ChangeSprite(spriteId);
        }
    }

    public void ResetNextStepBtn()
    {
        // Rewinds to frame 0 and stops, ready for Init or NextState to play it again.
        UC.GetTimeLine(nextBtn.transform.parent).GotoAndStop(0);
    }

    public void ShowMoneyStageLabel(bool isShow)
    {
        m_MoneyStageLabel.SetActive(isShow);
    }
}
