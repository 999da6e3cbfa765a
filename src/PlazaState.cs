/*
 * A component whose Start, Update and private Load methods are all empty, so attaching it has no
 * effect on the scene.
 */
using UnityEngine;

public class PlazaState : MonoBehaviour
{
	//------------------------------------------------------
	//-
	//------------------------------------------------------
	// Use this for initialization
	void Start () 
	{
	}
	
	//------------------------------------------------------
	//-
	//------------------------------------------------------
	// Update is called once per frame
	void Update () 
	{
		
	}
	//------------------------------------------------------
	//-
	//------------------------------------------------------
	void Load()
	{
	}
}
