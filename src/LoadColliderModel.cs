/*
 * On Awake, spawns meshPrefab as a child at zero local offset and identity rotation, then removes
 * this component.
 */
using UnityEngine;

public class LoadColliderModel : MonoBehaviour {
		
	public GameObject meshPrefab;
	
	void Awake () 
	{
		GameObject Obj = (GameObject)Instantiate( meshPrefab ) as GameObject;
		Obj.transform.parent = transform;	
		Obj.transform.localPosition = Vector3.zero ;
		Obj.transform.localRotation = Quaternion.identity;		
		Destroy( this );
	}
}
