// The game's page of story stage cells of UILogicChallengeMenuStage, missing from src; written from its callers.
using UnityEngine;

/// <summary>
/// One page of stage cells on the story stage screen.
/// </summary>
[System.Serializable]
public class ChallengeMenuStageData
{
    [System.Serializable]
    public class StageCell
    {
        public UITimeLine mClick;
        public NGUISpriteChange mBossPic;
        public NGUISpriteChange mType;
        public NGUISpriteChange mScene;
        /// <summary>
        /// Star sprites, each with an NGUISpriteChange (0 lit, 1 unlit). Their parent holds the
        /// cell's BoxCollider.
        /// </summary>
        public UISprite[] mStars;
        public UILabel mConditionLabel;
        public UILabel m_SceneName;
        public UISprite mConditionCar;
        public GameObject mDownload;
    }

    public StageCell[] mStageCells;
}
