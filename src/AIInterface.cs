/*
 * Declares static entry points into the native SRGameSys library for AI vehicles: loading an AI
 * file for a stage, creating and enabling vehicles by rect ID, tuning their speeds and follow
 * distance, and street-car setup. Each call is bound when first used, and throws
 * DllNotFoundException if the library cannot be loaded.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class AIInterface
{
	[DllImport ("SRGameSys")] 
	public static extern bool initAI(string aiFile,int stage);
	[DllImport ("SRGameSys")] 
	public static extern void setAIScale(float scale);
	[DllImport ("SRGameSys")] 
	public static extern bool createAIVehicle(int rectID, int aiID, bool isPlayer);
	[DllImport ("SRGameSys")] 
	public static extern bool initialAIVeh();
	[DllImport ("SRGameSys")] 
	public static extern void enableAI(bool val);
	[DllImport ("SRGameSys")] 
	public static extern void changeAIKeepDistance(int rectID,int targetID,float dis, float maxVel, float minVel);
	[DllImport ("SRGameSys")] 
	public static extern void setBehaviorSpeed(int rectID,float minVel,float maxVel,float targetVel);
	[DllImport ("SRGameSys")] 
	public static extern void enableTrigger(bool val);
	[DllImport ("SRGameSys")] 
	public static extern void enableAIVeh(int rectID, bool smooth, float targetSpeed, int behaviorIndex);
	[DllImport ("SRGameSys")] 
	public static extern void disableAIVel(int rectID,bool resetSpeed,bool resetVR);
	[DllImport ("SRGameSys")] 
	public static extern void initialStreetCar();
	[DllImport ("SRGameSys")] 
	public static extern void disableAIVelAndCol(int rectID);
	/// <summary>
	/// The int array is pinned and passed as a pointer, so native writes land in the caller's
	/// array; no length is passed, so the caller must size it.
	/// </summary>
	[DllImport ("SRGameSys")] 
	public static extern void getSTVisibleStates(int[] states);
}
