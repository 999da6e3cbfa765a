/*
 * Enabling calls Play, which caches the Animation components and sets bStartPlay. Update then
 * checks every frame until all cached animations and the object's particle system have stopped,
 * and destroys the object. With m_destroyWhenDisable set, disabling destroys it at once.
 */
using System.Runtime.CompilerServices;
using System;
using UnityEngine;

// Generic scripts that play Animation attached to current object, then destroy itself.
public class EffectHandler : MonoBehaviour {
	public bool m_destroyWhenDisable;
	
	private bool bStartPlay = false;
	private Animation[] anims;
	
	private void OnEnable()
	{
		Play();
	}
	
	private void OnDisable()
	{
		if( m_destroyWhenDisable )
		{
			UnityEngine.Object.Destroy(gameObject);
		}
	}
	
	private void Update()
	{
		if( bStartPlay )
		{
			bool bIsDone = true;
			
			foreach( Animation animeItem in anims )
			{
				if( animeItem.isPlaying )
					bIsDone = false;
			}
			
			if( bIsDone && (particleSystem == null || !particleSystem.isPlaying) )
			{
				UnityEngine.Object.Destroy(gameObject);
				bStartPlay = false;
			}
		}
	}
	
	public void Play()
	{
		anims = gameObject.GetComponentsInChildren<Animation>();
		
		foreach( Animation animeItem in anims )
		{
			animeItem.Play();
		}
		
		if( gameObject.particleSystem != null)
			gameObject.particleSystem.Play();

		bStartPlay = true;
	}
}
