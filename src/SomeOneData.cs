/*
 * A ScriptableObject asset holding an array of serializable ModelData records, each a name plus
 * integer selections for vehicle and character parts.
 */
using UnityEngine;
using System;

[Serializable]
public class ModelData
{
	public string	Name;
	public int	MotoType;
	public int	ShellColor;
	public int	Shell;
	public int	Paint;
	public int	Engine;
	public int	Wheel;
	public int	CharType;
	public int	CharIndex;
	public int Suit;
	public int	Head;
	public int	Back;
}

[Serializable]
public class SomeOneData : ScriptableObject {
	public ModelData[] m_data;
}
