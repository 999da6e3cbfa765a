/*
 * Holds parameters per item level for the four item effects (start acceleration, acceleration
 * boost, protective cover and boost enhancement), with each PropsLevel entry bundling one value
 * set for all four.
 */
using UnityEngine;

/// <summary>
/// アイテムレベルに依存するパラメータを提供するScriptableObjectClass
/// </summary>
public class PropsLevelConfig : ScriptableObject
{
    /// <summary>
    /// プロパティの情報を提供するクラス、増減させたいときはLevel定数を気をつける
    /// </summary>
    [System.Serializable]
    public class PropsLevel
    {
        //! このレベルを使い始める条件
        public int usedCountLessThan;

        public StartAcceleration startAcceleration;
        public AccelerationEnhanced accelerationEnhanced;
        public ProtectiveCover protectiveCover;
        public BoostEnhanced boostEnhanced;
    }

    [System.Serializable]
    public class StartAcceleration
    {
        public float duration = 2.5f;		//<! 加速の継続時間（秒）
    }

    [System.Serializable]
    public class AccelerationEnhanced
    {
        public float torqueRatio = 1f;		//<! トルクを増加させる値
    }

    [System.Serializable]
    public class ProtectiveCover
    {
        /// <summary>
        /// The default PositiveInfinity is a duration that no finite elapsed time can reach.
        /// </summary>
        public float duration = float.PositiveInfinity;		//<! 結界の継続時間（無限大は、接触するまで残り続ける）
    }

    [System.Serializable]
    public class BoostEnhanced
    {
        public float upgradeBoostMaxVelocity = 20f;		//<! Boostで加算する最大速度
    }

    /// <summary>
    /// levelCount only sets the starting array size of one; the serialized asset can hold a
    /// different length, and each entry's usedCountLessThan marks when that entry starts to be
    /// used.
    /// </summary>
    private const int levelCount = 1;		// アイテムLvの数
	public PropsLevel[] propsLevel = new PropsLevel[levelCount];	// 各アイテムLvの値
}
