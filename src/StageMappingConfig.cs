/*
 * Holds stage renumbering tables as data only: each StoryMap pairs a version threshold with
 * old-to-new stage number pairs, and the code that reads them applies them.
 */
using UnityEngine;

/// <summary>
/// Story最新アップデート時に各章の内容が変わった時に、Talkingのインデックスを必要に応じて差し替える
/// </summary>
public class StageMappingConfig : ScriptableObject
{
	[System.Serializable]
	public class StageMap
	{
		public int m_oldStage;		// 古い番号
		public int m_newStage;		// 新しい番号
	}
	[System.Serializable]
	public class StoryMap
	{
		public int m_lessThanVersion;		//!< 対象Storyの更新バージョンがm_lessThanVersion未満なら、マップを差し替える
		public StageMap[] m_stageMaps;		//!< マップの差し替え
	}
	
	public StoryMap[] m_storyMap;
}
