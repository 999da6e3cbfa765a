/*
 * Component whose Start and Update hooks hold no code at all.
 */
using UnityEngine;

public class ListData : MonoBehaviour {
	
	#region MonoBehaviour Functions
	
	void Start () {
	}
	
	void Update () {
	}
	
	#endregion // MonoBehaviour Functions
	
}
