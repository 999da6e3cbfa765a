// The game's pause screen of another version, missing from src; only its status enum is called (StoryMode), so it is given here over the current PauseMenu.MenuType.

public class UILogicPause : UILogicBase
{
	/// <summary>
	/// Same values as PauseMenu.MenuType, which StoryMode compares it with.
	/// </summary>
	public enum OverallStatus
	{
		CloseAllMenus = (int)PauseMenu.MenuType.Non,
	}
}
