/*
 * Wraps Unity PlayerPrefs so that both keys and values are stored encrypted. Every type is written
 * as a string under Encrypt(key, true), with the value run through Encrypt(value, false). Getters
 * re-encrypt the key to find the entry. If only an unencrypted entry exists, they return it and,
 * unless preservePlayerPrefs is set, rewrite it encrypted and delete the plain one. When
 * ProtectLib reports tampering, onDetectModifyCallback sets NoSave. From then on writes are
 * dropped and getters return their defaults. The VariableProtectStruct helpers move values between
 * ProtectLib shells and these getters and setters.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using UnityEngine;

public static class PlayerPrefEncrypt {
	
	/// <summary>
	/// Set only by onDetectModifyCallback or by ProtectLib through the ref argument in
	/// SetVariableProtectStruct. Nothing here clears it, so it stays set for the rest of the run.
	/// </summary>
	private static bool NoSave = false;

	/// <summary>
	/// When true, values found under a plain key are returned without being migrated or deleted.
	/// </summary>
	public static bool preservePlayerPrefs = false;

	public static Action onSaveModifiedCallback = null;

	/// <summary>
	/// Lookups call Encrypt(key, true) again and expect it to produce the same stored name.
	/// </summary>
	private static void WriteStringToPlayerPrefs(string key, string value){
		if(NoSave){ return; }
		string un_encrypt_key = Encrypt (key, true);
		string un_encrypt_val = Encrypt (value, false);
		PlayerPrefs.SetString (un_encrypt_key, un_encrypt_val);
	}
	
	public static void SetInt(string key, int value)   { 
		WriteStringToPlayerPrefs(key, value.ToString()); 
	}
	
	// Get an int from PlayerPrefs
	public static int GetInt(string key) {
		return GetInt(key, 0);
	}
	
	// Get an int from PlayerPrefs, specify a default value
	public static int GetInt(string key, int defaultValue) {
		if(NoSave){ return defaultValue; }
		string encrypted_key = Encrypt(key, true);
		// This is the migration path: the encrypted entry is absent but a plain one exists. For
		// example, a plain "score" of 5 is rewritten encrypted as "5", the plain key is deleted,
		// and 5 is returned.
		if (!PlayerPrefs.HasKey(encrypted_key) && PlayerPrefs.HasKey(key)){
			int temp = PlayerPrefs.GetInt(key, defaultValue);
			if(preservePlayerPrefs == false){
				SetInt(key, temp);
				PlayerPrefs.DeleteKey(key);
			}
			return temp;
		}
		string data = GetData(encrypted_key, defaultValue.ToString());
		int reval;
		// If the stored text does not parse, reval stays 0 whatever defaultValue was.
		Int32.TryParse(data, out reval);
		return reval;
	}
	
	// Set a string in PlayerPrefs
	public static void SetString (string key, string value){ 
		WriteStringToPlayerPrefs(key, value);
	}
	
	// Get a string from PlayerPrefs
	public static string GetString(string key) {
		return GetString(key, string.Empty);
	}
	
	// Get a string from PlayerPrefs, specify a default value
	public static string GetString(string key, string defaultValue) {
		if(NoSave){ return defaultValue; }
		string encrypted_key = Encrypt(key, true);
		if (!PlayerPrefs.HasKey(encrypted_key) && PlayerPrefs.HasKey(key)){
			string temp = PlayerPrefs.GetString(key, defaultValue);
			if(preservePlayerPrefs == false){
				SetString(key, temp);
				PlayerPrefs.DeleteKey(key);
			}
			return temp;
		}
		return GetData(encrypted_key, defaultValue);
	}
	
	// Set a float in PlayerPrefs
	public static void SetFloat(string key, float value)   { 
		WriteStringToPlayerPrefs(key, value.ToString());
	}
	
	// Get a float from PlayerPrefs
	public static float GetFloat(string key) {
		return GetFloat(key, 0.0F);
	}
	
	// Get a float from PlayerPrefs, specify a default value
	public static float GetFloat(string key, float defaultValue) {
		if(NoSave){ return defaultValue; }
		string encrypted_key = Encrypt(key, true);
		if (!PlayerPrefs.HasKey(encrypted_key) && PlayerPrefs.HasKey(key)){
			float temp = PlayerPrefs.GetFloat(key, defaultValue);
			if(preservePlayerPrefs == false){
				SetFloat(key, temp);
				PlayerPrefs.DeleteKey(key);
			}
			return temp;
		}
		string data = GetData(encrypted_key, defaultValue.ToString());
		float reval;
		Single.TryParse(data, out reval);
		return reval;
	}
	
	// Set a bool in PlayerPrefs
	public static void SetBool(string key, bool value) {
		SetInt(key, value? 1 : 0);
	}
	
	// Get a bool from PlayerPrefs
	public static bool GetBool(string key) {
		return GetBool(key, false);
	}
	
	// Get a bool from PlayerPrefs, specify a default value
	public static bool GetBool(string key, bool defaultValue) {
		if(NoSave){ return defaultValue; }
		int tmp_def = defaultValue? 1 : 0;
		string encrypted_key = Encrypt(key, true);
		// A plain bool is read as an int, and any nonzero value counts as true.
		if (!PlayerPrefs.HasKey(encrypted_key) && PlayerPrefs.HasKey(key) ){
			int temp = PlayerPrefs.GetInt(key, tmp_def);
			if(preservePlayerPrefs == false){
				SetBool(key, temp!=0? true : false);
				PlayerPrefs.DeleteKey(key);
			}
			return temp!=0? true : false;
		}
		string data = GetData(encrypted_key, tmp_def.ToString());
		int reval;
		Int32.TryParse(data, out reval);
		// On the encrypted path only a stored 1 is true. A stored "2", for instance, reads back as
		// false.
		return (reval == 1);
	}
	
	// Set a Vector3 in PlayerPrefs
	public static void SetVector3(string key, Vector3 value){
		// The vector is stored as "x$y$z". For example, (1, 2.5, 0) becomes "1$2.5$0".
		string tmp = value.x + "$" + value.y + "$" + value.z;
		WriteStringToPlayerPrefs(key, tmp);
	}
	
	// Get a Vector3 from PlayerPrefs
	public static Vector3 GetVector3(string key) {
		return GetVector3(key, Vector3.zero);
	}
	
	// Get a Vector3 from PlayerPrefs, specify a default value
	public static Vector3 GetVector3(string key, Vector3 defaultValue) {
		if(NoSave){ return defaultValue; }
		string encrypted_key = Encrypt(key, true);
		Vector3 reval;
		// "/Error/" serves as the default to tell a missing entry apart. This getter has no
		// plain-key migration of its own.
		string data = GetData(encrypted_key,"/Error/");
		if(data == "/Error/")
		{
			reval = defaultValue;
		}
		else
		{
			string[] temp = data.Split('$');
			float x, y, z;
			Single.TryParse(temp[0], out x);
			Single.TryParse(temp[1], out y);
			Single.TryParse(temp[2], out z);
			reval = new Vector3(x, y, z);
		}
		return reval;
	}
	
	// Set a byte[] in PlayerPrefs
	public static void SetByteArray(string key, byte[] value) { 
		WriteStringToPlayerPrefs(key, Convert.ToBase64String(value));
	}
	
	// Get a byte[] from PlayerPrefs
	public static byte[] GetByteArray(string key) {
		return GetByteArray(key, (byte)0, 0);
	}
	
	// Get a byte[] from PlayerPrefs, specify a default value
	public static byte[] GetByteArray(string key, byte defaultValue, int defaultLen) {
		// Returns defaultLen copies of defaultValue. For example, (7, 3) gives {7, 7, 7}.
		if(NoSave){
			byte[] newValue = new byte[defaultLen];
			for(int i = 0; i < defaultLen; i++){
				newValue[i] = defaultValue;
			}
			return newValue;
		}
		string encrypted_key = Encrypt(key, true);
		byte[] reval;
		string data = GetData(encrypted_key,"/Error/");
		if(data == "/Error/"){
			reval = new byte[defaultLen];
			for(int i = 0; i < defaultLen; i++){
				reval[i] = defaultValue;
			}
		}
		else
		{
			reval = Convert.FromBase64String(data);
		}
		return reval;
	}


	#region Variable protect
	/// <summary>
	/// The value is pulled from the shell before SetFloat or SetInt runs, and NoSave is passed by
	/// ref. If ProtectLib sets the flag during that read, the write that follows returns
	/// immediately and the callback is raised. States not listed here are only logged.
	/// </summary>
	public static void SetVariableProtectStruct(string key, VariableProtectStruct shell){
		switch(shell.state){
			case VariableProtectState.DYNAMICFLOAT:
			case VariableProtectState.ENCRYPTFLOAT:
				SetFloat(key, ProtectLib.Instance.FloatGetVal(shell, ref NoSave));
				if(NoSave){
					onDetectModifyCallback();
				}
			break;
			case VariableProtectState.TWOCOMPLEMENT:
			case VariableProtectState.DYNAMICINT:
			case VariableProtectState.ENCRYPTINT:
				SetInt(key, ProtectLib.Instance.IntGetVal(shell, ref NoSave));
				if(NoSave){
					onDetectModifyCallback();
				}
			break;
			case VariableProtectState.ENCRYPTOBJECT:
				SetByteArray(key, ProtectLib.Instance.ObjectGetVal_ByteArray(shell, ref NoSave));
				if(NoSave){
					onDetectModifyCallback();
				}
			break;
			case VariableProtectState.ENCRYPTSTRING:
				SetString(key, ProtectLib.Instance.StringGetVal(shell, ref NoSave));
				if(NoSave){
					onDetectModifyCallback();
				}
			break;
			default:
				Debug.Log("The type "+ shell.state +" can not save to playerPref");
			break;
		}
	}
	public static VariableProtectStruct GetVariableProtectStructInt(string key){
		return GetVariableProtectStructInt (key, 0);
	}
	public static VariableProtectStruct GetVariableProtectStructInt(string key, int defaultValue){
		// The shell is created with the same tamper callback. If the first IntSetVal returns true,
		// the shell is set again to defaultValue.
		VariableProtectStruct proShell = ProtectLib.Instance.VariableShellCreate(VariableProtectState.ENCRYPTINT,onDetectModifyCallback);
		if(ProtectLib.Instance.IntSetVal(proShell, GetInt(key, defaultValue))){
			ProtectLib.Instance.IntSetVal(proShell, defaultValue);
		}
		return proShell;
	}
	public static VariableProtectStruct GetVariableProtectStructFloat(string key){
		return GetVariableProtectStructFloat (key, 0.0f);
	}
	public static VariableProtectStruct GetVariableProtectStructFloat(string key, float defaultValue){
		VariableProtectStruct proShell = ProtectLib.Instance.VariableShellCreate(VariableProtectState.ENCRYPTFLOAT,onDetectModifyCallback);
		if(ProtectLib.Instance.FloatSetVal(proShell, GetFloat(key, defaultValue))){
			ProtectLib.Instance.FloatSetVal(proShell, defaultValue);
		}
		return proShell;
	}
	public static VariableProtectStruct GetVariableProtectStructString(string key){
		return GetVariableProtectStructString (key, string.Empty);
	}
	public static VariableProtectStruct GetVariableProtectStructString(string key, string defaultValue){
		VariableProtectStruct proShell = ProtectLib.Instance.VariableShellCreate(VariableProtectState.ENCRYPTSTRING,onDetectModifyCallback);
		if(ProtectLib.Instance.StringSetVal(proShell, GetString(key, defaultValue))){
			ProtectLib.Instance.StringSetVal(proShell, defaultValue);
		}
		return proShell;
	}
	public static VariableProtectStruct GetVariableProtectStructObject(string key){
		return GetVariableProtectStructObject (key, null);
	}
	public static VariableProtectStruct GetVariableProtectStructObject(string key, object defaultValue){
		VariableProtectStruct proShell = ProtectLib.Instance.VariableShellCreate(VariableProtectState.ENCRYPTOBJECT,onDetectModifyCallback);
		// No default is passed here, so a missing key yields an empty array.
		if(ProtectLib.Instance.ObjectSetVal(proShell, GetByteArray(key))){
			ProtectLib.Instance.ObjectSetVal(proShell, defaultValue);
		}
		return proShell;
	}
	#endregion

	// Checks if there is a "value" associated with "key"
	public static bool HasKey(string key) { 
		// Both the plain and the encrypted form of the key count.
		if (PlayerPrefs.HasKey(key))
			return true;
		return PlayerPrefs.HasKey(Encrypt(key, true));
	}

	public static void DeleteKey(string key) { 
		PlayerPrefs.DeleteKey(key);
		// Both forms are removed, so a leftover plain entry cannot be migrated back later.
		PlayerPrefs.DeleteKey(Encrypt(key, true));
	}

	public static void DeleteAll() { 
		// Clears every PlayerPrefs entry, including those not written through this class.
		PlayerPrefs.DeleteAll();
	}
	
	public static void Save() { 
		PlayerPrefs.Save();
	}

	private static string Encrypt(string val, bool isStatic){
		// isError starts out true, so the result is an empty string unless ProtectLib clears the
		// flag.
		bool isError = true;
		string reval = ProtectLib.Instance.EncryptString (val, ref isError, onDetectModifyCallback, isStatic);
		if (isError) {
			return string.Empty;
		}
		return reval;
	}
	private static string Decrypt(string val, bool isStatic){
		bool isError = true;
		string reval = ProtectLib.Instance.DecryptString (val, ref isError, onDetectModifyCallback, isStatic);
		if (isError) {
			return string.Empty;
		}
		return reval;
	}
	
	/// <summary>
	/// A fetched string equal to defaultValue is treated as missing, even if the stored text really
	/// matches it. A found value is decrypted, and an empty result falls back to the default. When
	/// nothing is found, the key is decrypted back to its original name and any value under that
	/// plain name is returned undecrypted.
	/// </summary>
	private static string GetData(string key, string defaultValue){
		string encrypt_data = PlayerPrefs.GetString(key, defaultValue);
		if (encrypt_data != defaultValue) {
			encrypt_data = Decrypt (encrypt_data, false);
			if(encrypt_data == string.Empty){
				encrypt_data = defaultValue;
			}
		} else {
			string original_key = Decrypt(key, true);
			encrypt_data = PlayerPrefs.GetString(original_key, defaultValue);
			if(encrypt_data == defaultValue && PlayerPrefs.HasKey(original_key)){
				Debug.Log("Are you trying to read date saved with regular PlayerPrefs using encrypted PlayerPrefs key = "+ original_key);
			}
		}
		return encrypt_data;
	}

	private static void onDetectModifyCallback(){
		// NoSave is set before the user callback runs, so the callback already sees saving
		// disabled.
		NoSave = true;
		if (onSaveModifiedCallback != null) {
			onSaveModifiedCallback.Invoke ();
		}
	}
}
