/*
 * Holds pairs of a game title and its failure note as an inspector-edited array in a
 * ScriptableObject asset.
 */
using UnityEngine;

//! ゲーム失敗時注釈設定クラス
public class GameFailExplanationConfig : ScriptableObject
{
	[System.Serializable]
	//! ゲーム失敗時注釈データ
	public class GameFailExplanation
	{
		public string m_gameTitle;			//!< タイトル名
		public string m_failExplanation;	//!< 注釈
	}
	
	public GameFailExplanation[] m_gameFailExplanation;	//!< ゲーム失敗時の注釈配列
}
