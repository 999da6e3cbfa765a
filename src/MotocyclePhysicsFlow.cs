/*
 * Mirrors one vehicle body of the native PhysicsInterface onto its Unity model every frame, and
 * turns flag changes into events, HUD calls and effects. Start caches nodes and singletons and
 * builds an eight-corner box whose corners are pushed back to physics each frame. It sets m_init
 * only when an id and the motor, rise and drift nodes exist; without it, Update does nothing.
 * Update reads position, orientation, camber, rise and drift, then compares the jump, skid, boost,
 * collision and rollover flags with last frame's so that start and end events fire once per
 * change. For id 0 it also feeds speed-based handling values back into physics; public goRotate
 * adds spin that makeRotate applies to the flip node until landing calls goRotateOff.
 */
using UnityEngine;
using System.Collections.Generic;

public class MotocyclePhysicsFlow : MonoBehaviour
{
    /// <summary>
    /// Selects which spin velocity goRotate adds to; Max falls to the default case and changes
    /// nothing.
    /// </summary>
    public enum RotateType
    {
        Z = 0,
        Y = 1,
        Max,
    }

    /// <summary>
    /// Multiplier applied to getVel results before they reach the wind line, the handling curve and
    /// the AI crash force; e.g. 50 becomes 180.
    /// </summary>
    private const float KMHRTOMS = 3.6f;
    /// <summary>
    /// Compared with the absolute drift angle to decide skidding, for id 0 only; other ids skid
    /// when camber exceeds 35 instead.
    /// </summary>
    private float m_skidThredshold = 0.6f;
    /// <summary>
    /// Collision states at or below this count as a hit; the rollover check in Update uses a
    /// literal 7 of its own.
    /// </summary>
    private int m_phyColMax = 7;
    /// <summary>
    /// Previous displayed camber and drift, which Update lerps from for id 0; for other ids they
    /// simply hold the raw value.
    /// </summary>
    private float m_lastCamber;
    private float m_lastDrift;

    private bool m_init;
    /// <summary>
    /// Body id passed to every PhysicsInterface call; it must be set before Start, or m_init stays
    /// false. Only id 0 gets HUD, input, handling and drift-based skid paths; other ids get smoke,
    /// camber-based skids and AI crash handling.
    /// </summary>
    public int m_rectID = -1;
    /// <summary>
    /// Strip index returned by AddSkidMark; passing it back extends that strip, while -1 starts a
    /// new one.
    /// </summary>
    private int m_lastSkidIndex = -1;
    public bool m_canStartUpdate;
    private GameObject m_motor;
    private GameObject m_drift;
    private GameObject m_drift_shadow;
    private GameObject m_rise;
    private GameObject m_flip;
    private Skidmarks m_skidmarkRef;
    private GameObject m_SkidObj;
    private ModelGraphicsHandler m_modelGraphicsHandler;
    private windline m_windline;
    Renderer[] m_fieldFront;
    Renderer[] m_fieldRight;
    Renderer[] m_fieldLeft;
    Renderer[] m_fieldBack;
    private GameObject m_preObj;
    private Transform m_preTrans;
    /// <summary>
    /// Eight box corners, reparented under the motor node in Start so they follow its camber; their
    /// order here is the corner order updateColCorners sends.
    /// </summary>
    private Transform[] m_obbPoints = new Transform[8];
    public int m_rotationTimes;
    private enum FieldState
    {
        None,
        Front,
        Back,
        Right,
        Left,
    }
    /// <summary>
    /// Which protective-cover renderer set is lit; enableField turns off the old set only when this
    /// changes.
    /// </summary>
    private FieldState m_fieldState = FieldState.None;
    private GameObject m_obb;
    /// <summary>
    /// Object id from the latest collision read; ids above StageData's npc count gate the cover
    /// timer and the last-collision time.
    /// </summary>
    private int m_colObjId = -1;

    /// <summary>
    /// Last frame's value of each physics flag; Update fires a start or end event only when the
    /// fresh value differs, then stores it.
    /// </summary>
    private bool m_isJump;
    private bool m_isSkid;
    private bool m_isBoost;
    private bool m_isCollision;
    private bool m_isRise;
    public bool m_isOverturn;
    private EventMgr m_eventMgr;
    private AnimationCtrl m_animationCtrl;
    private Transform m_fTire;
    private Transform m_bTire;
    private List<ParticleSystem> m_smokeEmitters = new List<ParticleSystem>();

    private List<Transform> m_smokeEmitterTrans = new List<Transform>();
    private SRConfig m_srConfigRef;

    private Vector3 m_pos = Vector3.zero;
    private Vector3 m_up = Vector3.zero;
    private Vector3 m_side = Vector3.zero;
    private Vector3 m_dir = Vector3.zero;
    /// <summary>
    /// Holds 8 corners times x, y, z, refilled in place each frame.
    /// </summary>
    private float[] colCorners = new float[24];

    /// <summary>
    /// Spin state for the flip node: angles wrap into 0–360, velocities are multiplied by
    /// deltaTime, and m_rotateTime counts seconds since the last goRotate call.
    /// </summary>
    private float m_rotateAngleY;
    private float m_rotateAngleZ;
    public bool m_isRotate;
    private float m_rotateTime;
    private float m_deltaAngleY;
    private float m_deltaAngleZ;
    private float m_rotateVelY;
    private float m_rotateVelZ;
    private Camera m_mainCam;

