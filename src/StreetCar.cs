/*
 * Drives a street car's transform from the physics library each frame and turns a touch by rect 0
 * into a timed crash. Start loads the model and its eight-point box, picks crash settings, enables
 * the script and, three seconds later, turns on the trigger collider. Update calls run, which
 * copies the pose, uploads the box corners and reports overtakes, with Crash checked first.
 * Trigger callbacks flag a hit by taking the collider off trigger. FixedUpdate manages a boost
 * phase whose crash flags and collider radius every car shares through RaceData.
 */
using UnityEngine;
using System.Collections;

public class StreetCar : MonoBehaviour
{
    private const float KMHRTOMS = 3.6f;

    [SerializeField]
    public GameObject m_crashParticleGameObject;

    [System.NonSerialized]
    public int m_rectID;

    [System.NonSerialized]
    public string m_type;

    [System.NonSerialized]
    public string m_modelName;

    private GameObject m_obb;
    private float[] fPos = new float[3];
    private float[] fUp = new float[3];
    private float[] fSide = new float[3];
    private float[] colCorners = new float[24];
    private float m_prevDiff = 0.0f;
    private RaceData m_raceDataRef;
    private ParticleSystem[] m_crashParticles = new ParticleSystem[0];
    private Transform[] m_obbPoints = new Transform[8];
    private bool m_isCrashing = false;
    private float m_crashStartTime;
    private BoxCollider m_boxCollider;
    private float[] m_fplayerLook = new float[3];
    private float[] m_fplayerSide = new float[3];
    private float[] m_fcolPoint = new float[3];
    private EffectConfig.BoostCrashStuffs m_boostCrashStuffs;
    private EffectConfig.StreetCarCrashStuffs m_streetCarCrashStuffs;
    private SphereCollider m_colliderForStreetCarRef;
    private GameObject m_bone_center;
    
    void run()
    {
        // The pose is read before Crash so that fUp is current when ApplyForceAndTorque builds the
        // upward force.
        PhysicsInterface.getPos(m_rectID, fPos);
        PhysicsInterface.getUp(m_rectID, fUp);

        // While a crash plays, the rigidbody moves the car and the physics pose is not applied.
        if (Crash())
        {
            return;
        }

        transform.position = new Vector3(fPos[0], fPos[1], fPos[2]);
        PhysicsInterface.getSide(m_rectID, fSide);
        transform.rotation = Quaternion.LookRotation(new Vector3(fSide[0], fSide[1], fSide[2]), new Vector3(fUp[0], fUp[1], fUp[2]));
        // Runs after the transform moves so the OBB children report corners for the new pose.
        updateColCorners();

        // Both distances are reduced to one lap and the gap is wrapped into plus or minus half a
        // lap. With a lap of 1000 and a half of 500, d 950 and p 20 give -930, which becomes 70,
        // so rect 0 counts as just ahead rather than far behind.
        float d = TriggerInterface.getCarTotalDis(m_rectID) % m_raceDataRef.m_oneLapDis;
        float p = TriggerInterface.getCarTotalDis(0) % m_raceDataRef.m_oneLapDis;
        
        float diff = p - d;
        if (diff > m_raceDataRef.m_halfLapDis)
        {
            diff -= m_raceDataRef.m_oneLapDis;
        }
        else if (diff < -m_raceDataRef.m_halfLapDis)
        {
            diff += m_raceDataRef.m_oneLapDis;
        }

        // Fires as the gap turns from negative to a positive value under 2. On the next frame
        // m_prevDiff is positive, so it does not repeat.
        if (m_prevDiff < 0 && diff > 0 && diff < 2)
        {
            m_raceDataRef.overtakeStreetCar(m_rectID);
        }

        m_prevDiff = diff;
    }

    void updateColCorners()
    {
        int n = 0;
        // Packs OBB0 to OBB7 as x, y, z triples, filling all 24 floats.
        for (int i = 0; i < 8; i++)
        {
            Vector3 obbPoint = m_obbPoints[i].position;
            colCorners[n++] = obbPoint.x;
            colCorners[n++] = obbPoint.y;
            colCorners[n++] = obbPoint.z;
        }
        PhysicsInterface.setColCorners(colCorners, m_rectID);
    }

