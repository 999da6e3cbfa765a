using System;
using UnityEngine;

/// <summary>
/// A stage trigger volume holding AI pacing settings. RaceCameraTrigger applies the entries for
/// the current lap when the player's trigger enters it: vehicle selfID keeps distance dis to
/// targetID between minSpeed and maxSpeed (km/h), and takes that speed range as its behaviour
/// speed when hasSetVehicleSpeed is set.
/// </summary>
public class AIKDTrigger : MonoBehaviour
{
	[Serializable]
	public class KDData
	{
		public int selfID;
		public int targetID;
		public int lap;
		public float dis;
		public float maxSpeed;
		public float minSpeed;
		public bool hasSetVehicleSpeed;
	}

	public KDData[] m_KDPara = new KDData[0];
}