    /// <summary>
    /// Each handling value has a min/max pair plus a separate Range; Update maps speed to lv in
    /// 0..1 and uses min + lv × Range, so the curve meets max at the top only when Range equals max
    /// − min.
    /// </summary>
    private PlazaConfig.MinMaxFloat m_slideConst = new PlazaConfig.MinMaxFloat();
    public PlazaConfig.MinMaxFloat SlideConst { get { return m_slideConst; } set { m_slideConst = value; } }
    private float m_slideConstRange;
    public float SlideConstRange { get { return m_slideConstRange; } set { m_slideConstRange = value; } }
    private PlazaConfig.MinMaxFloat m_spinConst = new PlazaConfig.MinMaxFloat();
    public PlazaConfig.MinMaxFloat SpinConst { get { return m_spinConst; } set { m_spinConst = value; } }
    private float m_spinConstRange;
    public float SpinConstRange { get { return m_spinConstRange; } set { m_spinConstRange = value; } }

    private PlazaConfig.MinMaxFloat m_maxDriftAngle = new PlazaConfig.MinMaxFloat();
    public PlazaConfig.MinMaxFloat MaxDriftAngle { get { return m_maxDriftAngle; } set { m_maxDriftAngle = value; } }
    private float m_maxDriftAngleRange;
    public float MaxDriftAngleRange {  get { return m_maxDriftAngleRange; } set { m_maxDriftAngleRange = value; } }

    private PlazaConfig.MinMaxFloat m_reducedRadius = new PlazaConfig.MinMaxFloat();
    public PlazaConfig.MinMaxFloat ReducedRadius {  get { return m_reducedRadius; } set { m_reducedRadius = value; } }
    private float m_reducedRadiusRange;
    public float ReducedRadiusRange {  get { return m_reducedRadiusRange; } set { m_reducedRadiusRange = value; } }