    IEnumerator Start()
    {
        // Disabled so that Update and FixedUpdate wait until loading finishes.
        enabled = false;

        m_raceDataRef = SingletonClass<RaceData>.Singleton;

        if (m_type != "NPCTruck")
        {
            GameObject go = Common.LoadPrefab("Prefabs/StreetCars/" + m_modelName);
            Common.changGOParent(go, gameObject);
        }
        else
        {
            string filename = string.Empty;
            for (int i = 0; i < SingletonClass<GameConfig>.Singleton.NPC.npc.Length; i++)
            {
                if (m_modelName == SingletonClass<GameConfig>.Singleton.NPC.npc[i].npcName)
                {
                    NPCConfig.NPC npcData = SingletonClass<GameConfig>.Singleton.NPC.npc[i];
                    string rootPath = Common.GameDataModelPath;
                    filename = rootPath + npcData.npcFileName + ".assetbundle";

                    ModelGraphicsHandler mgh = gameObject.AddComponent<ModelGraphicsHandler>();
                    mgh.IsBoss = true;
                    mgh.NpcID = i;

                    AssetBundleHandle abh = Singleton<AssetBundleManager>.Instance.Load(filename);

                    while (!abh.IsDone)
                    {
                        yield return null;
                    }
                    GameObject go = (GameObject)Instantiate(abh.Bundle.mainAsset);
                    Common.changGOParent(go, gameObject);
                    // Unloading with false releases the bundle while keeping the instantiated
                    // model.
                    abh.UnLoad(false);

                    GameObject m_headUpSignDumy = new GameObject("headUpDummy");
                    m_headUpSignDumy.transform.parent = go.transform;
                    m_headUpSignDumy.transform.localPosition = new Vector3(0.0f, 5.5f, 0.0f);
                    m_headUpSignDumy.transform.localRotation = Quaternion.identity;
                    mgh.HeadIconDummy = m_headUpSignDumy;
                }
            }
        }

        m_obb = Common.LoadPrefab("Prefabs/StreetCars/" + m_modelName + "_OBB");
        Common.changGOParent(m_obb, gameObject);

        // The OBB prefab must have children named OBB0 through OBB7, and deepFind supplies their
        // transforms.
        for (int i = 0; i < 8; i++)
        {
            m_obbPoints[i] = Common.deepFind(m_obb, "OBB" + i.ToString()).transform;
        }

        if (m_crashParticleGameObject)
        {
            m_crashParticles = m_crashParticleGameObject.GetComponentsInChildren<ParticleSystem>();
        }

        m_boostCrashStuffs = SingletonClass<GameConfig>.Singleton.Effect.m_boostCrashStuffs;
        // Picks the first entry whose type string occurs in the model name, otherwise the third
        // entry, so the list needs at least three items.
        for (int i = 0; i < m_boostCrashStuffs.m_streetCarCrashStuffs.Length; i++)
        {
            if (m_modelName.Contains(m_boostCrashStuffs.m_streetCarCrashStuffs[i].m_streetCarType))
            {
                m_streetCarCrashStuffs = m_boostCrashStuffs.m_streetCarCrashStuffs[i];
                break;
            }
        }
        if (m_streetCarCrashStuffs == null)
        {
            m_streetCarCrashStuffs = m_boostCrashStuffs.m_streetCarCrashStuffs[2];
        }
        
        // The car starts following physics now, but Crash returns false until the collider is
        // found three seconds later.
        enabled = true;

        yield return new WaitForSeconds(3);
        m_boxCollider = GetComponentInChildren<BoxCollider>();
        m_boxCollider.enabled = true;
        m_boxCollider.isTrigger = true;
    }
	
	void Update ()
    {
        run();
	}

    void FixedUpdate()
    {
        UpdateEnableCrash();
    }

