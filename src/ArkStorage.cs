/*
 * Stores serializable objects in PreviewLabs PlayerPrefs under groupName plus a key. Each value is
 * binary-serialized, passed through the inherited encrypt and decrypt, and Base64-encoded. The
 * constructor settles the encryption key first, then loads the group's comma-separated key list.
 * fileListModify keeps that list in step with every write and delete so DeleteAllFromMemory can
 * remove the whole group. SaveToFile flushes PlayerPrefs and saves an encrypted copy of the prefs
 * file's last-write time, which checkFileLastWriteTime later compares with the file.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Runtime.Serialization.Formatters.Binary;

using PreviewLabs;

using P31RestKit;

using PlayerPrefs = PreviewLabs.PlayerPrefs;

public class ArkStorage : ArkEncoder {

	public delegate void FileLastWriteTimeHandle(FileLastWriteTimeStatus status);
	
	public enum FileLastWriteTimeStatus
	{
		Success,
		Failed,
		RecordFileNotExists,
		DateFileNotExists
	}
	
	protected enum FileListModifyMode
	{
		Load,
		Save,
		DeleteByKey,
		DeleteAll
	}
	
	public enum StorageDataModifyMode
	{
		SaveToFile,
		DeleteFromMemoryByKey,
		DeleteAllFromMemory
	}
	
	private List<string> fileList;
	
	/// <summary>
	/// Chooses which prefs file the write-time check reads; it is set only through
	/// EnableEncryption.
	/// </summary>
	private bool wasEncrypted;
	
	private string defaultKey = "ArkStorageDefaultKey";
	protected string groupName = "ArkStorage";
	
	protected readonly string fileName = Application.persistentDataPath+"/PlayerPrefs.txt";
	private readonly string secureFileName = Application.persistentDataPath+"/AdvancedPlayerPrefs.txt";
	private readonly string dateFileName = Application.persistentDataPath+"/ArkStorageDate";
	
	public ArkStorage(string groupName = null)
	{
		if(!string.IsNullOrEmpty(groupName))
			this.groupName = groupName;
		
		getStorageKey();
		fileListModify(FileListModifyMode.Load);
	}
	
	/// <summary>
	/// The per-install key is itself stored encrypted under defaultKey, so generateKey on
	/// defaultKey must run before the stored key can be read or written. On first run the new key
	/// is the device identifier plus a new GUID.
	/// </summary>
	private void getStorageKey()
	{
		generateKey(System.Text.Encoding.UTF8.GetBytes(defaultKey));
		
		var keyHash = PlayerPrefs.GetString("ArkStorageKey");
		
		if(string.IsNullOrEmpty(keyHash))
		{
			var newKey = SystemInfo.deviceUniqueIdentifier + Guid.NewGuid().ToString("N");
		
			PlayerPrefs.SetString("ArkStorageKey", Convert.ToBase64String(encrypt(System.Text.Encoding.UTF8.GetBytes(newKey))));
			generateKey(System.Text.Encoding.UTF8.GetBytes(newKey));
		}
		else
			generateKey(decrypt(Convert.FromBase64String(keyHash)));
	}
	
	/// <summary>
	/// Save and DeleteByKey return before writing when the list would not change; every other path
	/// writes the list back joined with commas.
	/// </summary>
	protected void fileListModify(FileListModifyMode type, string fileKey = null)
	{
		switch(type)
		{
			case FileListModifyMode.Load:
				
				var savedFileList = PlayerPrefs.GetString(groupName+"FileList");
				
				if(!string.IsNullOrEmpty(savedFileList))
					fileList = savedFileList.Split(',').ToList();
				else
					fileList = new List<string>();
				
			break;
			
			case FileListModifyMode.Save: 
				if(!fileList.Contains(fileKey))
					fileList.Add(fileKey);
				else
					return;
			break;
			
			case FileListModifyMode.DeleteByKey:
				if(fileList.Contains(fileKey))
					fileList.Remove(fileKey);
				else
					return;
			break;
			
			case FileListModifyMode.DeleteAll:
				fileList = new List<string>();
				PlayerPrefs.DeleteKey(groupName+"FileList");
			break;
		}
		
		PlayerPrefs.SetString(groupName+"FileList", string.Join(",", fileList.ToArray()));
		
	}
	
	/// <summary>
	/// Serialize, encrypt, then Base64; gettingDataValue undoes these steps in reverse and needs
	/// data made under the same key.
	/// </summary>
	protected string settingDataValue(System.Object dataValue)
	{
		var binFormatter = new BinaryFormatter();
		
	    using(var mStream = new MemoryStream())
		{  
			binFormatter.Serialize(mStream, dataValue);
			byte[] encryptData = encrypt(mStream.GetBuffer());

			return Convert.ToBase64String(encryptData);
		}
	}

	protected System.Object gettingDataValue(string encryptedDataValue)
	{
		byte[] decryptedData = decrypt(Convert.FromBase64String(encryptedDataValue));
		
		var binFormatter = new BinaryFormatter();
		
	    using(var mStream = new MemoryStream(decryptedData))
	    {
	        return binFormatter.Deserialize(mStream);
	    }
	}
	
	public void EnableEncryption(bool enabled)
	{
		wasEncrypted = enabled;
		PlayerPrefs.EnableEncryption(enabled);
	}
	
	/// <summary>
	/// Returns RecordFileNotExists when neither prefs file exists and DateFileNotExists when no
	/// time was saved. Otherwise it returns Success only if the saved string equals the file's
	/// current LastWriteTime string.
	/// </summary>
	public FileLastWriteTimeStatus checkFileLastWriteTime()
	{
		if(File.Exists(fileName) || File.Exists(secureFileName))
		{
			if(File.Exists(dateFileName))
			{
				var reader = (StreamReader)null;
				reader = new StreamReader(dateFileName);

				var lastWriteTime = (string)gettingDataValue(reader.ReadToEnd());
				
				if(reader != null)
					reader.Close();
				
				var file = new FileInfo(wasEncrypted?secureFileName:fileName);

				if(lastWriteTime == file.LastWriteTime.ToString())
					return FileLastWriteTimeStatus.Success;
				else
					return FileLastWriteTimeStatus.Failed;
			}
			else	return FileLastWriteTimeStatus.DateFileNotExists; 
		}
		else	return FileLastWriteTimeStatus.RecordFileNotExists;
	}
	
	public void storageDataModify(StorageDataModifyMode type, string dataKey = null)
	{
		switch(type)
		{
			case StorageDataModifyMode.SaveToFile:
				// Flush comes first so the recorded LastWriteTime includes this write.
				PlayerPrefs.Flush();
			
				var writer = (StreamWriter)null;
				writer = File.CreateText(dateFileName);
				
				var file = new FileInfo(wasEncrypted?secureFileName:fileName);
				
				writer.Write(settingDataValue(file.LastWriteTime.ToString()));
				writer.Close();
			break;
			
			case StorageDataModifyMode.DeleteAllFromMemory:
				
				// Deletes only the keys recorded in fileList, then clears the list.
				if(fileList.Count != 0)
				{
					for(var i = 0; i < fileList.Count; ++i)
						PlayerPrefs.DeleteKey(fileList[i]);
					
					fileListModify(FileListModifyMode.DeleteAll);
				}
			break;
			
			case StorageDataModifyMode.DeleteFromMemoryByKey:
				
				if(string.IsNullOrEmpty(dataKey))
					return;
					
				// Adds the group prefix, as the indexer does, so callers pass the bare key.
				var deleteKey = groupName+dataKey;
				
				PlayerPrefs.DeleteKey(deleteKey);
				fileListModify(FileListModifyMode.DeleteByKey, deleteKey);
			
			break;
		}
	}
	
	/// <summary>
	/// The getter returns null for an unknown key; the setter also records the prefixed key in
	/// fileList.
	/// </summary>
	public virtual System.Object this[string dataKey]
	{
		get {
			var key = groupName+dataKey;
			
			if(PlayerPrefs.HasKey(key))
				return gettingDataValue(PlayerPrefs.GetString(key));
			else
				return null;
		}
		set {
			var key = groupName+dataKey;
			
			PlayerPrefs.SetString(key, settingDataValue(value));
			
			fileListModify(FileListModifyMode.Save, key);
		}
	}
}
