using UnityEngine;

/// <summary>
/// Change label.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Label Change Localize")]
[RequireComponent(typeof(UILabel))]
public class NGUILabelChangeLocalize : MonoBehaviour
{
	/// <summary>
	/// Localization key.
	/// </summary>
	public string key;
	public int index = 0;

	string mLanguage = null;
	bool mStarted = false;

	public UILabel Label {
		get { return GetComponent<UILabel>(); }
	}

	/// <summary>
	/// Re-localizes only when the language differs from the last one applied.
	/// </summary>
	void OnLocalize (Localization loc) { if (mLanguage != loc.currentLanguage) Localize(); }

	/// <summary>
	/// Re-localize the widget when it is enabled again.
	/// </summary>

	void OnEnable () { if (mStarted && Localization.instance != null) Localize(); }

	/// <summary>
	/// Localize the widget on start.
	/// </summary>

	void Start ()
	{
		mStarted = true;
		if (Localization.instance != null) Localize();
	}

	/// <summary>
	/// Manually re-localize the widget.
	/// </summary>

	public void Localize ()
	{
		Localization loc = Localization.instance;
		UILabel addLabel = Label;

		// On the first run with no key, the label's current text becomes the key.
		if (string.IsNullOrEmpty(mLanguage) && string.IsNullOrEmpty(key) && addLabel != null)
			key = addLabel.text;

		// The index is appended to the key, so "Rank" with index 2 looks up "Rank2". Without a
		// key, the label object's name is used.
		string val = string.IsNullOrEmpty(key) ? loc.Get(addLabel.name) : loc.Get(key+index);

		if(addLabel!=null)  {
			addLabel.text = val;
		}
		mLanguage = loc.currentLanguage;
	}

	public void ChangeLabel(int _index) {
		if(index != _index) {
			index = _index;
			Localize();
		}
	}
}
