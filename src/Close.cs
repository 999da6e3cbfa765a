/*
 * Closes a debug window on click: destroys the assigned window GameObject at once, then, if the
 * debug config returns a debug GUI, re-activates that GUI's GameObject.
 */
using UnityEngine;

public class Close : MonoBehaviour {
	
	[SerializeField] private GameObject	m_MainWindow;
		
	#region MonoBehaviour Functions
	
	void Start () {
	}
	
	void Update () {
	}
	
	#endregion // MonoBehaviour Functions
	
	#region Private Functions
	
	private void	OnClick()
	{
		DestroyImmediate( m_MainWindow );
		
		if( SingletonMonoBehaviour<DebugConfig>.Singleton.GetDebugGUI() != null ) {
			
			SingletonMonoBehaviour<DebugConfig>.Singleton.GetDebugGUI().gameObject.SetActive( true );
				
		}
		
	}
	
	#endregion // Private Functions
	
}
