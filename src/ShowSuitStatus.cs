/*
 * Lets a popup list pick one suit status record and show it. Start hooks the popup's change event,
 * Update loads the records once and adds their indices as items, and each selection writes that
 * record's fields to the selected text box.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShowSuitStatus : MonoBehaviour 
{
	[SerializeField]
	TextBoxSelector m_Text=null;

	[SerializeField]
	UIPopupList m_List=null;
	
	List<SuitStatusUnit> m_ListOfSuitStatusUnit=null;


	void Start () 
	{
		EventDelegate.Add(m_List.onChange,ShowDataAtIdx);
	}
	
	void Update () 
	{
		if(m_ListOfSuitStatusUnit==null)
		{
			m_ListOfSuitStatusUnit = SingletonClass<GamePlayRecorder>.Singleton.GetSuitStatusUnitSet();
			// Items are added only once, since the list is no longer null on later frames.
			for(int i=0;i<m_ListOfSuitStatusUnit.Count;i++)
			{
				m_List.items.Add(i.ToString());
			}
		}
		
	}

	void OnClick()
	{
	}

	void ShowDataAtIdx()
	{
		// This guards against a selection change before Update has loaded the records.
		if(m_ListOfSuitStatusUnit==null)
			return;

		// Popup values are index strings, so "2" shows the third record.
		int i = int.Parse(m_List.value);
		
		m_Text.GetCurLabel().text = "(a) Suit ID : " + m_ListOfSuitStatusUnit[i].m_id;
		m_Text.GetCurLabel().text += "\n (b) LV : " + m_ListOfSuitStatusUnit[i].m_Lv;
		m_Text.GetCurLabel().text += "\n (c) UpdateDate : " + m_ListOfSuitStatusUnit[i].m_date.toSting();
	}
}
