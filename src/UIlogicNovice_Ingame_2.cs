// The game's second in-race tutorial screen, missing from src; written from its callers (UIProxy NOVICE_INGAME_2_*, StoryMode, TA).

/// <summary>
/// The same cut-scene tutorial as the menu one, registered under its own name.
/// </summary>
public class UIlogicNovice_Ingame_2 : UIlogicNovice_Menu
{
	protected override string NextEvent { get { return "Novice_Ingame_2_GoToNextScene"; } }
}
