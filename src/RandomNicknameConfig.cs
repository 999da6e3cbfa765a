using UnityEngine;

//! ランダム名称
public class RandomNicknameConfig : ScriptableObject
{
	public string[] m_lastNames;	//!< 苗字
	/// <summary>
	/// Nicknames pair a last name with a first name.
	/// </summary>
	public string[] m_firstNames;	//!< 名前
}
