using UnityEngine;

public class FlythoughWaypoint : MonoBehaviour
{
	public float      id;
	public bool       customizeId;
	
	// Current position of this waypoint in worldspace
	public Vector3 CurrentPosition {
		get {
			return transform.position;
		}
	}
	
	/// <summary>
	/// Moves in world space, so parent transforms do not offset Point.
	/// </summary>
	public void SetPos(Vector3 Point){
		transform.position = Point;
	}
}
