/*
 * Shows a race area's image, path, direction and name sprites from a single AreaType. Setting Area
 * stores the value and applies it at once through SetAreaData. Each track has a normal and an _R
 * value next to each other, even for normal and odd for _R.
 */
using UnityEngine;

public class UILogicRaceAreaData : MonoBehaviour {

	public enum AreaType
	{
		SunsetDam = 0,
		SunsetDam_R = 1,
		Midnight = 2,
		Midnight_R = 3,
		PolarTown = 4,
		PolarTown_R = 5,
		OrientPort = 6,
		OrientPort_R = 7,
	}
	public enum AreaNameType
	{
		Greatdam = 0,
		Taipei = 1,
		Heylong = 2,
		Shanghai = 3,
	}
	[SerializeField]
	private GameObject areaImage;
	[SerializeField]
	private GameObject areaClockwise;
	[SerializeField]
	private GameObject areaName;	
	[SerializeField]
	private GameObject areaPath;	

	private AreaType area;
	public AreaType Area
	{
		get{ return area; }
		set
		{
			area = value;
			SetAreaData(area);
		}
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void SetAreaData( AreaType areaType)
	{
		// Image and path sprites are indexed by the raw area value 0–7.
		UC.GetSpriteChange( areaImage.transform).ChangeSprite((int)areaType);
		UC.GetSpriteChange( areaPath.transform).ChangeSprite((int)areaType);
	    // Direction index is the value's parity: PolarTown_R (5) → 1, PolarTown (4) → 0.
	    UC.GetSpriteChange(areaClockwise.transform).ChangeSprite((int)areaType%2);
		// Both variants of a track share one name sprite, e.g. Midnight_R (3) → Taipei (1); a
		// value outside the enum matches no case and leaves the name sprite unchanged.
		switch( areaType)
		{
		case AreaType.SunsetDam:
		case AreaType.SunsetDam_R:		
			UC.GetSpriteChange( areaName.transform).ChangeSprite((int)AreaNameType.Greatdam);	break;
		case AreaType.Midnight:
		case AreaType.Midnight_R:
			UC.GetSpriteChange( areaName.transform).ChangeSprite((int)AreaNameType.Taipei);		break;
		case AreaType.PolarTown:
		case AreaType.PolarTown_R:
			UC.GetSpriteChange( areaName.transform).ChangeSprite((int)AreaNameType.Heylong);	break;
		case AreaType.OrientPort:
		case AreaType.OrientPort_R:
			UC.GetSpriteChange( areaName.transform).ChangeSprite((int)AreaNameType.Shanghai);	break;
		}		
	}
}
