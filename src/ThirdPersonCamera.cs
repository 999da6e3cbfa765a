/*
 * Drives the main camera from a target transform for a third-person view. Start parents this
 * object under Camera.main and reads the vehicle's camera offset, clip planes, cull distances and
 * boost tuning from config singletons. SetTarget or Initialize must supply the target before the
 * first Update. Each frame, Update widens the field of view for boost, then for a thrilling
 * overtake, then for landing, in that order of priority, and otherwise eases it back. It adds
 * shakes on boost start and touchdown, then places the camera at an offset in the target's local
 * frame.
 */
using UnityEngine;

public class ThirdPersonCamera : MonoBehaviour {

    private int m_curViewRectID = 0;
    private Common.BoostType m_boostType;

    private Camera m_mainCamera = null;
    private Transform targetTrans_ = null;

    public Vector3 defaultCameraPos_ = new Vector3(3.0f, 1.8f, 0.0f);
    public Vector3 defaultCameraEuler_ = new Vector3(5.075779f, 270f, 0f);
    Quaternion defaultCameraRot_ = Quaternion.identity;

    public float fov_ = 75.23f;
    private float m_targetBoostFOV = 90.0f;
    private float m_targetBoostFOV2 = 110.0f;
    private float m_camSpeed = 100.0f;
    private float m_camSpeed2 = 2000.0f;
    private float m_camSpeedReturn = 5000.0f;
    private bool isBoostPre_ = false;
    private bool isJumpPre_ = false;
    public CameraShake cameraShaker_ = new CameraShake();
    private EffectConfig.ThrillingOvertakeStuff m_thrillingOvertake;
    private EffectConfig.LandingStuff m_landing;

    public void Initialize(Transform targetTrans) {
        SetTarget(targetTrans);
    }

    // The target we are following
    public void SetTarget(Transform targetTrans) { targetTrans_ = targetTrans; }

    // Use this for initialization
    void Start () {

		// The per-motor offset is added once to the inspector value and is applied in the target's
		// local space.
		defaultCameraPos_ += SingletonClass<GameConfig>.Singleton.Plaza.vehicleStuffs.region[SingletonClass<PlayerData2>.Singleton.CurMotor].motorCamPos;
        defaultCameraRot_ = Quaternion.Euler(defaultCameraEuler_);

        m_mainCamera = Camera.main;
		transform.parent = m_mainCamera.transform;

        m_mainCamera.fieldOfView = fov_;

        m_mainCamera.nearClipPlane = SingletonClass<StageData>.Singleton.CurScene.m_nearPlane;
        m_mainCamera.farClipPlane = SingletonClass<StageData>.Singleton.CurScene.m_farPlane;

        m_mainCamera.layerCullDistances = RenderDistanceMgr.getDistances(Common.getUnitySceneName(SRConfig.getInstance().CurScene));
        m_boostType = SingletonClass<GameConfig>.Singleton.Plaza.GetVehicle(SingletonClass<PlayerData2>.Singleton.CurMotor).boostType;
        if (SingletonClass<PlayerData2>.Singleton.Item.BoostEnhanced) {
            // An enhanced boost moves one step up the enum, so m_boostEffect needs an entry at
            // that next index.
            m_boostType = (Common.BoostType)((int)m_boostType + 1);
        }
        m_targetBoostFOV = SingletonClass<GameConfig>.Singleton.Effect.m_boostEffect[(int)m_boostType].m_fov1;
		m_targetBoostFOV2 = SingletonClass<GameConfig>.Singleton.Effect.m_boostEffect[(int)m_boostType].m_fov2;
		m_camSpeed = SingletonClass<GameConfig>.Singleton.Effect.m_boostEffect[(int)m_boostType].m_time0;
		m_camSpeed2 = SingletonClass<GameConfig>.Singleton.Effect.m_boostEffect[(int)m_boostType].m_time1;
		m_camSpeedReturn = SingletonClass<GameConfig>.Singleton.Effect.m_boostEffect[(int)m_boostType].m_timeReturn;

        m_thrillingOvertake = SingletonClass<GameConfig>.Singleton.Effect.m_thrillingOvertake;
        m_landing = SingletonClass<GameConfig>.Singleton.Effect.m_landingStuff;
    }
	
	// Update is called once per frame
	void Update () {

        bool isBoost = (PhysicsInterface.getBoostUIState(m_curViewRectID) == 2);
        if (isBoost) {
            if (!isBoostPre_) {
                cameraShaker_.Shake(0.03f, 3.0f);
            }
            // Below the first target the FOV snaps up to it; after that it moves toward the second
            // target by speed / m_camSpeed2 of the gap per frame, e.g. speed 100 with 2000 closes
            // 5%. Lerp clamps the fraction to 1, so at speed 2000 or more it jumps there.
            if (m_mainCamera.fieldOfView < m_targetBoostFOV) {
                m_mainCamera.fieldOfView = m_targetBoostFOV;
            }
            else {
                float rate = PhysicsInterface.getVel(0) / m_camSpeed2;
                m_mainCamera.fieldOfView = Mathf.Lerp(m_mainCamera.fieldOfView, m_targetBoostFOV2, rate);
            }
        }
        else if (SingletonClass<RaceData>.Singleton.m_isThrillingOvertake) {
            if (m_mainCamera.fieldOfView < m_thrillingOvertake.m_fov1) {
                m_mainCamera.fieldOfView = m_thrillingOvertake.m_fov1;
            }
            else {
                float rate = PhysicsInterface.getVel(0) / m_camSpeed2;
                m_mainCamera.fieldOfView = Mathf.Lerp(m_mainCamera.fieldOfView, m_thrillingOvertake.m_fov2, rate);
            }
        }
        else if (SingletonClass<RaceData>.Singleton.m_isLanding) {
            if (m_mainCamera.fieldOfView < m_landing.m_fov1) {
                m_mainCamera.fieldOfView = m_landing.m_fov1;
            }
            else {
                float rate = PhysicsInterface.getVel(0) / m_camSpeed2;
                m_mainCamera.fieldOfView = Mathf.Lerp(m_mainCamera.fieldOfView, m_landing.m_fov2, rate);
            }
        }
        else {
            // With no effect active, the FOV returns to fov_ by speed / m_camSpeedReturn per
            // frame, e.g. 1% at speed 50 with 5000; at speed zero it does not move.
            float rate = PhysicsInterface.getVel(0) / m_camSpeedReturn;
            m_mainCamera.fieldOfView = Mathf.Lerp(m_mainCamera.fieldOfView, fov_, rate);
        }

        bool isJump = PhysicsInterface.getJumpState(m_curViewRectID);
        // Fires only on the frame the jump state turns false after being true; the boost shake
        // likewise fires only on the first boost frame.
        if (!isJump && isJumpPre_) {
            cameraShaker_.Shake(0.25f, 0.2f);
            cameraShaker_.Shake2(new Vector3(0.04f, 0.1f, 0.04f), 0.08f);
        }
        
        cameraShaker_.Update(Time.deltaTime);

        // After Start, transform.parent is the main camera, so these lines move the camera.
        // TransformPoint applies the target's scale as well as its rotation and position to the
        // offset.
        transform.parent.rotation = targetTrans_.rotation * defaultCameraRot_ * cameraShaker_.rot_;
        transform.parent.position = targetTrans_.TransformPoint(defaultCameraPos_ + cameraShaker_.pos_);

        // Stored last so the next frame's edge checks compare against this frame.
        isBoostPre_ = isBoost;
        isJumpPre_ = isJump;
	}
}