    private bool Crash()
    {
        if (PhysicsInterface.getRolloverState(m_rectID) <= 7)
        {
            PhysicsInterface.endRolloverState(m_rectID);
        }

        if (m_boxCollider == null || rigidbody == null)
        {
            return false;
        }

        // A trigger hit has switched isTrigger off. m_isCrashing makes this run once per crash: a
        // camera shake, one of two sounds chosen evenly, the particles and a report to RaceData.
        if (!m_boxCollider.isTrigger && !m_isCrashing)
        {
            SingletonClass<RaceData>.Singleton.cameraController_.Shake2(new Vector3(0.1f, 0.1f, 0.1f), 0.2f);

            if (Random.Range(0, 2) > 0)
            {
                SingletonMonoBehaviour<RaceCore>.Singleton.Sound.play("BOOM2");
            }
            else
            {
                SingletonMonoBehaviour<RaceCore>.Singleton.Sound.play("BOOM1");
            }
            for (int i = 0; i < m_crashParticles.Length; i ++)
            {
                m_crashParticles[i].Play(false);
            }

            m_isCrashing = true;
            m_crashStartTime = Time.time;

            m_raceDataRef.crashStreetCar(m_rectID);

            m_boxCollider.isTrigger = false;

            rigidbody.isKinematic = false;
            ApplyForceAndTorque();
        }

        // There are three phases, measured from the crash start. Before m_crashTime the car flies
        // freely, and until m_resetTimeAfterCrash bone_center is hidden. After that the rollover
        // ends, the collider and rigidbody return to trigger and kinematic, and returning false
        // lets run snap the car back to its physics pose.
        if (m_isCrashing)
        {
            if (Time.time - m_crashStartTime < m_boostCrashStuffs.m_crashTime)
            {
                return true;
            }
            else if (Time.time - m_crashStartTime < m_boostCrashStuffs.m_resetTimeAfterCrash)
            {
                if (m_bone_center == null)
                {
                    m_bone_center = Common.deepFind(gameObject, "bone_center");
                }
                m_bone_center.SetActive(false);
                return true;
            }
            else
            {
                m_isCrashing = false;
                PhysicsInterface.endRolloverState(m_rectID);

                m_boxCollider.isTrigger = true;
                rigidbody.isKinematic = true;

                m_bone_center.SetActive(true);
            }
        }

        return false;
    }

    private void ApplyForceAndTorque()
    {
        Vector3 force, torque;
        // The speed of rect 0, scaled by 3.6, sets how hard the car is hit.
        float velocity = PhysicsInterface.getVel(0) * KMHRTOMS;
        PhysicsInterface.getLook(0, m_fplayerLook);
        PhysicsInterface.getSide(0, m_fplayerSide);
        PhysicsInterface.getCollisionPoint(m_rectID, m_fcolPoint);

        Vector3 playerLook = new Vector3(m_fplayerLook[0], 0.0f, m_fplayerLook[2]).normalized;
        Vector3 playerSide = new Vector3(m_fplayerSide[0], m_fplayerSide[1], m_fplayerSide[2]);
        Vector3 playerUp = new Vector3(fUp[0], fUp[1], fUp[2]);
        // This is the horizontal direction from this car to the contact point. Crossing it with
        // the look direction gives a vertical axis whose sign follows which side was struck.
        Vector3 colPoint = new Vector3(m_fcolPoint[0] - transform.position.x, 0.0f, m_fcolPoint[2] - transform.position.z).normalized;
        Vector3 colDir = Vector3.Cross(colPoint, playerLook);

        if (velocity >= m_boostCrashStuffs.m_maxVelocity)
        {
            force = playerLook * m_streetCarCrashStuffs.m_maxForce.x + playerUp * m_streetCarCrashStuffs.m_maxForce.y;
            torque = playerSide * -m_streetCarCrashStuffs.m_maxTorque.x + colDir * m_streetCarCrashStuffs.m_maxTorque.y;
        }
        else
        {
            // Below the cap, force and torque scale linearly from minRatio of the maximum up to
            // the maximum. A max force of (100, 50), minRatio 0.2, a cap of 200 and a speed of 100
            // give 0.5 × (80, 40) + (20, 10) = (60, 30).
            Vector2 minForce = m_streetCarCrashStuffs.m_maxForce * m_streetCarCrashStuffs.m_minRatio;
            Vector2 calcForce = ((float)velocity / m_boostCrashStuffs.m_maxVelocity) * (m_streetCarCrashStuffs.m_maxForce - minForce) + minForce;

            Vector2 minTorque = m_streetCarCrashStuffs.m_maxTorque * m_streetCarCrashStuffs.m_minRatio;
            Vector2 calcTorque = ((float)velocity / m_boostCrashStuffs.m_maxVelocity) * (m_streetCarCrashStuffs.m_maxTorque - minTorque) + minTorque;

            // The x part pushes along the flattened look and the y part lifts along this car's up;
            // torque x turns about the negative side axis.
            force = playerLook * calcForce.x + playerUp * calcForce.y;
            torque = playerSide * -calcTorque.x + colDir * calcTorque.y;
        }

        rigidbody.AddForce(force);
        rigidbody.AddTorque(torque);
    }

