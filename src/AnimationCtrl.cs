/*
 * Plays a rider's clips through the ModelGraphicsHandler on the same object and eases a camber
 * angle toward a target. playAnimation builds the clip name, records it in m_playingList and
 * starts it, and the random, special and overturn helpers pick an index and call it. Each Update
 * drops finished names from that list and clears the special and overturn flags once none is left.
 * It then steps the camber angle and passes it to the handler with the idle flag.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimationCtrl : MonoBehaviour
{
	public static int AnimSexCount = 2;
	public static int AnimTypeCount = 4;
	
	public enum AnimationType {
	    AT_Base		= 0,
	    AT_Special	= 1,
	    AT_Crash	= 2,
	    AT_Menu     = 3,
	}
	
	private ModelGraphicsHandler m_modelGraphicsHandler;
	private float m_camberAngle = 0.0f;
	private float m_targetCamberAngle = 0.0f;
	private bool m_isPlayingSpecial = false;
	private bool m_isPlayingOverturn = false;
	private List<string> m_playingList = new List<string>();

	void Awake()
	{
		m_modelGraphicsHandler = GetComponent<ModelGraphicsHandler>();
	}
	
	void Update()
	{
		bool canVitalSwitch = true;
		// Walks backwards so RemoveAt does not skip the next entry. While any listed clip plays,
		// the camber is held at zero; once the list empties, the flags reset so a new special clip
		// may start.
		for (int i = m_playingList.Count - 1; i >= 0; i--) {
			if(m_modelGraphicsHandler.IsPlaying(m_playingList[i])) {
				canVitalSwitch = false;
				m_camberAngle = 0.0f;
			} else {
				m_playingList.RemoveAt(i);
			}
		}
		if (canVitalSwitch) {
			m_isPlayingSpecial = false;
			m_isPlayingOverturn = false;
		}
		
		if(!m_modelGraphicsHandler.IsGhost) {
			
		// Moves 3 degrees per frame, then snaps: going from 0 toward 10 gives 3, 6, 9 and then 10,
		// because the remaining gap of 1 is within 3. Ghosts skip this step.
		if (Mathf.Abs(m_camberAngle - m_targetCamberAngle) > 3.0f) {
	 		if (m_camberAngle > m_targetCamberAngle) {
		 		m_camberAngle -= 3.0f;
			} else {
				m_camberAngle += 3.0f;
			}
		} else {
			m_camberAngle = m_targetCamberAngle;
	 	}
		
		}
		
		m_modelGraphicsHandler.setCurrentTurnAngle(m_camberAngle, canVitalSwitch);
	}
	
	public bool playAnimation(AnimationType type, int index)
	{
        // A truck refuses new clips until the overturn clip ends, and the refused name is not
        // tracked.
        if (m_isPlayingOverturn && m_modelGraphicsHandler.IsTruck){
            return false;
        }
        string targetAnimName = m_modelGraphicsHandler.getAnimationName(type, index, m_modelGraphicsHandler.RectID);
        if (m_modelGraphicsHandler.IsLoli && m_modelGraphicsHandler.IsFemale)
        {
            targetAnimName = targetAnimName.Replace("w_", "x_");
        }
        m_playingList.Add(targetAnimName);
        return m_modelGraphicsHandler.PlayAnimation(targetAnimName);
	}
	
	public void playSpecialAnimation()
	{
		if(m_isPlayingSpecial) {
			return;
		}

		ModelGraphicsHandler.CharaSex sex;
		if (m_modelGraphicsHandler.IsFemale) {
			sex = ModelGraphicsHandler.CharaSex.CS_FEMALE;
		} else {
			sex = ModelGraphicsHandler.CharaSex.CS_MALE;
		}
		int count = Singleton<CharacterCustomizeDatabase>.Instance.GetAnimCount(sex, AnimationType.AT_Special);
		// The integer Random.Range excludes its max, so any clip 0 to count-1 can be chosen.
		int searchIndex = Random.Range(0, count);
		playAnimation(AnimationType.AT_Special, searchIndex);
		// The name is tracked a second time, without the w_ to x_ swap; Update drops each copy
		// once that name stops playing.
		m_playingList.Add(m_modelGraphicsHandler.getAnimationName(AnimationType.AT_Special, searchIndex, m_modelGraphicsHandler.RectID));
		m_isPlayingSpecial = true;
	}
	
	public void playRandomAnimation(AnimationType type) {
        if (m_modelGraphicsHandler == null)
        {
            return;
        }
        ModelGraphicsHandler.CharaSex sex = m_modelGraphicsHandler.IsFemale ? ModelGraphicsHandler.CharaSex.CS_FEMALE : ModelGraphicsHandler.CharaSex.CS_MALE;
		
		int count = Singleton<CharacterCustomizeDatabase>.Instance.GetAnimCount(sex, type);
		int searchIndex = Random.Range(0, count);
		playAnimation(type, searchIndex);
		m_playingList.Add(m_modelGraphicsHandler.getAnimationName(type, searchIndex, m_modelGraphicsHandler.RectID));
	}
	
	public void playOverturn()
	{
		playAnimation(AnimationType.AT_Crash, 1);
		m_isPlayingSpecial = true;
		// Clearing first makes Update wait only on the crash clip before it resets the flags, and
		// m_isPlayingSpecial blocks playSpecialAnimation meanwhile.
		m_playingList.Clear();
		m_playingList.Add(m_modelGraphicsHandler.getAnimationName(AnimationType.AT_Crash, 1, m_modelGraphicsHandler.RectID));
		m_isPlayingOverturn = true;
	}
	
	public void setCamberAngle(float angle)
	{
		m_targetCamberAngle = angle;
	}
	
	public AnimationClip getCurrentAnimClip()
	{
		return m_modelGraphicsHandler.RidderNode.animation.clip;
	}
	
	public bool isPlaying()
	{
		return m_modelGraphicsHandler.RidderNode.animation.isPlaying;
	}
}
