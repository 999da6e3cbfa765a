/*
 * Keeps one shared record of currency totals and per-source and per-loss counts, and turns it into
 * key/value text through reflection. The private constructor maps single-letter keys to
 * properties, sizes each count list to its enum's Max and zeroes the totals. getSaveStr reads
 * every mapped property by reflection, with the list properties going through getListString.
 * setListString parses such text back into an existing list.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Reflection; 

public class SRLog{
	
	/// <summary>
	/// Values index _coinSources and _dollarSources; Max sets their length to 6.
	/// </summary>
	public enum SourceType{
		Buy 				= 0,
		Story 				= 1,
		TASingle 			= 2,
		TAWorldCup 			= 3,
		Quest 				= 4,
		SpeedCode 			= 5,

		Max 				= 6,
	}

	/// <summary>
	/// Values index _coinLoses and _dollarLoses; Max sets their length to 6.
	/// </summary>
	public enum LoseType{
		Tickets 			= 0,
		Moto 				= 1,
		Character 			= 2,
		MotoLevel 			= 3,
		MotoPart 			= 4,
		Coin 				= 5,

		Max 				= 6,
	}
	private const string 	Version 			= "a";

	// ===================================
	// 	    Get&Set 
	// ===================================
	public int DollarsStr {
		get{return _dollars;}
		set{_dollars=value;}
	}
	/// <summary>
	/// String forms of the totals; the setters use int.Parse, so non-numeric text throws
	/// FormatException.
	/// </summary>
	public string DollarsStr2{
		get{return _dollars.ToString();}
		set{_dollars=int.Parse(value);}
	}
	
	public int CoinStr {
		get{return _coins;}
		set{_coins=value;}
	}
	public string CoinStr2{
		get{return _coins.ToString();}
		set{_coins=int.Parse(value);}
	}

	public int TicketsStr {
		get{return _tickets;}
		set{_tickets=value;}
	}
	public string TicketsStr2{
		get{return _tickets.ToString();}
		set{_tickets=int.Parse(value);}
	}

	public int OpenOnlineStr {
		get{return _openOnline;}
		set{_openOnline=value;}
	}
	public string OpenOnlineStr2{
		get{return _openOnline.ToString();}
		set{_openOnline=int.Parse(value);}
	}

	public int OpenOfflineStr {
		get{return _openOffline;}
		set{_openOffline=value;}
	}
	public string OpenOfflineStr2{
		get{return _openOffline.ToString();}
		set{_openOffline=int.Parse(value);}
	}

	/// <summary>
	/// Reads and writes _key, which getSaveStr writes under key "a".
	/// </summary>
	public string VersionStr {
		get{return _key;}
		set{_key=value;}
	}

	
	// ===================================
	// 	Coin Source Type
	// ===================================
	public List<int> CoinSourceStr {
		get{return _coinSources;}
		set{_coinSources=value;}
	}
	/// <summary>
	/// Text form of the list; for example, counts 3, 0, 5 give "3 0 5 ", and the setter only
	/// overwrites existing entries.
	/// </summary>
	public string CoinSourceStr2 {
		get{return getListString<int>(_coinSources);}
		set{setListString <int>(value,ref _coinSources);}
	}

	// ===================================
	// 	Dollar Source Type
	// ===================================
	public List<int> DollarSourceStr {
		get{return _dollarSources;}
		set{_dollarSources=value;}
	}
	public string DollarSourceStr2 {
		get{return getListString<int>(_dollarSources);}
		set{setListString <int>(value, ref _dollarSources);}
	}

		
	// ===================================
	// 	CoinLose Type
	// ===================================
	public List<int> CoinLoseStr {
		get{return _coinLoses;}
		set{_coinLoses=value;}
	}
	public string CoinLoseStr2 {
		get{return getListString<int>(_coinLoses);}
		set{setListString <int>(value, ref _coinLoses);}
	}

	
	// ===================================
	// 	DollarLose Type
	// ===================================
	public List<int> DollarLoseStr {
		get{return _dollarLoses;}
		set{_dollarLoses=value;}
	}
	public string DollarLoseStr2 {
		get{return getListString<int>(_dollarLoses);}
		set{setListString <int>(value, ref _dollarLoses);}
	}

	
	// ===================================

	#region Set&Get_List_String

	// ===================================================
	//  List转换为String
	// ===================================================
	public static string getListString<T>(List<T> _list)
	{
		// Every element is followed by a space, so the output ends with one. Bools become 1 or 0,
		// and a null list gives an empty string.
		if( _list == null ) return string.Empty;
		
		string tmpStr = string.Empty;
		foreach(T a in _list)
		{	
			string b = a.ToString();
			//Change bool to int
			if(b == bool.TrueString){
				b = "1";
			}else if(b == bool.FalseString){
				b = "0";
			}

			tmpStr += b + " ";
		}
		
		return tmpStr;
	}
	
	// ===================================================
	//  String转换为List
	// ===================================================
	public static void setListString<T>(string valStr, ref List<T> _list)
	{
		// Overwrites only as many entries as both the tokens and the list have, so the list never
		// grows or shrinks. For a 6-entry list, the trailing empty token from getListString sits
		// at index 6 and is never reached.
		if( _list == null ) return;
		
		string[] strs = valStr.Split (' ');
		
		int i = 0;
		int strLen = strs.Length;
		int listCount = _list.Count;
		for(; i<strLen && i < listCount; ++i)
		{

			//Parse string to value, and set to list
			#region Parse string to value， and set to list

			if(strs[i] == string.Empty)
			{
				++i;
				continue;
			}

			// Parse is looked up on T for every entry. A static method ignores the instance passed
			// to Invoke, and a parse failure throws out of this method.
			MethodInfo mi = null;
			try{
				//find Parse method from list type~~
				mi = typeof(T).GetMethod ("Parse", new Type[]{typeof(string)});	
			}
			catch{
			}
			if(mi != null){//if find out Parse method~~~
				//if value type's name is bool, change 1 or 0 to bool.TrueString or bool.FalseString
				if(_list[i].GetType().ToString () == "System.Boolean"){
					// bool.Parse accepts only True or False text, so the 1 and 0 written by
					// getListString are mapped back before parsing.
					if(strs[i] == "1" || strs[i] == "0"){
						_list[i] = (T)mi.Invoke(_list[i], new object[]{(strs[i] == "1" ? bool.TrueString : bool.FalseString)});
					}else{
						_list[i] = (T)mi.Invoke(_list[i], new object[]{strs[i]});
					}
				}else{//if type is normal, do it
					_list[i] = (T)mi.Invoke(_list[i], new object[]{strs[i]});
				}
			}else{
				// For a T without Parse(string), the entry is left unchanged and the type is
				// reported through Common.sysError.
				Common.sysError("Type: " + typeof(T).Name + " Parse method not found!");
			}

			#endregion
		}

	}
	#endregion

	/////////////////////////////////////
	//单例 begin
	/////////////////////////////////////
	private static SRLog _snSRLog = new SRLog();
	public static SRLog getInstance(){
		return _snSRLog;
	}
	/// <summary>
	/// Runs once, when the static instance is created.
	/// </summary>
	private SRLog() {
		_propertyNameMapping.Add("a", GetType().GetProperty ("VersionStr"));
		_propertyNameMapping.Add("b", GetType().GetProperty ("CoinStr"));
		_propertyNameMapping.Add("c", GetType().GetProperty ("DollarsStr"));
		_propertyNameMapping.Add("d", GetType().GetProperty ("TicketsStr"));
		_propertyNameMapping.Add("e", GetType().GetProperty ("CoinSourceStr2"));
		_propertyNameMapping.Add("f", GetType().GetProperty ("DollarSourceStr2"));
		_propertyNameMapping.Add("g", GetType().GetProperty ("CoinLoseStr2"));
		_propertyNameMapping.Add("h", GetType().GetProperty ("DollarLoseStr2"));
		_propertyNameMapping.Add("i", GetType().GetProperty ("OpenOnlineStr"));
		_propertyNameMapping.Add("j", GetType().GetProperty ("OpenOfflineStr"));

		// Builds ProperitesName as the keys joined with a trailing comma, as in "a,b,c,...,j,".
		foreach(KeyValuePair<string, PropertyInfo> pair in _propertyNameMapping)
		{
			ProperitesName += pair.Key + ",";
		}
		
		// Replaces the nonzero field defaults, so the record starts at zero.
		_dollars = 0;
		_coins = 0;
		_tickets = 0;
		int i = 0;
		// The lists start empty and get one zero per enum value, giving six entries each.
		for( i=0; i<(int)SourceType.Max; ++i ){
			_coinSources.Add(0);
			_dollarSources.Add(0);
		}
		for( i=0; i<(int)LoseType.Max; ++i ){
			_coinLoses.Add(0);
			_dollarLoses.Add(0);
		}
	}


	const string 						_tagLog = "Log";
	string 								_key = "<LOG_KEY>";
	int 								_dollars = 99999;
	int 								_coins = 99999;
	int 								_tickets = 9999;	
	int 								_openOnline;
	int 								_openOffline;

	string ProperitesName = string.Empty;
	/// <summary>
	/// Map from key to property that getSaveStr reads; list values go through their Str2 string
	/// properties and totals through the int properties.
	/// </summary>
	Dictionary<string, PropertyInfo> 	_propertyNameMapping = new Dictionary<string, PropertyInfo>();

	//用于取得每个项目的来源~~
	List<int> 							_coinSources = new List<int>();
	List<int>							_dollarSources = new List<int>();

	//用于取得每个项目的失去明细~
	List<int>							_coinLoses = new List<int>();
	List<int>							_dollarLoses = new List<int>();

	/// <summary>
	/// Writes one "key,value" line per map entry in enumeration order, for example "b,0" for coins
	/// and "e,0 0 0 0 0 0 " for coin sources.
	/// </summary>
	public string getSaveStr(){
		string str = string.Empty;
		foreach(KeyValuePair<string, PropertyInfo> a in _propertyNameMapping)
		{
			str += a.Key + "," + a.Value.GetValue (this,null);
			str += "\n";
		}
		return str;
	}
}
