// The game's base of every NGUI screen (UILogic*, UIlogicNovice_*), missing from src; written from its callers.
using UnityEngine;

/// <summary>
/// Base of the screens. Awake registers the screen with UiMgr under its class name, which is the
/// name UIProxy looks it up by. While enabled, the screen follows the "DisableAllCollider"(bool)
/// message: false turns every collider under it off, true turns them back on.
/// </summary>
public class UILogicBase : MonoBehaviour
{
	protected virtual void Awake()
	{
		UiMgr.Inst.RegLogic(GetType().Name, this);
	}

	protected virtual void OnEnable()
	{
		Messenger.AddListener<bool>("DisableAllCollider", DisableAllCollider);
	}

	protected virtual void OnDisable()
	{
		Messenger.RemoveListener<bool>("DisableAllCollider", DisableAllCollider);
	}

	/// <summary>
	/// enable true makes every collider under the screen (inactive ones included) clickable again.
	/// </summary>
	public void DisableAllCollider(bool enable)
	{
		foreach (Collider c in GetComponentsInChildren<Collider>(true))
		{
			c.enabled = enable;
		}
	}
}
