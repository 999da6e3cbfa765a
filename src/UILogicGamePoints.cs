/*
 * Drives an NGUI scrolling track picker. Each area entry is one track, and selectedLight holds its
 * highlight at the same index. Next and Back spring the panel to a neighbouring index and pause
 * dragging. Update then waits out waitTime and re-reads the centered child, so both button and
 * drag input end in SetSelectedLight. Init must run first, and area must hold at least one entry.
 */
using UnityEngine;

public class UILogicGamePoints : UILogicBase {

	[SerializeField]
	GameObject[] area = null;
    [SerializeField]
    GameObject[] selectedLight = null;
	[SerializeField]
	UIPanel mPanel = null;					// 背景容器
	[SerializeField]
	GameObject arrowLeftBtn;
	[SerializeField]
	GameObject arrowRightBtn;
	[SerializeField]
	GameObject startBtn;

	[SerializeField]
	UILabel carName;
	[SerializeField]
	UILabel resultTime;

	/// <summary>
	/// Found lazily by searching upward from area[0] and then cached, so the scroll view, centering
	/// component and grid must all be ancestors of the first entry.
	/// </summary>
	UIScrollView mDrag;
	UIScrollView Drag
	{
		get
		{
			if(mDrag == null)
			{
				mDrag = NGUITools.FindInParents<UIScrollView>(area[0] );
			}
			return mDrag;
		}
	}

	UICenterOnChild mCenterOnChild;
	UICenterOnChild CenterOnChild
	{
		get
		{
			if(mCenterOnChild == null)
			{
				mCenterOnChild = NGUITools.FindInParents<UICenterOnChild>(area[0] );
			}
			return mCenterOnChild;
		}
	}

	UIGrid mUIGrid;
	UIGrid Grid
	{
		get
		{
			if(mUIGrid == null)
			{
				mUIGrid = NGUITools.FindInParents<UIGrid>(area[0] );
			}
			return mUIGrid;
		}
	}

