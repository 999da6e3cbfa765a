/*
 * Holds a list of camera positions and rotations on a component. Unity serializes the public list
 * of the Serializable data class so it can be edited there; Start and Update do nothing.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class CameraPosData
{
	public Vector3 m_pos;
	public Vector3 m_rot;
}

public class CameraPosList : MonoBehaviour {
	//------------------------------------------------------
	//-
	//------------------------------------------------------
	public	List<CameraPosData>	m_data;
	//------------------------------------------------------
	//-
	//------------------------------------------------------
	void Start () {
	}	
	void Update () {
	
	}
}
