/*
 * Declares native SRGameSys entry points for a ghost vehicle: set it up from a recorded and a
 * ghost vehicle ID, load or save by file path, switch recording and playback, set the record
 * interval and release.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class GhostInterface
{
	[DllImport ("SRGameSys")] 
	public static extern void ghostInitial(int recordVehID,int ghostVehID); 
	[DllImport ("SRGameSys")] 
	public static extern void ghostRelease();
	[DllImport ("SRGameSys")] 
	public static extern bool ghostLoad(string file);
	[DllImport ("SRGameSys")] 
	public static extern void ghostSave(string file);
	[DllImport ("SRGameSys")] 
	public static extern void ghostSetRecord(bool record);
	[DllImport ("SRGameSys")] 
	public static extern void ghostSetPlay(bool play);
	[DllImport ("SRGameSys")] 
	public static extern void ghostSetRecordInterval(float timeInterval);
}
