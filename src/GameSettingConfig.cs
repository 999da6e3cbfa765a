/*
 * Stores the motor rotation curve, m_AliRotateCurve and the boost-tips delay, all edited in the
 * inspector, in one ScriptableObject asset.
 */
using UnityEngine;

//! ゲーム設定クラス
//シーン遷移間でアニメーションが止まる不具合の対応のためにアニメーションカーブのみパラメータ化して調整する
public class GameSettingConfig : ScriptableObject
{
	[System.Serializable]
	//! ゲーム設定データ
	public class GameSetting
	{
		public AnimationCurve m_motorRotateCurve;			//!< モーターの回転アニメーションカーブ
		public AnimationCurve m_AliRotateCurve;				//!< ありの回転アニメーションカーブ
	}
	
	public GameSetting m_setting;			//!< ゲーム設定

	public float m_ShowBoostTipsDelay;
}
