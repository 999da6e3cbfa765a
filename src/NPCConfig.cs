using UnityEngine;

//! NPC設定クラス
public class NPCConfig : ScriptableObject
{
	[System.Serializable]
	//! NPC設定データ
	public class NPC
	{
		public string npcName;	//<! NPCの名前

		/// <summary>
		/// These flags pick the voice and model type for the NPC.
		/// </summary>
		public bool isFemale;	//<! 女キャラならTRUE
		public bool isLoli;		//<! ロリキャラならTRUE
		public bool isTruck;	//<! トラックならTRUE
		public bool isBoss;	    //<! Bossならtrue
		
		public string npcFileName;					//!< モデルファイルの名前
		public string motorName;					//!< モデルファイルの名前
		public Color  motorColor;					//!< モデルに着色する色

		/// <summary>
		/// Distance at which the passing message is shown; the next field is the distance for being
		/// passed.
		/// </summary>
		public float PassingDistanceThreshold;		//!< プレイヤがNPCを抜く際のメッセージを出す距離
		public float PassedDistanceThreshold;		//!< プレイヤがNPCを抜かれる際のメッセージを出す距離
		/// <summary>
		/// These string arrays hold the lines spoken in each case.
		/// </summary>
		public string[] PassingMassage;				//!< プレイヤがNPCを抜く際のメッセージ
		public string[] PassedMassage;				//!< プレイヤがNPCを抜かれる際のメッセージ
	
		public string[] ApproachingMassage;			//<! NPCが接近して来た際のメッセージ

	}

	public NPC[] npc;	//!< NPC配列
}
