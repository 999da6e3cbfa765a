using UnityEngine;

/// <summary>
/// クエストを達成した際に獲得できるアイテムの値
/// </summary>
public class QuestConfig : ScriptableObject
{
	/// <summary>
	/// クエスト報酬のデータクラス
	/// クエスト条件はenum Questtype
	/// </summary>
	[System.Serializable]
	public class Quest
	{
	    public QuestType type;      // クエストの種別
        public string name;         //<! クエスト内容の説明
	    /// <summary>
	    /// x and y are the quest's numeric conditions; what they mean depends on type.
	    /// </summary>
	    public int x;               //<! クエスト条件がnumの場合、int型の条件値
        public int y;               //<! クエスト条件がnumの場合、int型の条件値
        public int coin;            //<! コイン報酬
	    public int heart;           //<! ダイヤ報酬
        /// <summary>
        /// The fields from here on are counts of each item given as reward.
        /// </summary>
        public int startAcc;
        public int accEnhance;
        public int increaseBoost;
        public int enhanceBoost;
        public int protectiveCover;
    }

    /// <summary>
    /// クエストリスト
    /// </summary>
    public Quest[] QuestList;

    /// <summary>
    /// クエスト数
    /// </summary>
    public int QuestNum { get { return QuestList.Length; } }
}