    void OnTriggerEnter(Collider otherCollider)
    {
        // Only colliders whose root object is named Object0 count, and only while crashing is
        // enabled; Crash acts on the change in the next run.
        if (m_raceDataRef.m_enableCrash && otherCollider.transform.root.name == "Object0")
        {
            m_boxCollider.isTrigger = false;
        }
    }

    void OnTriggerStay(Collider otherCollider)
    {
        if (m_raceDataRef.m_enableCrash && otherCollider.transform.root.name =="Object0")
        {
            m_boxCollider.isTrigger = false;
        }
    }

    void UpdateEnableCrash()
    {
        // Runs from every street car, so the radius and flags live on RaceData to keep the effect
        // from being applied once per car.
        int boostUIState = PhysicsInterface.getBoostUIState(0);
        if (m_colliderForStreetCarRef == null)
        {
            m_colliderForStreetCarRef = GameObject.Find("ColliderForStreetCar").GetComponent<SphereCollider>();
        }
        if (boostUIState == 2 && m_raceDataRef.m_boostColliderExpand)
        {
            // The division undoes the earlier multiply: a radius of 2 with ratio 1.5 grows to 3
            // and returns to 2.
            m_colliderForStreetCarRef.radius /= SingletonClass<GameConfig>.Singleton.Effect.m_boostCrashStuffs.m_extendedRadiusRatio;
            m_raceDataRef.m_boostColliderExpand = false;
        }

        // State 3 refreshes the freeze time on every step, so the timer below counts from the last
        // step in that state. The radius grows only on the first such step, while m_boostFreezed
        // is still false.
        if (boostUIState == 3)
        {
            m_raceDataRef.m_boostFreezeTime = Time.time;

            if (!m_raceDataRef.m_boostFreezed)
            {
                m_colliderForStreetCarRef.radius *= SingletonClass<GameConfig>.Singleton.Effect.m_boostCrashStuffs.m_extendedRadiusRatio;
                m_raceDataRef.m_boostColliderExpand = true;
            }
            m_raceDataRef.m_boostFreezed = true;
        }

        // Once m_extendedTime has passed, crashing is switched off, and the expand flag keeps the
        // radius from being divided twice. Unless ProtectiveCover is set, setReduceVelForCar is
        // called with true for rect 0.
        if (m_raceDataRef.m_boostFreezed && Time.time - m_raceDataRef.m_boostFreezeTime >= m_boostCrashStuffs.m_extendedTime)
        {
            if (m_raceDataRef.m_enableCrash)
            {
                if (m_raceDataRef.m_boostColliderExpand)
                {
                    m_colliderForStreetCarRef.radius /= SingletonClass<GameConfig>.Singleton.Effect.m_boostCrashStuffs.m_extendedRadiusRatio;
                }
                SingletonMonoBehaviour<EventMgr>.Singleton.getModelGraphicsHandlerList()[0].stopBoostEndEffect();
                m_raceDataRef.m_boostColliderExpand = false;
            }
            m_raceDataRef.m_enableCrash = false;
            if (!SingletonClass<PlayerData2>.Singleton.Item.ProtectiveCover)
            {
                PhysicsInterface.setReduceVelForCar(true, 0);
            }
        }
    }
}
