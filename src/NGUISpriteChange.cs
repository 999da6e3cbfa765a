// The game's NGUI add-on that picks a sprite of a UISprite from a list (the sprite counterpart of NGUILabelChange), missing from src; written from its callers.
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("NGUI/Interaction/Sprite Change")]
[RequireComponent(typeof(UISprite))]
public class NGUISpriteChange : MonoBehaviour {
	private UISprite m_sprite;
	public List<string> m_sprites = new List<string>();

	/// <summary>
	/// Found on first use, so it is valid before Awake (NGUINumberAssign reaches it from its own
	/// Awake). Added when missing, as RequireComponent would.
	/// </summary>
	public UISprite Sprite {
		get {
			if(m_sprite == null) {
				m_sprite = GetComponent<UISprite>();
				if(m_sprite == null) { m_sprite = gameObject.AddComponent<UISprite>(); }
			}
			return m_sprite;
		}
	}

	/// <summary>
	/// An out-of-range index only logs a warning and keeps the sprite.
	/// </summary>
	public void ChangeSprite(int _index) {
		if(_index<0 || _index>=m_sprites.Count) {
			Debuger.LogWarning("NGUISpriteChange::ChangeSprite(), Index "+_index+" is out of range!");
			return;
		}
		if(Sprite.spriteName != m_sprites[_index]) {
			Sprite.spriteName = m_sprites[_index];
		}
	}
}
