/*
 * Shows one step of the novice guide by jumping a timeline to the frame index of a
 * NoviceGuideState, and closes it when the player taps continue. A static onFinish callback runs
 * once on that tap and is then cleared. After a 0.1 second delay, the guide manager is re-enabled.
 */
using UnityEngine;

public class UILogicNoviceGuide : UILogicBase
{
	public delegate void OnFinish();

	public enum NoviceGuideState
	{
		None,
		Top,
		Story,
		StoryArea,
		StoryStage,
		StoryNote,
		StoryPlazaCar,
		StoryPlazaCarUpgrade,
		StoryPlazaRider,
		PlazaNext,
		PropsSelect,
		PropsStart,
		AnyPlazaCar,
		AnyPlazaRider,
		TellingFirstTimeIn,
		TellingFirstTimeGame,
		TellingFirstTimePlaza,
		TellingFirstTimePass
	}

	[SerializeField]
	private TimeLineJumpBehavior jump_guide;

	[SerializeField]
	private GameObject m_ClickContinue;

	public static OnFinish onFinish;

	public UILogicNoviceGuide()
	{
	}

	private void OnEnable()
	{
		base.OnEnable();
	}

	private void OnDisable()
	{
		base.OnDisable();
	}

	private void Start()
	{
		UIEventListener.Get(m_ClickContinue).onClick = ClickContinue;
	}

	private void Update()
	{
	}

	public void ShowNoviceGuide(NoviceGuideState type)
	{
		// Jumping to 0 first resets the timeline, so showing the same state again replays it; 0 is
		// also the None state.
		jump_guide.JumpOther(0, 0f);
		jump_guide.JumpOther((int)type, 0f);
	}

	public void ClickContinue(GameObject button)
	{
		if (onFinish != null)
		{
			onFinish();
		}
		onFinish = null;
		jump_guide.JumpOther(0, 0f);
		base.Invoke("NextNoviceGuide", 0.1f);
	}

	private void NextNoviceGuide()
	{
		SingletonClass<NoviceGuideManager>.Singleton.NoviceGuideEnable = true;
	}
}
