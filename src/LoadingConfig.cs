/*
 * ScriptableObject asset holding two strings, login and loading, as serialized fields.
 */
using UnityEngine;

public class LoadingConfig : ScriptableObject {
	public string login;
	public string loading;
}
