/*
 * Keeps this object turned toward a target and can blend its look point from the old target to a
 * new one over a given time before switching. Separately, it moves and rotates a child, attached
 * through setChild, from its current local pose to given offsets over a duration started by
 * beginOffset. reset zeroes this object's and its parent's local pose and clears the target.
 */
using UnityEngine;

public class CameraFocus : MonoBehaviour {
	
	public bool m_enable = true;
	public Transform m_target;
	public bool m_childOffsetEanble = false;
	public Vector3 m_childPosOffset = Vector3.zero;
	public Vector3 m_childRotOffset = Vector3.zero;
	
	Vector3 m_initialChildPos = Vector3.zero;
	Vector3 m_initialChildRot = Vector3.zero;
	float m_offsetTime = 0.0f;
	float m_maxOffsetTime = 0.0f;
	GameObject m_child = null;
	
	//TARGET上下转移平滑的变量
	GameObject obj = null;
	float m_changeTargetTimeMax = 0.0f;
	float m_changeTargetTimeCur = 0.0f;
	bool m_isChanging = false;
	
	/// <summary>
	/// Does nothing until setChild has supplied a child; otherwise records the child's current
	/// local pose as the start of the blend.
	/// </summary>
	public void beginOffset(float time, Vector3 posOffset, Vector3 RotOffset)
	{
		if(null == m_child)
			return;
		
		m_childOffsetEanble = true;
		m_maxOffsetTime = time;
		m_offsetTime = 0.0f;
		
		m_initialChildPos = m_child.transform.localPosition;
		m_initialChildRot = m_child.transform.localRotation.eulerAngles;
		
		m_childPosOffset = posOffset;
		m_childRotOffset = RotOffset;
	}
	
	public void setChild(GameObject goChild)
	{
		m_child = goChild;
		Common.changGOParent(goChild, gameObject);
	}
	
	/// <summary>
	/// Asking for the current target returns at once; a time of zero or less switches without
	/// blending.
	/// </summary>
	public void changeTarget(GameObject obj_change, float time)
	{
		if(m_target.gameObject == obj_change)
			return;
		
		m_changeTargetTimeMax = time;
		m_changeTargetTimeCur = 0;
		
		obj = obj_change;
		if(time <= 0.0f)
		{
			m_target = obj_change.transform;
		}
		else
		{
			m_isChanging = true;
		}
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void FixedUpdate () {		
		
	}
	
	void LateUpdate () {
		if(!m_enable)
			return;
		
		if( m_isChanging )
		{
			m_changeTargetTimeCur += Time.deltaTime;
			// InverseLerp clamps to 0..1, so with a 0.5 s change, after 0.25 s t is 0.5 and the
			// camera looks halfway between the two target positions.
			float t = Mathf.InverseLerp(0.0f, m_changeTargetTimeMax, m_changeTargetTimeCur);
			if(t >= 1)
			{
				t = 1;
				m_isChanging = false;
			}
				
			Vector3 lerpVector = Vector3.Lerp(m_target.transform.position, obj.transform.position, t);
			gameObject.transform.LookAt(lerpVector);
			
			if( !m_isChanging )
			{
				m_target = obj.transform;
			}
		}
		else
		{
			gameObject.transform.LookAt(m_target);
		}
		
		if(m_childOffsetEanble 
        && null != m_child)
		{
			m_offsetTime += Time.deltaTime;
			float t = Mathf.InverseLerp(0.0f, m_maxOffsetTime, m_offsetTime);
			m_child.transform.localPosition = Vector3.Lerp(m_initialChildPos, m_childPosOffset, t);
			// Euler angles blend per component, so 350 to 10 degrees turns through 180 rather than
			// 20.
			Vector3 eulerAngle = Vector3.Lerp(m_initialChildRot, m_childRotOffset, t);
			Quaternion quaternion = Quaternion.identity;
			quaternion.eulerAngles = eulerAngle;
			m_child.transform.localRotation = quaternion;
			
			// Writes the exact offsets on the last step and clears the flag, so each beginOffset
			// call plays once.
			if( m_offsetTime >= m_maxOffsetTime )
			{
				m_child.transform.localPosition = m_childPosOffset;
				quaternion.eulerAngles = m_childRotOffset;
				m_child.transform.localRotation = quaternion;
				m_offsetTime = 0.0f;
				m_childOffsetEanble = false;
			}
		}
	}
	
	public void reset()
	{
		gameObject.transform.localRotation = Quaternion.identity;
		gameObject.transform.localPosition = Vector3.zero;
		// The object must have a parent transform.
		gameObject.transform.parent.transform.localRotation = Quaternion.identity;
		gameObject.transform.parent.transform.localPosition = Vector3.zero;
		
		m_target = null;
	}
}
