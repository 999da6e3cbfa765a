// The game's menu tutorial screen, a row of CutScene dialogs driven by Novice_Menu, missing from src; written from its callers. The in-race tutorial screens derive from it.
using UnityEngine;

/// <summary>
/// Tutorial overlay made of cut scenes (see CutScene in UIGeneralUnit.cs). Initilize shows the
/// first one; the driver then advances dialogs and scenes by index. Its buttons are armed while
/// the driver runs.
/// </summary>
public class UIlogicNovice_Menu : UILogicBase
{
	[SerializeField]
	protected CutScene[] m_CutScenes = new CutScene[0];
	/// <summary>
	/// The guide's exit, one in each cut scene's window: a tap asks the driver to leave ("Novice_Menu_Exit").
	/// </summary>
	[SerializeField]
	private GameObject[] m_ExitBtns = new GameObject[0];

	/// <summary>
	/// The event that this screen's driver waits for on a tap. The cut scenes send the menu guide's
	/// own; an in-race screen hands a tap on its showing scene on under its driver's event.
	/// </summary>
	protected virtual string NextEvent { get { return null; } }

	protected override void OnEnable()
	{
		base.OnEnable();
		if (NextEvent != null) Messenger.AddListener("Novice_Menu_GoToNextScene", HandOnNext);
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		if (NextEvent != null) Messenger.RemoveListener("Novice_Menu_GoToNextScene", HandOnNext);
	}

	private void HandOnNext()
	{
		if (System.Array.Exists(m_CutScenes, c => c.m_Scene.activeSelf)) Messenger.Broadcast(NextEvent);
	}

	private void ClickExit(GameObject button)
	{
		Messenger.Broadcast("Novice_Menu_Exit");
	}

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
		foreach (GameObject exit in m_ExitBtns)
		{
			UIEventListener.Get(exit).onClick = ClickExit;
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
		foreach (GameObject exit in m_ExitBtns)
		{
			UIEventListener.Get(exit).onClick = UC.Wait;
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
