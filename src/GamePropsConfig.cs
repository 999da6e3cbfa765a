//! ゲームで使用するアイテムの設定
//! サーバから取得したIDとアイテム名を対応させる目的

using UnityEngine;
using System.Collections.Generic;

public class GamePropsConfig : ScriptableObject
{
	[SerializeField]
	private GameProps[] m_gameProps;
	//! ディクショナリ
	private Dictionary<int, string> m_dicGameProps;

	//! ディクショナリ（ID-アイテム名）の作成
	public void CreateDictionary()
	{
		// Each call builds a new dictionary, so CreateDictionary must run before GetPropsName.
		// Dictionary.Add throws if two serialized entries share an id.
		m_dicGameProps = new Dictionary<int, string>();

		for( int i = 0; i < m_gameProps.Length; ++i )
		{
			m_dicGameProps.Add( m_gameProps[i].id, m_gameProps[i].Name );
		}
	}

	//! アイテムIDからアイテム名を取得する
	public string GetPropsName( int id )
	{
		//value の初期(null)を許容しない。NullReferenceExceptionを防ぐためにString.Empty
		string value = string.Empty;
		// An unknown id returns string.Empty rather than null, so callers can use the result
		// without a null check.
		bool result = m_dicGameProps.TryGetValue(id, out value);
		if( result )
		{
			return value;
		}

		return string.Empty;
	} 
}