    void Start()
    {
        m_srConfigRef = SRConfig.getInstance();
        m_eventMgr = SingletonMonoBehaviour<RaceCore>.GetSingleton().GetComponent<EventMgr>();
        m_inputMgr = SingletonMonoBehaviour<RaceCore>.GetSingleton().GetComponent<InputMgr>();
        m_modelGraphicsHandler = GetComponent<ModelGraphicsHandler>();
        m_animationCtrl = GetComponent<AnimationCtrl>();
        m_motor = Common.deepFind(this.gameObject, "motor");
        m_rise = Common.deepFind(this.gameObject, "rise");
        m_drift = Common.deepFindS(this.gameObject, "drift");
        m_drift_shadow = Common.deepFind(this.gameObject, "drift_shadow");
		m_flip = Common.deepFind(this.gameObject, "flipNode");

        // Removes the colliders of the motor, rise and drift nodes so these meshes take no part in
        // Unity physics; collision comes from PhysicsInterface and the box corners instead.
        MonoBehaviour.Destroy(m_motor.collider);
        MonoBehaviour.Destroy(m_rise.collider);
        MonoBehaviour.Destroy(m_drift.collider);

        // The -1 default for m_rectID keeps m_init false, and with it Update, until an id is
        // assigned before Start.
        if (m_rectID != -1 && m_motor != null && m_rise != null && m_drift != null)
        {
            m_init = true;
        }

        m_skidmarkRef = m_modelGraphicsHandler.SkidMark.GetComponent<Skidmarks>();
        m_SkidObj = m_modelGraphicsHandler.SkidMark;

        // The box prefab is loaded under this object, then each OBB child is moved under the motor
        // node so the corners tilt with the camber.
        m_obb = Common.LoadPrefab("Prefabs/motoOBB");
        Common.changGOParent(m_obb, this.gameObject);
        Transform[] rs = new Transform[8] ;
        for (int i = 0; i < 8;i++) {
            rs[i] = Common.deepFind(m_obb, "OBB" + i).transform;
            rs[i].transform.parent = m_motor.transform;
        }
        // Prefab corners 0–3 are stored in reverse, 4/5 and 6/7 are swapped, so OBB0 lands at
        // index 3; setColCorners receives corners in this index order.
        m_obbPoints[3] = rs[0];
        m_obbPoints[2] = rs[1];
        m_obbPoints[1] = rs[2];
        m_obbPoints[0] = rs[3];
        m_obbPoints[5] = rs[4];
        m_obbPoints[4] = rs[5];
        m_obbPoints[7] = rs[6];
        m_obbPoints[6] = rs[7];

        m_isSkid = false;
        m_isJump = false;
        m_isBoost = false;
        m_isCollision = false;
        m_isRise = false;
        m_isOverturn = false;
        m_fTire = m_modelGraphicsHandler.FTire.transform;
        m_bTire = m_modelGraphicsHandler.BTire.transform;
        m_mainCam = Camera.main;

        m_trans = transform;
        m_motoNodeTrans = m_modelGraphicsHandler.MotorNode.transform;
        m_riseTrans = m_rise.transform;
        m_driftTrans = m_drift.transform;
		m_driftShadowTrans = m_drift_shadow.transform;
		m_flipTrans = m_flip.transform;

        m_BTireSkidNodeTrans = m_modelGraphicsHandler.BTireSkidNode.transform;
        
        // Every ParticleSystem under the skid-mark object becomes a smoke emitter; the two lists
        // stay index-aligned, which the smoke loop in Update relies on.
        foreach (ParticleSystem s in m_SkidObj.GetComponentsInChildren(typeof(ParticleSystem)))
        {
            this.m_smokeEmitters.Add(s);
            m_smokeEmitterTrans.Add((s.transform));
        }
        m_camTrans = m_mainCam.transform;
        if (m_modelGraphicsHandler.WindLine != null)
        {
            m_windline = m_modelGraphicsHandler.WindLine.GetComponent<windline>();
        }
        m_fieldFront = m_modelGraphicsHandler.FieldFront;
        m_fieldBack = m_modelGraphicsHandler.FieldBack;
        m_fieldRight = m_modelGraphicsHandler.FieldRight;
        m_fieldLeft = m_modelGraphicsHandler.FieldLeft;
        // Hidden helper object seeded with the start pose; Update copies this transform into it at
        // the end of every frame.
        m_preObj = new GameObject();
        m_preObj.hideFlags = HideFlags.HideInHierarchy;
        m_preTrans = m_preObj.transform;
        m_preTrans.position = transform.position;
        m_preTrans.rotation = transform.rotation;
        m_preTrans.localScale = transform.localScale;
        // Only for id 0 on stage 0 in game mode 0: after the novice race the region[1] effect is
        // spawned under the motor node; before it, a live clone of the region[0] effect is looked
        // up by its name plus "(Clone)" and hidden.
        if (m_rectID == 0 && SRConfig.getInstance().CurStage == 0 && SingletonClass<PlayerRunTimeData>.Singleton.CurGameMode == 0)
        {
            if (SingletonClass<PlayerRunTimeData>.Singleton.m_hasDoneFisrtRaceNovice)
            {
                GameObject g = (GameObject)Instantiate(SingletonClass<GameConfig>.Singleton.Plaza.vehicleStuffs.region[1].effect) as GameObject;
                g.transform.parent = m_modelGraphicsHandler.MotorNode.transform;
            }
            else
            {
                GameObject g = GameObject.Find(SingletonClass<GameConfig>.Singleton.Plaza.vehicleStuffs.region[0].effect.name + "(Clone)");
                if (g != null)
                {
                    g.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Shared 3-float buffer reused by every PhysicsInterface getter that returns a vector, so each
    /// read is copied out before the next call overwrites it.
    /// </summary>
    float[] m_floatPos = new float[3];
    private Transform m_trans;
    private Transform m_motoNodeTrans;
    private Transform m_riseTrans;
    private Transform m_driftTrans;
	private Transform m_driftShadowTrans;
	private Transform m_flipTrans;
    private Transform m_BTireSkidNodeTrans;
    private Transform m_camTrans;
    /// <summary>
    /// Cleared by AICrashStart while a Rigidbody holder moves the bike; rotation is still written
    /// from physics while it is off.
    /// </summary>
    private bool m_enableUpdatePosition = true;
    void Update()
    {
        if (!m_init)
        {
            return;
        }

        PhysicsInterface.getPos(m_rectID, m_floatPos);
        m_pos.x = m_floatPos[0]; m_pos.y = m_floatPos[1]; m_pos.z = m_floatPos[2];
        if (m_enableUpdatePosition)
        {
            m_trans.position = m_pos;
        }
        PhysicsInterface.getUp(m_rectID, m_floatPos);
        m_up.x = m_floatPos[0]; m_up.y = m_floatPos[1]; m_up.z = m_floatPos[2];
        PhysicsInterface.getSide(m_rectID, m_floatPos);
        m_side.x = m_floatPos[0]; m_side.y = m_floatPos[1]; m_side.z = m_floatPos[2];
        // LookRotation(side, up) aligns the model's forward axis with the physics side vector and
        // its up axis with the physics up.
        m_trans.rotation = Quaternion.LookRotation(m_side, m_up);

        float curCamber = PhysicsInterface.getCamber(m_rectID);
        // For id 0 the shown camber eases toward the physics value by RaceData's ratio; e.g. last
        // 10, new 20, ratio 0.25 gives 12.5. The animation still receives the raw value.
        float camber = m_rectID == 0 ? Mathf.Lerp(m_lastCamber, curCamber, SingletonClass<RaceData>.Singleton.m_ratioCamber) : curCamber;
        m_motoNodeTrans.localRotation = Quaternion.Euler(camber, 0.0f, 0.0f);
        m_lastCamber = camber;
        m_animationCtrl.setCamberAngle(curCamber);

        // The physics angle is negated, so "raising" means a physics rise angle above 2. While
        // overturned, rise events are skipped and m_isRise keeps its old value, so a pending
        // change fires after the overturn ends.
        float riseAngle = -PhysicsInterface.getRiseAngle(m_rectID);
        m_riseTrans.localRotation = Quaternion.Euler(0.0f, 0.0f, riseAngle);
        bool isRaising = riseAngle < -2.0f;
        if (isRaising != m_isRise && !m_isOverturn)
        {
            if (isRaising)
            {
                m_eventMgr.goRiseUp(m_rectID);
            }
            else
            {
                m_eventMgr.goRiseDown(m_rectID);
            }
            m_isRise = isRaising;
        }

        float curDrift = PhysicsInterface.getDriftAngle(m_rectID);
        // Same easing as camber; the drift node and its shadow share the resulting rotation.
        float drift = m_rectID == 0 ? Mathf.Lerp(m_lastDrift, curDrift, SingletonClass<RaceData>.Singleton.m_ratioDrift) : curDrift;
        Quaternion curRot = Quaternion.Euler(0.0f, drift, 0.0f);
        m_lastDrift = drift;
        m_driftTrans.localRotation = curRot;
        m_driftShadowTrans.localRotation = curRot;

        // Runs before the jump check, so on a landing frame the spin is applied once more before
        // goRotateOff stops it.
        makeRotate();

        bool curJumping = PhysicsInterface.getJumpState(m_rectID);
        // Boost counts only when the boost UI state is 2 and the bike is not overturned.
        bool curBoosting = PhysicsInterface.getBoostUIState(m_rectID) == 2 && !m_isOverturn;
        if (m_isJump != curJumping)
        {
            if (curJumping)
            {
                m_eventMgr.goJumpStart(m_rectID);
                // Jump start for id 0 blocks boosting, restarts the rotation count and shows the
                // rotation HUD; the turn arrow appears only under Rotation control.
                if (m_rectID == 0)
                {
                    SingletonMonoBehaviour<RaceCore>.Singleton.CanBoost = false;
                    m_rotationTimes = 0;
                    if (SingletonClass<PlayerData2>.Singleton.Ctrl == PlayerData2.CtrlType.Rotation)
                    {
                        UIProxy.Inst.HUD_ShowHideTurnArrow(true);
                    }
                    UIProxy.Inst.HUD_ShowRotationTips(true);
                }
            }
            else
            {
                m_eventMgr.goJumpEnd(m_rectID);
                if (m_rectID == 0)
                {
                    // On landing, id 0 may boost again only if no boost runs and it is not
                    // overturned. goRotateOff then stops any spin, and goLanding runs only if
                    // goRotate was called during this jump.
                    if (!curBoosting && !m_isOverturn)
                    {
                        SingletonMonoBehaviour<RaceCore>.Singleton.CanBoost = true;
                    }
                    if (SingletonClass<PlayerData2>.Singleton.Ctrl == PlayerData2.CtrlType.Rotation)
                    {
                        UIProxy.Inst.HUD_ShowHideTurnArrow(false);
                    }
                    UIProxy.Inst.HUD_ShowRotationTips(false);
                }
                goRotateOff();
                if (m_rotationTimes > 0)
                {
                    goLanding();
                }
            }
            m_isJump = curJumping;
        }

        bool curSkidding = false;
        if (m_rectID == 0)
        {
            if (Mathf.Abs(curDrift) > m_skidThredshold)
            {
                curSkidding = true;
            }
        }
        else
        {
            if (Mathf.Abs(curCamber) > 35.0f)
            {
                curSkidding = true;
            }
        }
        // Airborne bodies never skid, whatever their drift or camber.
        if (curJumping)
        {
            curSkidding = false;
        }
        bool skidStateChanged = false;
        if (m_isSkid != curSkidding)
        {
            if (curSkidding)
            {
                m_eventMgr.goSkidStart(m_rectID);
            }
            else
            {
                m_eventMgr.goSkidEnd(m_rectID);
            }
            m_isSkid = curSkidding;
            skidStateChanged = true;
        }
        if (m_isSkid && m_skidmarkRef != null)
        {
            // The up vector's x is negated for the skid mark, as the box corners are; m_up was
            // already used for the rotation, so this only affects the mark.
            m_up.x = -m_up.x;
            if (skidStateChanged)
            {
                // A state change starts a new strip with -1; later frames extend it. The drift
                // magnitude is passed for every id, even those whose skid came from camber.
                m_lastSkidIndex = m_skidmarkRef.AddSkidMark(m_BTireSkidNodeTrans.position, m_up, Mathf.Abs(curDrift), -1);
            }
            else
            {
                m_lastSkidIndex = m_skidmarkRef.AddSkidMark(m_BTireSkidNodeTrans.position, m_up, Mathf.Abs(curDrift), m_lastSkidIndex);
            }
        }

        if (m_rectID != 0)
        {
            for (int i = 0, length = m_smokeEmitters.Count; i < length; i++)
            {
                // Non-zero ids keep their smoke 0.5 above the rise node and emit only while
                // skidding.
                m_smokeEmitterTrans[i].position = new Vector3(m_riseTrans.position.x, m_riseTrans.position.y + 0.5f, m_riseTrans.position.z);

                m_smokeEmitters[i].enableEmission = m_isSkid;
            }
        }

        // Once race time passes the configured delay, the boost tips are shown every frame;
        // nothing here hides them.
        if (SingletonClass<RaceData>.Singleton.m_gameTime > SingletonClass<GameConfig>.Singleton.GameSetting.m_ShowBoostTipsDelay)
        {
            UIProxy.Inst.HUD_ShowBoost_tips(true);
        }
        if (m_isBoost != curBoosting)
        {
            if (curBoosting)
            {
                m_modelGraphicsHandler.StartBoost();
                // goBoostStart receives 100 divided by the physics MP expense; e.g. an expense of
                // 25 gives 4.
                float costValue = 100;
                m_eventMgr.goBoostStart(m_rectID, costValue / PhysicsInterface.getBoostMPExpense(m_rectID));
                if (m_rectID == 0)
                {
                    SingletonMonoBehaviour<RaceCore>.Singleton.CanBoost = false;
                }
            }
            else
            {
                m_modelGraphicsHandler.StopBoost();
                m_eventMgr.goBoostEnd(m_rectID);
                // Boost end re-allows boosting for id 0 unless airborne, matching the landing
                // check.
                if (m_rectID == 0 && !curJumping)
                {
                    SingletonMonoBehaviour<RaceCore>.Singleton.CanBoost = true;
                }
            }
            m_isBoost = curBoosting;
        }

        // Same split as skid detection: id 0 sends its drift angle, other ids their camber.
        if (m_rectID == 0)
        {
            m_eventMgr.goDritfEffect(m_rectID, curDrift);
        }
        else
        {
            m_eventMgr.goDritfEffect(m_rectID, curCamber);
        }

        // Runs after this frame's position and rotations are set, so physics receives the current
        // box pose.
        updateColCorners();

        int curColState = PhysicsInterface.getCollisionState(m_rectID);
        m_colObjId = PhysicsInterface.getCollisionObjId(m_rectID);
        // A hit counts only while the race result is still Racing, so a result change ends the
        // current collision.
        bool curColliding = curColState <= m_phyColMax && SingletonClass<RaceData>.Singleton.m_result == RaceData.RaceResult.Racing;
        if (m_isCollision != curColliding)
        {
            if (curColliding)
            {
                m_eventMgr.goCollisionStart(m_rectID);
                if (m_rectID == 0 && m_srConfigRef.CurModeType == Common.GameModeType.Story)
                {
                    SingletonClass<RaceData>.Singleton.collision(curColState);
                }
            }
            else
            {
                m_eventMgr.goCollisionEnd(m_rectID);
                // Collision end with the cover active on id 0 hides every cover side through None.
                if (SingletonClass<PlayerData2>.Singleton.Item.ProtectiveCover && m_rectID == 0)
                {
                    enableField(FieldState.None);
                }
            }
            m_isCollision = curColliding;
            // Sparks follow the collision flag, except for id 0 with the cover, which shows field
            // renderers instead.
            if (!SingletonClass<PlayerData2>.Singleton.Item.ProtectiveCover || m_rectID != 0)
            {
                m_modelGraphicsHandler.SparkEmit.emit = m_isCollision;
            }
            // Recorded only on a collision state change, not on every colliding frame.
            if (m_rectID == 0 && m_colObjId > SingletonClass<StageData>.Singleton.m_npcNum)
            {
                SingletonClass<RaceData>.Singleton.m_playerLastCollisionTime = Time.time;
            }
        }

        // StoryMode is looked up lazily and retried every frame while missing.
        if (m_storyMode == null)
        {
            m_storyMode = SingletonMonoBehaviour<RaceCore>.Singleton.GetComponent<StoryMode>();
        }
        // In Bump stages of a Run story, id 0 presses boost automatically whenever boost items
        // remain and no boost is active.
        if (m_storyMode != null    
            && m_rectID == 0 
            && SingletonClass<StageData>.Singleton.m_endCondition == StoryMode.EndCheckType.Bump 
            && m_storyMode.m_modeType == StoryMode.StoryMode_Type.Run
            && SingletonClass<PlayerData2>.Singleton.Item.BoostCount > 0
            && PhysicsInterface.getBoostUIState(0) != 2 )
        {
            if (m_inputMgr == null)
            {
                m_inputMgr = SingletonMonoBehaviour<RaceCore>.Singleton.GetComponent<InputMgr>();
            }
            m_inputMgr.PressBoost();
        }



        //collision count down
        if (m_isCollision && SingletonClass<PlayerData2>.Singleton.Item.ProtectiveCover && m_rectID == 0 && m_colObjId > SingletonClass<StageData>.Singleton.m_npcNum)
        {
            // The timer grows only while colliding with an object above the npc count with the
            // cover on. It is not reset when a collision ends, so separate hits add up; once past
            // the duration, the cover is switched off and the timer restarts at 0.
            m_collisionTime += Time.deltaTime;
            UIProxy.Inst.HUD_UpdateProtectiveCoverTimeBar(m_collisionTime);
            if (m_collisionTime > SingletonClass<RaceData>.Singleton.m_protectiveCoverDuration)
            {
                SingletonClass<RaceData>.Singleton.SwitchProtectiveCover(false);
                UIProxy.Inst.HUD_ShowHideProtectiveCoverButton(true);
                m_collisionTime = 0.0f;
            }
        }
        if (m_isCollision)
        {
            // m_dir holds the contact point here; the spark branch below overwrites it with a
            // direction.
            PhysicsInterface.getCollisionPoint(m_rectID, m_floatPos);
            m_dir.x = m_floatPos[0]; m_dir.y = m_floatPos[1]; m_dir.z = m_floatPos[2];

            if (SingletonClass<PlayerData2>.Singleton.Item.ProtectiveCover && m_rectID == 0)
            {
                // The smaller of the collision and rollover states is used: 0–3 pick a side
                // directly, 4–5 use the contact geometry, and larger values leave the field
                // unchanged.
                int state = Mathf.Min(PhysicsInterface.getCollisionState(m_rectID), PhysicsInterface.getRolloverState(m_rectID));
                switch (state)
                {
                    case 0:
                        enableField(FieldState.Front);
                        break;
                    case 1:
                        enableField(FieldState.Back);
                        break;
                    case 2:
                        enableField(FieldState.Left);
                        break;
                    case 3:
                        enableField(FieldState.Right);
                        break;
                    case 4:
                    case 5:
                        // In local space, negative x picks between Front and the sides, other x
                        // between Back and the sides; e.g. local (-1, y, 1) gives atan(-1) ≈
                        // -0.79, so Right.
                        Vector3 localPos = transform.InverseTransformPoint(m_dir);
                        if (localPos.x < 0)
                        {
                            // The angle Atan(z/x) is compared with plus or minus 0.5 rad to
                            // choose a side over front or back; x of exactly 0 never
                            // reaches this branch with a negative sign and goes to the else
                            // branch.
                            if (Mathf.Atan(localPos.z / localPos.x) > 0.5f)
                            {
                                enableField(FieldState.Left);
                            }
                            else if (Mathf.Atan(localPos.z / localPos.x) < -0.5f)
                            {
                                enableField(FieldState.Right);
                            }
                            else
                            {
                                enableField(FieldState.Front);
                            }
                        }
                        else
                        {
                            // Here x is at least 0. For x exactly 0, z/x is ±Infinity and atan
                            // gives ±1.57, so z's sign picks Right or Left; z also 0 gives NaN,
                            // which fails both tests and falls to Back.
                            if (Mathf.Atan(localPos.z / localPos.x) > 0.5f)
                            {
                                enableField(FieldState.Right);
                            }
                            else if (Mathf.Atan(localPos.z / localPos.x) < -0.5f)
                            {
                                enableField(FieldState.Left);
                            }
                            else
                            {
                                enableField(FieldState.Back);
                            }
                        }
                        break;
                }
            }
            else
            {
                // Without the cover, the spark sits at the contact point and sprays toward the
                // camera at 12 units per second.
                m_modelGraphicsHandler.Spark.transform.position = m_dir;

                m_dir = m_camTrans.position - m_dir;
                m_modelGraphicsHandler.SparkEmit.worldVelocity = m_dir.normalized * 12.0f;
            }

        }
	
        // Rollover states at or below 7 mean an active rollover.
        if (PhysicsInterface.getRolloverState(m_rectID) <= 7)
        {
            if (!m_isOverturn)
            {
                // For id 0 with overturning enabled, the bike overturns only when RaceData's delay
                // allows. Otherwise state 11, above the limit of 7, is written so the check above
                // fails while physics keeps it.
                if (m_rectID == 0 && SRConfig.getInstance().CanOverTurn)
                {
                    if (SingletonClass<RaceData>.Singleton.CanOverTurnWithDelayTime())
                    {
                        SingletonMonoBehaviour<RaceCore>.Singleton.CanBoost = false;
                        m_eventMgr.goOverturn(m_rectID);
                        m_isOverturn = true;
                        m_modelGraphicsHandler.seperateMotoChar(true);
                        UIProxy.Inst.HUD_SetPauseButtonActive(false);
                        UIProxy.Inst.HUD_SetBoostButtonActive(false);
                        if (m_srConfigRef.CurModeType == Common.GameModeType.Story)
                        {
                            SingletonClass<RaceData>.Singleton.collision(0);
                        }
                    }
                    else
                    {
                        PhysicsInterface.setRolloverState(11, m_rectID);
                    }
                }
                else if (m_rectID != 0)
                {
                    // Other ids always overturn when rollover starts and begin the crash slide.
                    m_eventMgr.goOverturn(m_rectID);
                    m_isOverturn = true;
                    m_modelGraphicsHandler.seperateMotoChar(true);
                    AICrashStart();
                }
                else if (!SRConfig.getInstance().CanOverTurn)
                {
                    // For id 0 with overturning disabled, physics is told to end the rollover.
                    PhysicsInterface.endRolloverState(m_rectID);
                }
            }
            // The overturn ends when its animation stops playing; this is checked only while the
            // rollover state stays at or below 7.
            if (m_isOverturn && !m_animationCtrl.isPlaying())
            {
                m_isOverturn = false;
                if (m_rectID == 0 && !curJumping)
                {
                    SingletonMonoBehaviour<RaceCore>.Singleton.CanBoost = true;
                }
                m_eventMgr.goOverturnEnd(m_rectID);
                m_modelGraphicsHandler.seperateMotoChar(false);
                // Only non-zero ids with a live crash holder get AICrashEnd.
                if (m_overturnGO != null && m_rectID != 0)
                {
                    AICrashEnd();
                }
            }
        }
        float carVel = PhysicsInterface.getVel(m_rectID);
        // Both tires turn about local z by the raw velocity value in degrees each frame, with no
        // deltaTime scaling.
        float tireVel = carVel;
        Vector3 tireVelVector3 = new Vector3(0.0f, 0.0f, tireVel);
        m_fTire.Rotate(tireVelVector3);
        m_bTire.Rotate(tireVelVector3);
        if (m_windline != null)
        {
            float ms = carVel * KMHRTOMS;
            m_windline.setVelocity(ms);
        }
        if (m_rectID == 0)
        {
            // Speed times 3.6 is placed on the correspondingSpeed curve: above max the max values
            // are used, below min the min values. E.g. curve 100–200 and speed 150 give lv 0.5;
            // slide min 2 with range 4 then gives 4.
            PlazaConfig.MinMaxFloat cv = SingletonClass<GameConfig>.Singleton.Plaza.vehicleStuffs.levelUpStuffs.handleLVStuffs.correspondingSpeed;
            carVel *= KMHRTOMS;
            float slideConst;
            float spinConst;
            float maxDriftAngle;
            float reducedRadius;
            float lv;
            if (carVel > cv.max)
            {
                lv = 1.0f;
                slideConst = m_slideConst.max;
                spinConst = m_spinConst.max;
                maxDriftAngle = m_maxDriftAngle.max;
                reducedRadius = m_reducedRadius.max;
            }
            else if (carVel < cv.min)
            {
                lv = 0.0f;
                slideConst = m_slideConst.min;
                spinConst = m_spinConst.min;
                maxDriftAngle = m_maxDriftAngle.min;
                reducedRadius = m_reducedRadius.min;
            }
            else
            {
                lv = (carVel - cv.min) / (cv.max - cv.min);
                slideConst = lv * m_slideConstRange + m_slideConst.min;
                spinConst = lv * m_spinConstRange + m_spinConst.min;
                maxDriftAngle = lv * m_maxDriftAngleRange + m_maxDriftAngle.min;
                reducedRadius = lv * m_reducedRadiusRange + m_reducedRadius.min;
            }
            PhysicsInterface.upgradePhyPlaryerHdl(slideConst, spinConst, maxDriftAngle, reducedRadius, m_rectID);

            // Only while id 0's boost UI state is 2 can physics let the player bump NPCs.
            if (PhysicsInterface.getBoostUIState(0) == 2)
            {
                PhysicsInterface.setCanBumpNPC(true);
            }
            else
            {
                PhysicsInterface.setCanBumpNPC(false);
            }
        }

        m_preTrans.position = transform.position;
        m_preTrans.rotation = transform.rotation;
        m_preTrans.localScale = transform.localScale;

        m_modelGraphicsHandler.SetTireRotation(m_fTire, m_bTire);

        // The threshold is compared with the raw velocity, before any 3.6 multiplier.
        m_modelGraphicsHandler.EnableTireBlur(PhysicsInterface.getVel(m_rectID) > 30);
    }

    /// <summary>
    /// Turns off the old side's renderers only when the side changes, then enables the current
    /// side's renderers on every call, repeats included; None turns off the old side and enables
    /// nothing.
    /// </summary>
    private void enableField(FieldState state)
    {

        if (m_fieldState != state)
        {
            switch (m_fieldState)
            {
                case FieldState.Front:
                    for (int i = 0; i < m_fieldFront.Length; i++)
                    {
                        m_fieldFront[i].enabled = false;
                    }
                    break;
                case FieldState.Back:
                    for (int i = 0; i < m_fieldBack.Length; i++)
                    {
                        m_fieldBack[i].enabled = false;
                    }
                    break;
                case FieldState.Right:
                    for (int i = 0; i < m_fieldRight.Length; i++)
                    {
                        m_fieldRight[i].enabled = false;
                    }
                    break;
                case FieldState.Left:
                    for (int i = 0; i < m_fieldLeft.Length; i++)
                    {
                        m_fieldLeft[i].enabled = false;
                    }
                    break;
            }

            m_fieldState = state;
        }

        switch (m_fieldState)
        {
            case FieldState.Front:
                for (int i = 0; i < m_fieldFront.Length; i++)
                {
                    m_fieldFront[i].enabled = true;
                }
                break;
            case FieldState.Back:
                for (int i = 0; i < m_fieldBack.Length; i++)
                {
                    m_fieldBack[i].enabled = true;
                }
                break;
            case FieldState.Right:
                for (int i = 0; i < m_fieldRight.Length; i++)
                {
                    m_fieldRight[i].enabled = true;
                }
                break;
            case FieldState.Left:
                for (int i = 0; i < m_fieldLeft.Length; i++)
                {
                    m_fieldLeft[i].enabled = true;
                }
                break;
        }
    }

    /// <summary>
    /// Packs the eight world corner positions as x, y, z triples (indexes 3i to 3i+2) with x
    /// negated, then sends them for this id; e.g. corner (2, 1, 5) is stored as -2, 1, 5.
    /// </summary>
    private void updateColCorners()
    {
        for (int i = 0, j = 0; i < 8; i++)
        {
            Vector3 pos = m_obbPoints[i].position;
            colCorners[j++] = -pos.x;
            colCorners[j++] = pos.y;
            colCorners[j++] = pos.z;
        }
		PhysicsInterface.setColCorners(colCorners, m_rectID);
    }
	

    public void goRotate(RotateType type, float addVel)
    {
        // The increment sits inside the log argument, which is evaluated before the call, so the
        // count rises on every call.
        Debuger.Log("rotation times: " + (++m_rotationTimes));
        UIProxy.Inst.HUD_UpdateJumpBurningBar(m_rotationTimes);
        m_rotateTime = 0.0f;
        // The first call of a spin zeroes the angles and adds the full addVel; later calls add
        // half. Velocities are cleared only by goRotateOff, so two Z calls with 200 give 200, then
        // 300.
        if (!m_isRotate)
        {
            m_isRotate = true;
            m_rotateAngleY = 0.0f;
            m_rotateAngleZ = 0.0f;
            m_deltaAngleY = 0.0f;
            m_deltaAngleZ = 0.0f;
            switch (type)
            {
                case RotateType.Z:
                    m_rotateVelZ += addVel;
                    break;
                case RotateType.Y:
                    m_rotateVelY += addVel;
                    break;
                default:
                    break;
            }
        }
        else
        {
            switch (type)
            {
                case RotateType.Z:
                    m_rotateVelZ += (addVel / 2);
                    break;
                case RotateType.Y:
                    m_rotateVelY += (addVel / 2);
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Plays the special animation and clears velocities only when a spin was active; angles stay
    /// where they are for makeRotate to ease back to 0.
    /// </summary>
    private void goRotateOff()
    {
        if (m_isRotate)
        {
            m_animationCtrl.playSpecialAnimation();
            m_rotateVelZ = 0.0f;
            m_rotateVelY = 0.0f;
        }

        m_isRotate = false;
    }

    private Landing m_landing;
    /// <summary>
    /// The Landing component is added on first use; later landings re-enable the same component.
    /// </summary>
    private void goLanding()
    {
        if (m_landing == null)
        {
            m_landing = gameObject.AddComponent<Landing>();
        }
        else
        {
            m_landing.enabled = true;
        }
    }

    /// <summary>
    /// fix scales the per-frame lerp to a 0.016 s reference frame: at 0.032 s, fix is 2 and
    /// lerpFactor 0.2. Mathf.Lerp clamps t at 1.
    /// </summary>
    private void makeRotate()
    {
        float detaTime = Time.deltaTime;
        float fix = (float)(detaTime / 0.016);
        float lerpFactor = 0.1f * fix;
        if (m_isRotate)
        {
            // After 1.5 s without input, each axis spins toward ±50 until its wrapped angle is
            // within 5 of 0, then stops. Because angles wrap, 358 keeps spinning but 3 stops; e.g.
            // 358 at 50 over 0.1 s reaches 363, wraps to 3, and the next frame zeroes the
            // velocity.
            if (m_rotateTime > 1.5f)
            {
                if (Mathf.Abs(m_rotateAngleY) > 5.0f)
                {
                    if (m_rotateVelY >= 0.0f)
                    {
                        m_rotateVelY = Mathf.Lerp(m_rotateVelY, 50.0f, lerpFactor);
                    }
                    else
                    {
                        m_rotateVelY = Mathf.Lerp(m_rotateVelY, -50.0f, lerpFactor);
                    }
                }
                else
                {
                    m_rotateVelY = 0.0f;
                }
                if (Mathf.Abs(m_rotateAngleZ) > 5.0f)
                {
                    if (m_rotateVelZ >= 0.0f)
                    {
                        m_rotateVelZ = Mathf.Lerp(m_rotateVelZ, 50.0f, lerpFactor);
                    }
                    else
                    {
                        m_rotateVelZ = Mathf.Lerp(m_rotateVelZ, -50.0f, lerpFactor);
                    }
                }
                else
                {
                    m_rotateVelZ = 0.0f;
                }
            }
            else if (m_rotateTime > 0.5f)
            {
                if (m_rotateVelZ >= 100.0f)
                {
                    m_rotateVelZ = Mathf.Lerp(m_rotateVelZ, 100.0f, lerpFactor);
                }
                else if (m_rotateVelZ <= -100.0f)
                {
                    m_rotateVelZ = Mathf.Lerp(m_rotateVelZ, -100.0f, lerpFactor);
                }

                if (m_rotateVelY >= 100.0f)
                {
                    m_rotateVelY = Mathf.Lerp(m_rotateVelY, 100.0f, lerpFactor);
                }
                else if (m_rotateVelY <= -100.0f)
                {
                    m_rotateVelY = Mathf.Lerp(m_rotateVelY, -100.0f, lerpFactor);
                }
            }
            m_deltaAngleY = m_rotateVelY * detaTime;
            m_deltaAngleZ = m_rotateVelZ * detaTime;
            m_rotateAngleY += m_deltaAngleY;
            m_rotateAngleZ += m_deltaAngleZ;
            if (m_rotateAngleY > 360.0f) { m_rotateAngleY -= 360.0f; }
            else if (m_rotateAngleY < 0.0f) { m_rotateAngleY += 360.0f; }
            if (m_rotateAngleZ > 360.0f) { m_rotateAngleZ -= 360.0f; }
            else if (m_rotateAngleZ < 0.0f) { m_rotateAngleZ += 360.0f; }

            m_rotateTime += detaTime;
        }
        else
        {
            // Off spin, angles ease to 0 with a larger factor on the raw numbers, so 350 drops to
            // 245 after a 0.016 s frame, turning back through 180 rather than on to 360.
            lerpFactor = 0.3f * fix;
            m_rotateAngleY = Mathf.Lerp(m_rotateAngleY, 0.0f, lerpFactor);
            m_rotateAngleZ = Mathf.Lerp(m_rotateAngleZ, 0.0f, lerpFactor);
        }

        m_flipTrans.localRotation = Quaternion.Euler(0f, m_rotateAngleY, m_rotateAngleZ);
    }

    private void AICrashStart()
    {
        // Every AI crash raises m_totalBump. In bump stages it also vibrates, plays a sound, sets
        // the target score to 1000, adds bumpScoreRatio × 1000 to the score (ratio 0.5 adds 500)
        // and raises the combo.
        SingletonClass<RaceData>.Singleton.m_totalBump++;
        if (SingletonClass<StageData>.Singleton.m_endCondition == StoryMode.EndCheckType.Bump)
        {
            SingletonClass<PlayerData2>.Singleton.DeviceVibrate();
            SingletonMonoBehaviour<RaceCore>.Singleton.Sound.play("AICrash");
            RaceData rData = SingletonClass<RaceData>.Singleton;
            rData.m_curTargetScore = 1000;
            rData.m_score = rData.m_score + rData.m_bumpScoreRatio * rData.m_curTargetScore;
            rData.BumpCombo++;
        }
        EffectConfig.BoostCrashStuffs bcStuffs = SingletonClass<GameConfig>.Singleton.Effect.m_boostCrashStuffs;
        EffectConfig.AICrashStuffs aiStuffs = bcStuffs.m_AICrashStuffs;
        // Direction and speed come from id 0, not from this body.
        float[] look = new float[3];
        PhysicsInterface.getLook(0, look);
        Vector3 lookVector = new Vector3(look[0], look[1], look[2]);
        float velocity = PhysicsInterface.getVel(0) * KMHRTOMS;
        // A holder is created at the bike's pose and physics position sync is turned off. The bike
        // and rider are then pushed forward by AddPos along id 0's look and parented under the
        // holder.
        m_overturnGO = new GameObject("overTurnGO");
        m_overturnGO.transform.position = transform.position;
        m_overturnGO.transform.rotation = transform.rotation;
        m_enableUpdatePosition = false;
        transform.position += lookVector * aiStuffs.m_AICrashAddPos;
        transform.parent = m_overturnGO.transform;
        GameObject rider = this.gameObject.GetComponent<ModelGraphicsHandler>().RidderNode;
        rider.transform.position += lookVector * aiStuffs.m_AICrashAddPos;
        rider.transform.parent = m_overturnGO.transform;
        m_overturnRB = m_overturnGO.AddComponent<Rigidbody>();
        // Freezing all rotation and vertical position leaves the holder sliding horizontally. The
        // force scales with speed over m_maxVelocity; e.g. half the max speed gives half of
        // m_AICrashForce.
        m_overturnRB.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezePositionY;
        m_overturnRB.AddForce(lookVector * aiStuffs.m_AICrashForce * velocity / bcStuffs.m_maxVelocity);
    }

    /// <summary>
    /// Crash holder and its body, created by AICrashStart and removed by AICrashEnd; after Destroy,
    /// Unity's equality makes the field compare equal to null.
    /// </summary>
    GameObject m_overturnGO;
    Rigidbody m_overturnRB;
    /// <summary>
    /// Seconds of cover contact, accumulated in Update's countdown block.
    /// </summary>
    float m_collisionTime = 0.0f;
    /// <summary>
    /// Restores physics-driven placement and reparents the bike; seperateMotoChar(false) has put
    /// the rider back on its seat just before, so the holder goes alone. Bump mode then resets the
    /// AI in front of the player.
    /// </summary>
    void AICrashEnd()
    {
        m_enableUpdatePosition = true;
        transform.parent = m_overturnGO.transform.parent;
        // The bike has already been moved out of the holder, so destroying the holder does not
        // destroy the bike.
        GameObject.Destroy(m_overturnGO);
        if (SingletonClass<StageData>.Singleton.m_endCondition == StoryMode.EndCheckType.Bump)
        {
            // Bump stages reset this body in front of id 0 with the stage's reset velocity and
            // front distance.
            PhysicsInterface.resetFrontOfPlayer(m_rectID, 0, SingletonClass<StageData>.Singleton.m_bumpResetVel, SingletonClass<StageData>.Singleton.m_bumpFrontDis);
        }
    }

    /// <summary>
    /// Fetched in Start and fetched again lazily before the automatic boost press if still null.
    /// </summary>
    private InputMgr m_inputMgr;
    private StoryMode m_storyMode;
}
