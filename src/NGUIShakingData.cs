/*
 * Produces a shaking value that eases between randomly drawn targets, each leg lasting
 * m_frequenceSec. The owner calls Update with elapsed seconds and reads NowValue. Degree blends
 * the draw range between the lower and upper bounds. Play starts endless random shaking, while
 * Resume eases once to a given value and then stops.
 */
using UnityEngine;

[System.Serializable]
public class NGUIShakingData {
	// degree range
	public float m_lowerBoundMinValue;
	public float m_lowerBoundMaxValue;
	public float m_upperBoundMinValue;
	public float m_upperBoundMaxValue;
	public float m_frequenceSec;
	public UITweener.Method m_method;
	public Direction m_direction = Direction.BOTH; 
	
	private float m_degree = 0;
	private float m_nowBoundMinValue;
	private float m_nowBoundMaxValue;
	private float m_tarValue;
	private float m_oriValue;
	private float m_nowValue;
	private float m_totalSec;
	private bool m_enable = false;
	private bool m_reume = false;

	public float Degree {
		get { return m_degree; }
		set {
			value = Mathf.Clamp01(value);
			m_degree = value;
			
			// Linear blend: a degree of 0.5 with a lower min of 0 and an upper min of 10 gives 5.
			m_nowBoundMinValue = m_lowerBoundMinValue*(1-m_degree)+m_upperBoundMinValue*m_degree;
			m_nowBoundMaxValue = m_lowerBoundMaxValue*(1-m_degree)+m_upperBoundMaxValue*m_degree;		
		}
	}
	public float NowValue { get { return m_nowValue; } }

	public void Update(float _sec) {
		if(m_enable == false) {
			return;
		}

		m_totalSec += _sec;

		// Clamping keeps progress within one leg, so the eased fraction stays in 0..1.
		m_totalSec = Mathf.Clamp(m_totalSec, 0, m_frequenceSec);
		
		// A zero duration jumps straight to the target.
		float percent = (m_frequenceSec==0) ? 1f : TweenMethod.Tween(m_totalSec/m_frequenceSec, m_method, false);

		m_nowValue = m_oriValue*(1-percent) + m_tarValue*percent;
		
		if(m_totalSec >= m_frequenceSec) {	// 時間到
			if(m_reume) {
				m_enable = false;
				m_reume = false;
			}
			else {
				m_totalSec = 0;
				m_oriValue = m_tarValue;
				// The break on a collapsed range prevents an endless redraw when no other value
				// can be drawn.
				while(Mathf.Approximately(m_tarValue, m_nowValue)) {	// 抽到一樣的話使重抽
					if(Mathf.Approximately(m_nowBoundMinValue, m_nowBoundMaxValue)) {
						break;
					}
					m_tarValue = Random.Range(m_nowBoundMinValue, m_nowBoundMaxValue);
					switch(m_direction) {
						case Direction.NEGATIVE:
							m_tarValue = -m_tarValue;
							break;
						case Direction.BOTH:
							if(Random.Range(0, 2) == 1) {
								m_tarValue = -m_tarValue;
							}
							break;
					}
				}		
			}
		}
	}

	public void Play() {
		m_enable = true;
		m_reume = false;
		// A full elapsed time with the target equal to the current value makes the first Update
		// draw a new target immediately.
		m_totalSec = m_frequenceSec;
		m_tarValue = m_nowValue;
	}

	public void Resume(float _value) {
		m_enable = true;
		m_reume = true;
		m_totalSec = 0;
		m_oriValue = m_nowValue;
		m_tarValue = _value;
	}

	public bool IsStop() {
		return !m_enable && !m_reume;
	}

	public enum Direction {
		POSITIVE, 
		NEGATIVE, 
		BOTH
	}
}
