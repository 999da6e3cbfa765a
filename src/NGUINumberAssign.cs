/*
 * Shows an integer as a row of digit sprites, slot 0 being the ones digit and higher slots lying
 * further left. Awake captures the scene layout (gaps, edges, centre, sign offsets) and then
 * forces a first display. AssignNumber sets each digit's sprite, can hide leading zero slots, and
 * realigns the row right, centre or left. It then places the positive or negative sign sprite left
 * of the highest shown digit. Number and AssignNumber run Awake lazily, so they work even before
 * Unity has called it.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/Number Assign")]
public class NGUINumberAssign : MonoBehaviour {
	[SerializeField] private bool m_hideZero;
	[SerializeField] private AssignType m_assign;

	[SerializeField] private bool m_useNumberInterval = false;
	[SerializeField] private int m_numberInterval = 10;

	[SerializeField] private SignType m_signType = SignType.Normal;

	[SerializeField] private bool m_useSignInterval = false;
	[SerializeField] private int m_signInterval = 10;
	[SerializeField] private UISprite m_positiveSign;
	[SerializeField] private UISprite m_negitiveSign;

	public NGUISpriteChange[] m_numbers;
	private GameObject[] m_numGOs;
	private Transform[] m_numTrans;

	private float m_positiveSignIntval;
	private float m_negitiveSignIntval;

	private float[] m_interval;
	private float m_rightX;
	private float m_rightestX;
	private float m_centerX;
	private float m_leftX;
	private float m_leftestX;

	/// <summary>
	/// Awake overwrites this right away through its forced AssignNumber call.
	/// </summary>
	private int m_num = int.MaxValue;
	private bool m_isAwake = false;

	public int Number {
		get {
			if(m_isAwake == false) { Awake(); }
			return m_num;
		}
	}

	public int MaxDigit { get { return m_numbers.Length; } }

	private void Awake() {
		if(m_isAwake == false) {
			m_isAwake = true;
			int num = MaxDigit;
			m_numGOs = new GameObject[num];
			m_numTrans = new Transform[num];
			for(int i=0; i<num; i++) {
				m_numGOs[i] = m_numbers[i].gameObject;
				m_numTrans[i] = m_numbers[i].transform;
			}

			// num becomes the leftmost slot index, and m_interval[i] is the x of slot i minus the
			// x of slot i+1; slots at x 20, 0, -20 give gaps {20, 20}.
			num--;
			m_interval = new float[num];

			for(int i=0; i<num; m_interval[i] = m_numTrans[i].localPosition.x-m_numTrans[++i].localPosition.x);
			// Sign offsets are measured from the leftmost slot and reapplied later relative to
			// whichever digit the sign follows.
			if(m_positiveSign) { m_positiveSignIntval = m_numTrans[num].localPosition.x-m_positiveSign.cachedTransform.localPosition.x; }
			if(m_negitiveSign) { m_negitiveSignIntval = m_numTrans[num].localPosition.x-m_negitiveSign.cachedTransform.localPosition.x; }

			m_leftX = m_numTrans[num].localPosition.x;
			// localScale.x is used as a digit's width, so the "est" values are outer edges rather
			// than centres.
			m_leftestX = m_leftX-m_numTrans[num].localScale.x/2;
			m_rightX = m_numTrans[0].localPosition.x;
			m_rightestX = m_rightX+m_numTrans[0].localScale.x/2;
			m_centerX = (m_leftX+m_rightX)/2;

			// Shows the largest number with MaxDigit digits (999 for three slots), so every slot
			// is active and laid out once.
			AssignNumber((int)Mathf.Pow(10, MaxDigit)-1, true);
		}
	}

	private void Start() {
	}

	public void AssignNumber(int _number, bool _force = false) {
		if(m_isAwake == false) { Awake(); }

		if(m_num == _number && _force == false) {
			return;
		}
		m_num = _number;
		// m_num keeps the sign for the sign sprites, and only the digits use the absolute value.
		_number = Mathf.Abs(_number);

		int maxDigit = MaxDigit;
		int digit = 0;
		// Digits are filled least significant first, and digit counts the significant ones; 305 in
		// four slots gives sprites 5, 0, 3, 0 and digit 3.
		for(int i=0; i<maxDigit; i++) {
			m_numGOs[i].SetActive(true);
			if(_number > 0) {
				m_numbers[i].ChangeSprite(_number%10);
				_number = Mathf.FloorToInt(_number/10f);
				digit++;
			}
			else {
				m_numbers[i].ChangeSprite(0);
			}
			m_numbers[i].Sprite.MarkAsChanged();
		}
		digit = Mathf.Max(1, digit);	// 若0的话成1
		
		// Fixed-gap mode ignores the captured spacing and lays out slots by their widths plus
		// m_numberInterval.
		if(m_useNumberInterval) {
			Vector3 pos = m_numTrans[0].localPosition;
			switch(m_assign) {
				case AssignType.Right:
					pos.x = m_rightestX-m_numTrans[0].localScale.x/2;
					break;
				case AssignType.Center:
					// For two digits 10 wide with a gap of 4, the length is 24 and its half is 12,
					// so slot 0's centre lands at centre + 12 - 5 = centre + 7.
					float fLength = m_numberInterval*(digit-1);
					for(int i=0; i<digit; i++) {
						fLength += m_numTrans[i].localScale.x;
					}
					fLength = fLength/2;

					pos.x = m_centerX+fLength-m_numTrans[0].localScale.x/2;
					break;
				case AssignType.Left:
					float length = m_numberInterval*(digit-1);
					for(int i=0; i<digit; i++) {
						length += m_numTrans[i].localScale.x;
					}

					pos.x = m_leftestX+length-m_numTrans[0].localScale.x/2;;
					break;
			}
			m_numTrans[0].localPosition = pos;

			// Each next slot sits left of the previous one by the gap plus half of each slot's
			// width.
			for(int i=0, iMax=maxDigit-1; i<iMax; i++) {
				pos = m_numTrans[i+1].localPosition;
				pos.x = m_numTrans[i].localPosition.x-m_numberInterval-m_numTrans[i].localScale.x/2-m_numTrans[i+1].localScale.x/2;
				m_numTrans[i+1].localPosition = pos;
			}

		}
		else {
			if(m_hideZero) {
				// With captured spacing, Right alignment moves nothing after the forced first
				// layout, since hidden zeros lie on the left.
				if(m_assign != AssignType.Right || _force == true) {
					Vector3 pos = m_numTrans[0].localPosition;
					switch(m_assign) {
						case AssignType.Right:
							pos.x = m_rightX;
							break;
						case AssignType.Center:
							float fLength = 0;
							// The sum of the first digit-1 gaps is the distance between the
							// outermost shown digits' centres.
							for(int i=0, iMax=digit-1; i<iMax; fLength+=m_interval[i++]);
							fLength = fLength/2;

							pos.x = m_centerX+fLength;
							break;
						case AssignType.Left:
							float length = 0;
							for(int i=0, iMax=digit-1; i<iMax; length+=m_interval[i++]);

							pos.x = m_leftX+length;
							break;
					}
					m_numTrans[0].localPosition = pos;

					for(int i=0, iMax=maxDigit-1; i<iMax; i++) {
						pos = m_numTrans[i+1].localPosition;
						pos.x = m_numTrans[i].localPosition.x-m_interval[i];
						m_numTrans[i+1].localPosition = pos;
					}
				}
			}
		}

		// Zero still keeps one slot visible because digit is at least 1.
		if(m_hideZero) {
			for(int i=digit; i<maxDigit; i++) {
				m_numGOs[i].SetActive(false);
			}
		}

		// positive
		if(m_positiveSign) {
			// Zero shows the positive sign only under Positive_Zero.
			bool enable = m_num>0 || (m_num==0 && m_signType==SignType.Positive_Zero);
			m_positiveSign.enabled = enable;
			if(enable) {
				Vector3 pos = m_positiveSign.cachedTransform.localPosition;
				// When zeros are hidden, the sign follows the highest shown digit; otherwise it
				// follows the leftmost slot.
				int index = m_hideZero ? digit-1 : maxDigit-1;
				if(m_useSignInterval) {
					pos.x = m_numTrans[index].localPosition.x-m_signInterval-m_numTrans[index].localScale.x/2-m_positiveSign.cachedTransform.localScale.x/2;
				}
				else {
					pos.x = m_numTrans[index].localPosition.x-m_positiveSignIntval;
				}
				m_positiveSign.cachedTransform.localPosition = pos;
			}
		}
		// negitive
		if(m_negitiveSign) {
			// Zero shows the negative sign only under Negitive_Zero.
			bool enable = m_num<0 || (m_num==0 && m_signType==SignType.Negitive_Zero);
			m_negitiveSign.enabled = enable;
			if(enable) {
				Vector3 pos = m_negitiveSign.cachedTransform.localPosition;
				int index = m_hideZero ? digit-1 : maxDigit-1;
				if(m_useSignInterval) {
					pos.x = m_numTrans[index].localPosition.x-m_signInterval-m_numTrans[index].localScale.x/2-m_negitiveSign.cachedTransform.localScale.x/2;
				}
				else {
					pos.x = m_numTrans[index].localPosition.x-m_negitiveSignIntval;
				}
				m_negitiveSign.cachedTransform.localPosition = pos;
			}
		}
	}

	public enum AssignType {
		Right,
		Center,
		Left
	}

	public enum SignType {
		Normal,
		Positive_Zero,
		Negitive_Zero,
	}
}
