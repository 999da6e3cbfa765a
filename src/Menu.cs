/*
 * Loads the menu sound script in Start, adds a MenuSound component, and swaps the active menu
 * screen component between MainMenu and SelectScene. insert and unInsert only record focus and
 * raise a change flag. Update then applies the change on the next frame by switching the sound
 * loader mode and resetting the menu sounds. Teardown goes through release on destroy or
 * application quit, and it removes the current screen component only once.
 */
using UnityEngine;

public class Menu : MonoBehaviour
{
	//------------------------------------------------------
	//-
	//------------------------------------------------------
	private bool m_isLoaded = false;
	/// <summary>
	/// The loader is taken from the singleton when the component is constructed, before Start runs.
	/// </summary>
	SoundLoader m_SoundLoader = SingletonClass<SoundLoader>.Instance;
	MenuSound m_menuSound;
	//------------------------------------------------------
	//-
	//------------------------------------------------------
	void Start () 
	{
		Common.sysPrint( "Menu Start" );

		m_isLoaded = true;
		// The menu sound script is loaded before MenuSound is added, and Update later relies on
		// m_menuSound being set.
		m_SoundLoader.loadFlowSound( Common.ResourcePath + "Script/sound/menu/menu_sound.txt" );		
		m_menuSound = gameObject.AddComponent<MenuSound>();
	}
	//------------------------------------------------------
	//-
	//------------------------------------------------------
	bool		m_focus;
	public void insert()
	{
		m_focus	= true;
		m_change	= true;
		Common.sysPrint( "====insert=====\n" );
	}
	//------------------------------------------------------
	//-
	//------------------------------------------------------
	public void unInsert()
	{
		m_focus	= false;
		m_change	= true;
		Common.sysPrint( "====unInsert====\n" );
	}
	//------------------------------------------------------
	//-
	//------------------------------------------------------
	private	bool	m_change;
	/// <summary>
	/// Deferring the work to Update merges several insert/unInsert calls in one frame into one mode
	/// change, using the last focus value.
	/// </summary>
	void Update()
	{
		if( m_change )
		{
			m_SoundLoader.changeMode( m_focus );
			m_menuSound.resetAll();
			m_change	= false;
		}
	}
	//------------------------------------------------------
	//-
	//------------------------------------------------------
	public SoundLoader getSoundLoader()
	{	return m_SoundLoader;
	}
	//------------------------------------------------------
	//-
	//------------------------------------------------------
	Component		m_menuCrew;
	//------------------------------------------------------
	//-
	//------------------------------------------------------
	public void changeMenuMode( Common.MenuModeType type )
	{
		// The previous screen component is removed first; Destroy takes effect at the end of the
		// frame, so old and new briefly coexist.
		if( m_menuCrew )
		{	Destroy( m_menuCrew );
		}
		// The type is recorded even when the switch below does not handle it, in which case no
		// screen component is left attached.
		SRConfig.getInstance().CurMenuType	= type;

		switch( type )
		{
			case Common.MenuModeType.MainMenu:
				m_menuCrew	= gameObject.AddComponent<MainMenu>();
				break;

			case Common.MenuModeType.SelectScene:
                m_menuCrew = gameObject.AddComponent<SelectScene>();
				break;
			default:
				break;
		}
	}

	//------------------------------------------------------
	//-
	//------------------------------------------------------
    void OnDestroy()
    {
        Common.sysPrint("Menu OnDestroy");
		release();
    }
    //------------------------------------------------------
    //-
    //------------------------------------------------------
    void OnApplicationQuit()
    {
        Common.sysPrint("Menu OnApplicationQuit");
		release();
    }
    //------------------------------------------------------
    //-
    //------------------------------------------------------
    void release()
    {
        // m_isLoaded stops a second run, since both OnApplicationQuit and OnDestroy call release.
        if( m_isLoaded )
        {   Destroy( m_menuCrew );
            m_isLoaded = false;
        }
    }
    //------------------------------------------------------
    //-
    //------------------------------------------------------
}
