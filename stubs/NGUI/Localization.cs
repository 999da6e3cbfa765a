// Stands in for NGUI's Localization (the older instance API): the language in use and its key-to-text table.
// No language file is shipped here, so a key reads as itself.
using UnityEngine;

public class Localization : MonoBehaviour
{
	static Localization mInstance;

	// The Localization of the scene, null when there is none.
	public static Localization instance { get { return mInstance; } }

	public string currentLanguage;

	void Awake() { mInstance = this; }
	void OnDestroy() { if (mInstance == this) mInstance = null; }

	public string Get(string key)
	{
		return key;
	}
}
