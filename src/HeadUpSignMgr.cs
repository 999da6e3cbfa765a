/*
 * Tracks the head-icon anchors of registered model graphics and, on each late frame, projects each
 * anchor through the main camera to decide whether its sign is hidden. The order in which
 * addGraphicData appends entries sets the index that hide, forceHide and the per-frame loop all
 * use. forceHide stores a sticky flag per index, and the loop skips any entry whose flag is set.
 * Work runs only in Edit or Ta play mode, and only after a main camera has been found.
 */
using UnityEngine;
using System.Collections;

public class HeadUpSignMgr : MonoBehaviour {

	private Camera m_mainCam;
	private ArrayList  m_graphDataList = new ArrayList ();
	private ArrayList m_headupSigns = new ArrayList();
	private ArrayList m_forceHide = new ArrayList ();

	public float farDis = 180;
	public float nearDis = 20;
	public float endScale = 0.4f;
	public float rotateAngle = 55.0f;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	void OnDestroy()
	{
		m_graphDataList.Clear ();
		m_headupSigns.Clear ();
		m_forceHide.Clear ();
	}

	public void addGraphicData(ModelGraphicsHandler _data)
	{
		m_graphDataList.Add(_data);
	}

	public void initialize(Camera _hudCam)
	{
	}

	public void hide(int _index, bool _enable)
	{
	}

	public void forceHide(int _index, bool _enable)
	{
		hide (_index, _enable);
		// Pads the flag list with false so any index can be written; for example, index 3 on an
		// empty list adds four entries.
		while (m_forceHide.Count <= _index)
			m_forceHide.Add (false);
		m_forceHide [_index] = _enable;
	}

	// 改为LateUpdate，确保所有的Object都UpDate之后，得到的位置才是正确的，解决图标显示不完整问题.
	public void LateUpdate () 
	{
        if (m_mainCam == null)
        {
            m_mainCam = Camera.main;
            // The first call only caches the camera, so processing starts on the next frame.
            return;
        }

        if (!(SRConfig.getInstance().CurPlayMode == Common.PlayMode.Edit || SRConfig.getInstance().CurPlayMode == Common.PlayMode.Ta))
		{
			return;
		}

		for (int i=0; i<m_graphDataList.Count; i++) 
		{		
            GameObject objHud = ((ModelGraphicsHandler)m_graphDataList[i]).HeadIconDummy ;
            if (objHud == null)
            {
                continue;
            }
			{	
				if(i<m_headupSigns.Count)
				{
					if((bool)m_forceHide[i])
					{
						continue;
					}

					// 获取主相机坐标
					Vector3 obsPos = objHud.transform.position;
					Matrix4x4 modelview = m_mainCam.worldToCameraMatrix;
					Matrix4x4 projection = m_mainCam.projectionMatrix;
					Vector3 camPos = modelview.MultiplyPoint(obsPos);
					// The point goes from world space to camera space to clip space, and an x
					// outside -1..1 lies past the left or right screen edge.
					Vector3 projPos = projection.MultiplyPoint(camPos);

					float rotateV = 0;

					// 判断是否需要旋转角度
					if(projPos.x>1)
					{
						rotateV = rotateAngle;
					}
					else if(projPos.x<-1)
					{
						rotateV = -rotateAngle;
					}

					// 仅用于屏幕坐标计算，
					float scale = 1;
					if(camPos.z > 0)
					{
                        //当物体在相机后时进行坐标反转
						projPos.x = Mathf.Clamp(-1 * projPos.x, -1, 1);
						projPos.y = -1;
					}
					float distance = Mathf.Abs(camPos.z);
					// 如果距离超过farDis，缩放为0
					if(distance>farDis)
					{
						scale = 0;
					}
					else{
						// Falls linearly from 1 at nearDis to 0 at farDis, then maps to 0.4..1.
						// With the defaults, a distance of 100 gives 1-(80/160)=0.5, which becomes
						// 0.7.
						scale = (1 - (Mathf.Clamp(distance, nearDis, farDis)- nearDis)/(farDis-nearDis));
						scale = Mathf.Lerp(0.4f, 1, scale);
					}

					projPos.x = Mathf.Clamp (projPos.x, -1f, 1f);
					projPos.y = Mathf.Clamp (projPos.y, -1f, 1f);

					// 设置图标旋转
					Quaternion m_rotation = Quaternion.identity;
					m_rotation.eulerAngles = new Vector3(0, 0, rotateV);


					bool m_hideState = false;
					float car_dis = TriggerInterface.getCarDisBetween (i+1, 0);
					// Hides the sign when the anchor is more than farDis along camera z, or when
					// getCarDisBetween for i+1 and 0 exceeds farDis.
					if(camPos.z > farDis||car_dis>farDis)
					{
						m_hideState = true;
					}

					hide(i, m_hideState);
				}
			}
		}
	}
}
