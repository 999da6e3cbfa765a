/*
 * Holds inspector-edited tuning values as one ScriptableObject asset: screen effects for each
 * boost type, forces and timings for boost crashes, and settings for the overtake and landing
 * skills. The class has no methods. The nested serializable classes group related values so that
 * Unity shows and saves each group as one block inside the asset, and other code reads the fields
 * directly.
 */
using UnityEngine;

/// <summary>
/// Boost使用に対する効果とクラッシュの効果
/// </summary>
public class EffectConfig : ScriptableObject
{
	/// <summary>
	/// Each element of m_boostEffect is tagged with a boost type. The two fov values are the camera
	/// angles for the accelerating phase and the top-speed phase, and time0, time1 and timeReturn
	/// run as fade-in, hold and fade-out.
	/// </summary>
	[System.Serializable]
	public class BoostEffect
	{
		public string m_boostName;	//対応boostの名前
	    public Common.BoostType m_boostType;//対応boostの種類
		public Color m_boostColor;//boost効果の時、スプライト背景の色情報
		public float m_fov1;//加速段階の画面の張りの角度
		public float m_fov2;//最大速度に達した時の画面の張りの角度
		public float m_time0;//フェードインの時間
		public float m_time1;//表示する時間
		public float m_timeReturn;//フェードアウトの時間
	}
	public BoostEffect[] m_boostEffect;//boost効果の配列

	[System.Serializable]
	public class StreetCarCrashStuffs
	{
		public string m_streetCarType;		// 街乗り車種の名前
		/// <summary>
		/// Force and torque limits are stored as Vector2 pairs, so each limit carries two
		/// components; the code that applies them decides which component goes where.
		/// </summary>
		public Vector2 m_maxForce	= new Vector2(2000f, 500f);		// 街乗り車へのクラッシュ力の最大値
		public Vector2 m_maxTorque	= new Vector2(1000f, 500f);		// 街乗り車へのクラッシュトルクの最大値
		public float m_minRatio		= 0.5f;		// 最大速度に達するまでの倍率
	}

	[System.Serializable]
	public class AICrashStuffs
	{
	    public float m_AICrashForce = 1000f;	// 倒れている選手へのクラッシュ力
	    public float m_AICrashAddPos = 10f;		// 倒れている選手へのY軸修正値
	}

	[System.Serializable]
	public class BoostCrashStuffs
	{
		public StreetCarCrashStuffs[] m_streetCarCrashStuffs;		// 街乗り車のクラッシュ要素

		public AICrashStuffs m_AICrashStuffs;		// 走行中選手のクラッシュ要素

	    public float m_maxVelocity = 250f;			// クラッシュに必要な最小の速度（選手）
		public float m_crashTime = 1.5f;			// クラッシュの時間
		public float m_extendedTime = 1f;			// 転倒影響を受ける時間
	    public float m_extendedRadiusRatio = 2f;	// 転倒影響を受ける半径の倍率
	    public float m_resetTimeAfterCrash = 5f;	// 転倒影響を受けたあとにBoosからリセットする時間
	}
	public BoostCrashStuffs m_boostCrashStuffs;

	[System.Serializable]
	public class ThrillingOvertakeStuff
	{
		/// <summary>
		/// With the defaults, the skill lasts 3 seconds, adds 50 to velocity and doubles torque,
		/// and it stays active for 0.5 seconds after the effect display begins.
		/// </summary>
		public float m_duration = 3f;				// スキル継続時間[sec]
		public float m_enhancedVelocity = 50f;		// 速度増加量
		public float m_torqueRatio = 2f;			// トルク増加率
		public float m_fov1 = 80f;					// fov1
		public float m_fov2 = 90f;					// fov2
		public float m_distance = 5f;				// エフェクト表示までの距離[m]
		public float m_reservedTime = 0.5f;			// エフェクト表示中もスキルが効く時間[sec]
	}
	public ThrillingOvertakeStuff m_thrillingOvertake;

	[System.Serializable]
	public class LandingStuff
	{
		/// <summary>
		/// With the defaults, 300 degrees per second over at most 3 seconds allows up to 900
		/// degrees of rotation, and a separate cap limits the count to 50.
		/// </summary>
		public float m_rotationVelocity = 300f;		// 着地判定の回転速度[deg/sec]
		public float m_maxDuration = 3f;			// 着地判定のリミット時間[sec]
		public float m_maxRotationTimes = 50f;		// 着地判定の回転回数の上限
		public float m_enhancedVelocity = 50f;		// 速度増加量
		public float m_torqueRatio = 2f;			// トルク増加率
		public float m_fov1 = 80f;					// fov1
		public float m_fov2 = 90f;					// fov2
	}
	public LandingStuff m_landingStuff;

	//ブースト使用時に一定時間経過で、次の段階に移行する。
	public float boostBaseTime = 4f;
}
