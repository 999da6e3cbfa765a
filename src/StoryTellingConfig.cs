/*
 * Stores narration scripts as four arrays of CShortTalking, one for each narration context. Each
 * entry ties a timing and a stage id to a list of NPC lines, and each line can hide a registered
 * NPC or show a speaker name.
 */
using UnityEngine;

//! ナレーション設定クラス
/*! 
コメントは遷移先のシーンを記述しています。
*/
public class StoryTellingConfig : ScriptableObject
{
	//! ナレーションの表示するタイミング
	public enum ShowTiming
	{
		IntoScene,	//!< ナレーションシーンに入った時(TopDash)
		Boss,		//!< Bossシーンに入った時(StageSelect)
		InGame,		//!< レース中に表示するナレーション(InGame)
		Novice, 	//!< 初めてロードした時(Tuto_GotoRace)
	}

	[System.Serializable]
	//! 喋るキャラクタの設定
	public class CNpcTalking
	{
		/// <summary>
		/// Defaults to 0, so an entry left unset refers to NPC id 0.
		/// </summary>
		public int			m_NpcID = 0;
		public bool			m_IsHideNpc;			// Scriptに登録されているNpcをOFFにするかどうか
		public string		m_NpcName;				// ナレーションでNpcの名前を表示する時に使用
		public string		m_Message;				// 喋る文章
	}

	[System.Serializable]
	/// ナレーション設定データ
	public class CShortTalking
	{
		public ShowTiming	m_Timing = ShowTiming.IntoScene;		// 上記タイミング一覧から指定
		public int			m_StageID = 0;							// 1からになります
		public CNpcTalking[]	m_NpcTalking;						// 会話する人リスト
	}
	
	public CShortTalking[] m_ShortTalking_BeginScene;	// 物語を始める前のナレーション
	public CShortTalking[] m_ShortTalking_Boss;			// ボスに対する台詞
	public CShortTalking[] m_ShortTalking_InGame;		// レース中の台詞
	public CShortTalking[] m_ShortTalking_NoviceGuide;	// チュートリアル台詞

}
