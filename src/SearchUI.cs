/*
 * MonoBehaviour whose constructor, Start, Update and both button handlers are empty.
 */
using UnityEngine;


public class SearchUI : MonoBehaviour {
	public SearchUI()
	{
		
	}
	void Start () {
	
	}
	

	void Update () {
	
	}

	public void cancelPress()
	{
	}
	public void comfirmPress()
	{
	}
}
