/*
 * Scales the transform on the chosen axes by Amount, relative to its scale captured in Awake, and
 * Update reasserts that target scale whenever something else changes it.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/Scale Progress")]
public class NGUIScaleProgress : MonoBehaviour {
	public bool m_scaleX;
	public bool m_scaleY;
	public bool m_scaleZ;

	private Transform m_trans;
	private Vector3 m_oriScale;
	private Vector3 m_tarScale;
	private float m_amount = 1;

	public float Amount {
		set {
			if(m_amount == value) {
				return;
			}
			m_amount = value;
			// Unselected axes keep their current scale; an original x of 2 with Amount 0.5 gives x
			// 1.
			m_tarScale = m_trans.localScale;
			
			if(m_scaleX) { m_tarScale.x = m_oriScale.x*m_amount; }
			if(m_scaleY) { m_tarScale.y = m_oriScale.y*m_amount; }
			if(m_scaleZ) { m_tarScale.z = m_oriScale.z*m_amount; }

			m_trans.localScale = m_tarScale;
		}
		get {
			return m_amount;
		}
	}

	private void Awake() {
		m_trans = transform;

		m_tarScale = m_oriScale = m_trans.localScale;
	}
	
	private void Update() {
		if(m_trans.localScale != m_tarScale) {
			m_trans.localScale = m_tarScale;
		}
	}
}