	int curSelected;
	string origCenteredName = string.Empty;
	string curCenteredName = string.Empty;
	float waitTime;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// For half a second after a programmatic move, centering and dragging stay disabled so the
		// spring can settle before the centered child is read again.
		if( waitTime > 0 )
		{
			waitTime -= Time.deltaTime;
			return;
		}
		if(CenterOnChild.centeredObject != null)
		{
			CenterOnChild.enabled = true;
			Drag.enabled = true;

			// The selection is re-synced only when the centered child's name differs from
			// origCenteredName; the previous current name shifts into origCenteredName first.
			if(origCenteredName != CenterOnChild.centeredObject.name)
			{
				origCenteredName = curCenteredName;
				curCenteredName = CenterOnChild.centeredObject.name;

				SetSelectedLight( );
			}
		}
	}

	void SetSpringPanelTo(bool isNext)
	{
		waitTime = 0.5f;
		origCenteredName = area[curSelected].name;

		selectedLight[curSelected].SetActive( false );
		curSelected += (isNext ? 1 : -1);

		MenuSound.Singleton.playAudioSource( "ButtonMove" );
		// Each entry is one grid cell wide, so the x target is minus cellWidth times the index;
		// with cellWidth 300 and index 2 the panel springs to x = -600, keeping y and z.
		Vector3 movePos = new Vector3( -1 * Grid.cellWidth * curSelected, Drag.transform.localPosition.y, Drag.transform.localPosition.z );
		SpringPanel.Begin(Drag.gameObject, movePos,CenterOnChild.springStrength );

		// curSelected already equals the target, so SetSelectedLight finds the same index and does
		// not play the move sound a second time.
		curCenteredName = area[ curSelected ].name;
		CenterOnChild.enabled = false;
		Drag.enabled = false;

		SetSelectedLight( );
	}

	/// <summary>
	/// Callers must keep next within area and selectedLight, since this overload does not clamp it
	/// the way Next and Back do.
	/// </summary>
	public void SetSpringPanelTo( int next )
	{
		waitTime = 0.5f;
		origCenteredName = area[curSelected].name;

		selectedLight[curSelected].SetActive( false );
		curSelected = next;

		MenuSound.Singleton.playAudioSource( "ButtonMove" );
		Vector3 movePos = new Vector3( -1 * Grid.cellWidth * curSelected, Drag.transform.localPosition.y, Drag.transform.localPosition.z );
		SpringPanel.Begin(Drag.gameObject, movePos, CenterOnChild.springStrength );

		curCenteredName = area[ curSelected ].name;
		CenterOnChild.enabled = false;
		Drag.enabled = false;

		SetSelectedLight( );
	}

	public void Next(GameObject button)
	{
		if(curSelected < area.Length-1 )
		{
			SetSpringPanelTo( true );
		}
	}

	public void Back(GameObject button)
	{
		if( curSelected > 0 )
		{
			SetSpringPanelTo(false );
		}
	}

	void TrackSelected(GameObject button)
	{
		Messenger.Broadcast( "ClickRaceStart" );
	}

	void TrackDownload(GameObject button)
	{
		Messenger.Broadcast( "ClickRaceDownload" );
	}

	public void Init()
	{
		UIEventListener.Get( arrowLeftBtn ).onClick = Back;
		UIEventListener.Get( arrowRightBtn ).onClick = Next;
		UIEventListener.Get( startBtn ).onClick = TrackSelected;
		curSelected = 0;

		curCenteredName = area[0].name;
		origCenteredName = curCenteredName;

		SetSelectedLight();

		UC.GetTimeLine( transform ).GotoAndStop( 0 );
		UC.GetTimeLine( transform ).Play();
	}

	void OnEnable()
	{
		base.OnEnable();
	}

	void OnDisable()
	{
		base.OnDisable();
	}

	/// <summary>
	/// Clears every highlight, then lights the entry named curCenteredName and makes it current;
	/// the move sound plays only when the index changes, which covers selections made by dragging.
	/// </summary>
	void SetSelectedLight()
	{
		for(int i = 0; i < area.Length; i++ )
		{
			selectedLight[i].SetActive( false );

			if( area[i].name == curCenteredName )
			{
				selectedLight[i].SetActive( true );

				if( curSelected != i )
					MenuSound.Singleton.playAudioSource( "ButtonMove" );
				curSelected = i;
				CheckRLButton();
			}
		}
	}

	void CheckRLButton()
	{
		// Hides the arrow graphic at each end of the list; with a single entry both arrows are
		// hidden.
		if( curSelected == 0 )
		{
			arrowLeftBtn.transform.Find( "Arrows" ).gameObject.SetActive( false );
		}
		else
		{
			arrowLeftBtn.transform.Find( "Arrows" ).gameObject.SetActive( true );
		}
		if( curSelected == area.Length-1 )
		{
			arrowRightBtn.transform.Find( "Arrows" ).gameObject.SetActive( false );
		}
		else
		{	
			arrowRightBtn.transform.Find( "Arrows" ).gameObject.SetActive( true );
		}
	}

	public void SetNeedDownloadMark( bool need ,int idx )
	{
		area[idx].transform.Find( "Locking" ).gameObject.SetActive( need );
	}

	/// <summary>
	/// Swaps the start button's label sprite and its click target, so one button either downloads
	/// the track or starts the race.
	/// </summary>
	public void SetNeedDownloadBtn( bool need )
	{
		if( need )
		{
			UC.GetSpriteChange( startBtn.transform.Find( "Name" ) ).ChangeSprite( 1 );
			UIEventListener.Get( startBtn ).onClick = TrackDownload;
		}
		else
		{
			UC.GetSpriteChange( startBtn.transform.Find( "Name" ) ).ChangeSprite( 0 );
			UIEventListener.Get( startBtn ).onClick = TrackSelected;
		}
	}

	public UILogicRaceAreaData GetUILogicRaceAreaData( Transform _tr )
	{
		if( _tr )
		{
			return _tr.GetComponent<UILogicRaceAreaData>();
		}
		return null;
	}

	public SpringPanel GetSpringPanel(Transform _tr)
	{
		if( _tr )
		{
			return _tr.GetComponent<SpringPanel>();
		}
		return null;
	}
	
	public UICenterOnChild GetUICenterOnChild(Transform _tr)
	{
		if( _tr )
		{
			return _tr.GetComponents<UICenterOnChild>()[0];
		}
		return null;
	}
	
	public UIScrollView GetUIDraggablePanel(GameObject gObj)
	{
		if( gObj )
		{
			return NGUITools.FindInParents<UIScrollView>(gObj);
		}
		Debuger.LogWarning( GetType() + " requires " + typeof(UIScrollView) + " on a parent object in order to work" , this );
		return null;
	}

	public void SetBestRecordCarType( string _name )
	{
		carName.text = _name;
	}

	public void SetBestRecordTime( string _name )
	{
		resultTime.text = _name;
	}

	public int GetCurSelected( )
	{
		return curSelected;
	}
}
