using UnityEngine;
using System.Collections.Generic;

//！どのステージ番号に対してどのロケーションを呼び出すかを記録する
/// <summary>
/// Stageに対する地形名、Sceneファイルの名前を記憶する
/// </summary>
public class StageSceneConfig : ScriptableObject 
{
	[System.Serializable]
	public class StageSceneInfo
	{
		/// <summary>
		/// StageSceneInfoを取得するためのKeyとして使用するステージの名前
		/// </summary>
		public string m_stage_name;	
		/// <summary>
		/// StageSceneInfoを取得するためのKeyとして使用するrace計春のステージ名
		/// </summary>
		public string m_stage_name_CS;	
		/// <summary>
		/// ロードするシーンの名前
		/// </summary>
		public string	m_scene_name;
		/// <summary>
		/// マネーマネーマネー用の報酬額
		/// </summary>
		public int		rewardMoney;
		/// <summary>
		/// マネーマネーマネー用の獲得額表示Obj
		/// </summary>
		public GameObject	m_sceneMoneyItems;
		/// <summary>
		/// マネーマネーマネー用のBoost使用回数表示Obj
		/// </summary>
		public GameObject	m_sceneBoostItems;
	}
	
	public List<StageSceneInfo>	m_info;
	/// <summary>
	/// List used on the ALI route.
	/// </summary>
	public List<StageSceneInfo>	m_info_ali;
	public GameObject m_sceneMoneyMoneyMoneyItems;
}
