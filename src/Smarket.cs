using UnityEngine;

/// <summary>
/// Empty component with no behaviour yet.
/// </summary>
public class Smarket : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
