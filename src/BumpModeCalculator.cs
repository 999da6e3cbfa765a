using UnityEngine;

/// <summary>
/// The bump combo timer of bump-goal stages (added by StoryMode). Each new bump restarts the
/// timer at StageData.m_bumpComboTime; every m_bumpComboNum bumps in a row raise
/// RaceData.m_bumpScoreRatio by m_bumpAddScoreRatio, up to m_bumpMaxScoreRatio. When the timer
/// runs out the combo ends: BumpCombo goes back to 0 and the ratio to 1.
/// </summary>
public class BumpModeCalculator : MonoBehaviour
{
	private int m_lastCombo = 0;
	private float m_timer = 0.0f;

	void Update()
	{
		RaceData raceData = SingletonClass<RaceData>.Singleton;
		StageData stageData = SingletonClass<StageData>.Singleton;
		if (raceData.BumpCombo > m_lastCombo)
		{
			m_timer = stageData.m_bumpComboTime;
			for (int combo = m_lastCombo + 1; combo <= raceData.BumpCombo; ++combo)
			{
				if (stageData.m_bumpComboNum > 0 && combo % stageData.m_bumpComboNum == 0)
				{
					raceData.m_bumpScoreRatio = Mathf.Min(raceData.m_bumpScoreRatio + stageData.m_bumpAddScoreRatio, stageData.m_bumpMaxScoreRatio);
					raceData.m_bumpAddScoreCount++;
				}
			}
			m_lastCombo = raceData.BumpCombo;
		}
		else if (m_lastCombo > 0)
		{
			m_timer -= Time.deltaTime;
			if (m_timer <= 0.0f)
			{
				m_timer = 0.0f;
				m_lastCombo = 0;
				raceData.m_bumpScoreRatio = 1.0f;
				raceData.BumpCombo = 0;
			}
		}
	}

	/// <summary>
	/// The share of the combo time left, 0 to 1, for the HUD's combo bar.
	/// </summary>
	public float GetFillAmount()
	{
		float comboTime = SingletonClass<StageData>.Singleton.m_bumpComboTime;
		return comboTime > 0.0f ? Mathf.Clamp01(m_timer / comboTime) : 0.0f;
	}
}
