/*
 * Scrolls the renderer's main texture sideways by an offset of elapsed time times scrollSpeed.
 */
using UnityEngine;

public class UVscroll : MonoBehaviour {

	  public float scrollSpeed = 0.5f;
	  
	  void Update() {
	  	float offset = Time.time * scrollSpeed;
	    if (renderer) 
		{
			renderer.material.mainTextureOffset = new Vector2(offset, 0);
		}
	}
}
