/*
 * Loads tagged text records from a file into a Hashtable of InfoText keyed by name; getInfoText
 * looks them up and returns null for unknown names.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class WordsLoader  {

	private Hashtable infoTextHash = new Hashtable();
	
	public InfoText getInfoText(string infoName)
	{
		if(infoTextHash.ContainsKey(infoName))
		{
			return (InfoText)infoTextHash[infoName];
		}
		else{
			return null;			
		}
	}
	
	public Hashtable getInfoTextHash()
	{
		return infoTextHash;
	}
	
	/// <summary>
	/// Skips index 0, which holds the tag, and returns the first non-empty piece; "[Num]:-5" gives
	/// "5", and a line with no value gives the string "null".
	/// </summary>
	string getNextString(string[] strArray)
	{
		int strArrayLength = strArray.Length;
		for(int i = 1 ; i < strArrayLength ; ++i)
		{
			if(strArray[i] != string.Empty){
				return strArray[i];
			}
		}
		return "null";
	}
		
	public bool loadInfoText(string filename)
	{	
		// A missing path is retried once with COMM_ROOT_DIR replaced by ORIG_ROOT_DIR.
		if(!System.IO.File.Exists(filename))
		{				
			Debug.Log("file not exist !!! " + filename);	
			filename = filename.Replace(Common.COMM_ROOT_DIR,Common.ORIG_ROOT_DIR);
		}
			
		if(!System.IO.File.Exists(filename))
		{
			Common.sysError(" !!!! "+filename+"not exists !!!! ");
			return false;
		}
		else{
			Common.sysPrint(filename +"$$$$$$$$$$ SUCESSS $$$$$$$$$$");

		}		

		using(FileStream fs = File.Open(filename, FileMode.Open, FileAccess.Read))
		{
			if(fs != null)
			{
				
				using( StreamReader sr = new StreamReader(fs) )
				{
					string line = sr.ReadLine();
					
					char[] delimiterChars = {'-'};						
			
					string key="null";
					InfoText info = new InfoText();
					while(line != null)
					{					
						// Splitting on '-' means a value containing a hyphen keeps only its first
						// part, so "a-b" becomes "a".
						string[] strArray = line.Split(delimiterChars);
						string value = getNextString(strArray);
						switch(strArray[0])
						{
						case "[InfoText]:":
							{
								info.infoText = value;
							}
							break;
						case "[InfoName]:":
							{
								info.infoName = value;
								key = value;
							}
							break;
						case "[Num]:":
							{
								// Non-numeric or absent values throw FormatException here.
								info.infoSpeakingRoleIdx = System.Convert.ToInt32(value);
							}
							break;
						// Adds the record under the last name seen; the key is not reset, so a
						// repeated name, or a record with no name after a named one, makes
						// Hashtable.Add throw on a duplicate key.
						case "[End]":							
							{
								infoTextHash.Add(key,info);
								info = new InfoText();
							}
							break;
						}					
						line = sr.ReadLine();
					}	
					
					return true;
				}	
					
			}
		}
	
		return false;		
	}
	
}

public class InfoText{
	public	string		infoName = "null";
	public 	string 		infoText = "null";
	public 	int			infoSpeakingRoleIdx = 0;
}
