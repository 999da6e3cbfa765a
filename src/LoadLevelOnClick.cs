/*
 * OnClick loads the scene named levelName, skipping null or empty names.
 */
using UnityEngine;

public class LoadLevelOnClick : MonoBehaviour 
{
	public string levelName;
	
	void OnClick ()
	{
		if ( !string.IsNullOrEmpty (levelName) )
		{
			Application.LoadLevel( levelName);
		}
	}
}
