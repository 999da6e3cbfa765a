// Stands in for NGUI's UICamera: sits on the camera that draws the UI and sends touch events to the touched objects.
// There is no touch input here: the host or a test touches an object through Click or Press.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	static List<UICamera> mList = new List<UICamera>();

	// The camera of the UICamera that sent the last event.
	public static Camera currentCamera;

	void Awake() { mList.Add(this); }
	void OnDestroy() { mList.Remove(this); }

	// A tap on go: sends it "OnClick", as NGUI does (UIEventListener.onClick and the scripts' own OnClick).
	public static void Click(GameObject go)
	{
		if (!Touchable(go)) return;
		SetCurrent();
		go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
	}

	// A touch going down (true) or up (false) on go: sends it "OnPress" (UIEventListener.onPress).
	public static void Press(GameObject go, bool pressed)
	{
		if (!Touchable(go)) return;
		SetCurrent();
		go.SendMessage("OnPress", pressed, SendMessageOptions.DontRequireReceiver);
	}

	// A touch reaches only an object active in the hierarchy whose collider (if it has one) is enabled.
	static bool Touchable(GameObject go)
	{
		Collider[] colliders = go.GetComponents<Collider>();
		return go.activeInHierarchy && (colliders.Length == 0 || colliders[0].enabled);
	}

	static void SetCurrent()
	{
		foreach (UICamera cam in mList)
		{
			if (cam != null && cam.enabled)
			{
				currentCamera = cam.GetComponent<Camera>();
				return;
			}
		}
	}
}
