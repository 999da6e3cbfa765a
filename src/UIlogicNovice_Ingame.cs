// The game's first in-race tutorial screen, missing from src; written from its callers (UIProxy NOVICE_INGAME_*, StoryMode, TA).
using UnityEngine;

/// <summary>
/// The menu tutorial's cut scenes plus an exit button that can be shown or hidden.
/// </summary>
public class UIlogicNovice_Ingame : UIlogicNovice_Menu
{
	[SerializeField]
	private GameObject m_Exit;

	protected override string NextEvent { get { return "Novice_Ingame_GoToNextScene"; } }

	public void SetExitActive(bool isActive)
	{
		m_Exit.SetActive(isActive);
	}
}
