/*
 * Adds an AudioListener and a looping AudioSource for m_bgm to its own GameObject in Awake, then
 * starts the music at volume 0.35 in Start.
 */
using UnityEngine;

public class StartBGM : MonoBehaviour 
{
	//@bgm
	public AudioClip m_bgm = null;
	
	//@audio source
	private AudioSource m_bgmSrc = null;
	
	//@awake
	void Awake()
	{
		gameObject.AddComponent<AudioListener>();
		
		m_bgmSrc = gameObject.AddComponent<AudioSource>();
		m_bgmSrc.clip = m_bgm;
        m_bgmSrc.playOnAwake = false;
        m_bgmSrc.loop = true;
        m_bgmSrc.volume = 0.35f;
    }
	
	//@start
	void Start()
	{
        m_bgmSrc.Play();
    }
}
