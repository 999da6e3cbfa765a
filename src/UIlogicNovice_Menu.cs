// The game's menu tutorial screen, a row of CutScene dialogs driven by Novice_Menu, missing from src; written from its callers. The in-race tutorial screens derive from it.
using UnityEngine;

/// <summary>
/// Tutorial overlay made of cut scenes (see CutScene in UIGeneralUnit.cs). Initilize shows the
/// first one; the driver then advances dialogs and scenes by index.
/// </summary>
public class UIlogicNovice_Menu : UILogicBase
{
	[SerializeField]
	protected CutScene[] m_CutScenes = new CutScene[0];

	/// <summary>
	/// Hides every cut scene but the first, which shows with its first dialog armed.
	/// </summary>
	public void Initilize()
	{
		for (int i = 0; i < m_CutScenes.Length; i++)
		{
			ShowCutScene(i, i == 0);
		}
	}

	/// <summary>
	/// Arms the buttons of the cut scenes that show.
	/// </summary>
	public void AttachCallBackFunctions()
	{
		for (int i = 0; i < m_CutScenes.Length; i++)
		{
			m_CutScenes[i].InitializeBtnAttach(m_CutScenes[i].m_Scene.activeSelf);
		}
	}

	/// <summary>
	/// Points every button at UC.Wait.
	/// </summary>
	public void UnattachCallBackFunctions()
	{
		for (int i = 0; i < m_CutScenes.Length; i++)
		{
			m_CutScenes[i].InitializeBtnAttach(false);
		}
	}

	public void ShowCutScene(int sceneIdx, bool isShow)
	{
		m_CutScenes[sceneIdx].m_Scene.SetActive(isShow);
		m_CutScenes[sceneIdx].InitializeBtnAttach(isShow);
	}

	public string GetCutSceneCurBroadcastMsg(int sceneIdx)
	{
		return m_CutScenes[sceneIdx].GetCurDialogEventMsg();
	}

	public int GetCutSceneNum()
	{
		return m_CutScenes.Length;
	}

	/// <summary>
	/// False once the scene has no dialog left.
	/// </summary>
	public bool GotoNextDialog(int sceneIdx)
	{
		return m_CutScenes[sceneIdx].GotoNextDialog();
	}
}
