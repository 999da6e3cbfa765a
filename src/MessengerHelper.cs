/*
 * Keeps its GameObject across scene loads and calls Messenger.Cleanup whenever the component is
 * disabled.
 */
using UnityEngine;

public sealed class MessengerHelper : MonoBehaviour {
	void Awake() {
		DontDestroyOnLoad(gameObject);
	}
	public void OnDisable() {
		Messenger.Cleanup();
	}
}
