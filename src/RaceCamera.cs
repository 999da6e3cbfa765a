/*
 * Mounts the main camera on a node parented to the viewed racer and widens its field of view
 * during boost. Start creates the node before calling setCurViewPlayer, because that method
 * parents the node. Start then places the camera from per-motor and stage settings and loads the
 * boost FOV and timing values. Update uses those values to ease the FOV each frame.
 */
using UnityEngine;


public class RaceCamera : SingletonMonoBehaviour<RaceCamera> {
	private int m_curViewPlayerIndex;

	public int m_curPlayerIndex
	{
		get{return m_curViewPlayerIndex;}
		set{m_curViewPlayerIndex = value;}
	}

	private void Start() {
		_cfg = SRConfig.getInstance ();

		_camNode = new GameObject ("CameraNode");
	
		// Parenting happens before the local position is set, so that position is relative to the
		// racer.
		setCurViewPlayer (0);
	
		_camNode.transform.localPosition = new Vector3 (_cfg.posX, _cfg.posY, _cfg.posZ);

		Vector3 camberV = new Vector3(_cfg.camberAng, 270,0);

		_camNode.transform.Rotate( camberV );
		GameObject cam = Camera.main.gameObject;


		_camera= cam.GetComponent<Camera>();

		float motorFov = GameConfig.Instance.m_vehicleConfigure.m_camConfig.region[PlayerData2.Instance.CurMotor].motorCamFov;
		cam.transform.parent = _camNode.transform;
		cam.transform.localPosition = GameConfig.Instance.m_vehicleConfigure.m_camConfig.region[PlayerData2.Instance.CurMotor].motorCamPos;
		cam.transform.localEulerAngles = GameConfig.Instance.m_vehicleConfigure.m_camConfig.region[PlayerData2.Instance.CurMotor].motorCamRotateAngle;
		// A per-motor FOV of 0 means no override, so the config field of view is used.
		if (motorFov == 0f) {
			_camera.fieldOfView = _cfg.fieldOfView;
		} else {
			_camera.fieldOfView = motorFov;
		}
		_camera.nearClipPlane = StageData.Instance.m_stageInfo.m_nearClip;
		_camera.farClipPlane = StageData.Instance.m_stageInfo.m_farClip;

		RenderDistanceMgr distanceMgr = _camNode.AddComponent<RenderDistanceMgr>();
		_camera.layerCullDistances = distanceMgr.getDistances(Common.getUnitySceneName(_cfg.stageName));

		// An upgraded boost uses the next BoostType value, which must still index an entry in the
		// boost config data.
		m_boostType = GameConfig.Instance.m_vehicleConfigure.GetVehicle(PlayerData2.Instance.CurMotor).boostType;
		if (PlayerData2.Instance.Item.boostUpgrade) {
			m_boostType++;
		}

		m_fov1 = GameConfig.Instance.m_boostConfigure.m_data [(int)m_boostType].m_fov1;
		m_fov2 = GameConfig.Instance.m_boostConfigure.m_data [(int)m_boostType].m_fov2;
		m_time0 = GameConfig.Instance.m_boostConfigure.m_data [(int)m_boostType].m_time0;
		m_time1 = GameConfig.Instance.m_boostConfigure.m_data [(int)m_boostType].m_time1;
		m_timeReturn = GameConfig.Instance.m_boostConfigure.m_data [(int)m_boostType].m_timeReturn;
	}


	/// <summary>
	/// The camera's parent is the node and its grandparent is the viewed racer's transform, so this
	/// resets that transform's local rotation.
	/// </summary>
	public void resetCameraCamber()
	{
		_camera.transform.parent.parent.localRotation = Quaternion.identity;
	}


	public float m_fov1 = 90f;
	public float m_fov2 = 110f;

	public float m_timeMin = 75f;
	public float m_time0 = 100f;
	public float m_time1 = 2000f;

	public float m_timeReturn = 5000f;

	private void Update()
	{
		// In state 2 the FOV snaps up to m_fov1 if it is below it, then eases toward m_fov2; any
		// other state eases it back to the config FOV.
		int iBoostState = PhysicsInterface.getBoostUIState (m_curViewPlayerIndex);
		if (iBoostState == 2) {		// 已进入氮气加速
			
			if( _camera.fieldOfView < m_fov1 )
			{
				float rate = PhysicsInterface.getVel(0) / m_time0; 
				_camera.fieldOfView = m_fov1;
			}
			else
			{
				float rate = PhysicsInterface.getVel(0) / m_time1; 
				// Lerp's fraction is getVel(0) over a time constant, clamped to 1 and applied once
				// per frame. At 100 with m_time1 2000 it closes 5 percent of the gap, so 90
				// becomes 91 on the way to 110.
				_camera.fieldOfView = Mathf.Lerp (_camera.fieldOfView, m_fov2, rate);
			}
		} else {
			float rate = PhysicsInterface.getVel(0) / m_timeReturn; 
			_camera.fieldOfView = Mathf.Lerp (_camera.fieldOfView, _cfg.fieldOfView , rate);
		}
	}

	/// <summary>
	/// Takes the racer from RaceData's control list; _camNode must already exist.
	/// </summary>
	public void setCurViewPlayer( int playerIndex )
	{
		m_curPlayer = RaceData.Instance.m_controls[playerIndex];
		m_playerGraphicData = m_curPlayer.GetComponentInChildren<BaseGraphicData> ();
		_camNode.transform.parent = m_curPlayer.transform;
	}

	private SRConfig _cfg;
	private GameObject _camNode;
    private Camera _camera;
	private Common.BoostType m_boostType;
	private GameObject m_curPlayer;
	private BaseGraphicData m_playerGraphicData;
}
