/*
 * Sets the attached UILabel's text to one entry of a configured string list picked by index, with
 * the label cached in Awake.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("NGUI/Interaction/Label Change")]
[RequireComponent(typeof(UILabel))]
public class NGUILabelChange : MonoBehaviour {
	private UILabel m_label;
	public List<string> m_texts = new List<string>();
	
	public UILabel Label {
		get { return m_label; }
	}
	
	protected void Awake() {
		m_label = GetComponent<UILabel>();
	}

	public void ChangeLabel(int _index) {
		// An index outside 0..Count-1 only logs a warning and leaves the label unchanged.
		if(_index<0 || _index>=m_texts.Count) {
			Debuger.LogWarning("NGUILabelChange::ChangeLabel(), Index "+_index+" is out of range!");
			return;
		}
		string newText = m_texts[_index];
		if(m_label.text != newText) {
			m_label.text = newText;
		}
	}
}
