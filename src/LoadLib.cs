using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Xml;
using System.Security.Cryptography;
using UnityEngine;

public class LoadLib : MonoBehaviour {
	
	// delegate function
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	private delegate void DecryptCSharpDLLData(string filename, string classname);
	
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	private delegate void DecryptCSharpDLLInit();
	
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	private delegate void DeleteData(IntPtr p);
	
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	private delegate void DeleteTemplateData();
	
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	private delegate IntPtr LoadEncryptedFile(string text, int len, ref int resultLen);

	private LoadEncryptedFile loadEncryptFile = null;
	private DeleteData deleteData = null;

	CSLoadLibrary.UnmanagedLibrary apkSecurity = null;
	CSLoadLibrary.UnmanagedLibrary sevenZDec = null;
	
	//function interface
	DecryptCSharpDLLInit decrypt_CSharp_Init = null;
	DecryptCSharpDLLData decrypt_CSharp_Data = null;

	void Awake(){
		LoadAPKSecurity();
	}

	void LoadEncryptFunction() {
		if (apkSecurity != null && loadEncryptFile == null) {
			loadEncryptFile = apkSecurity.GetUnmanagedFunction < LoadEncryptedFile > ("LoadEncryptFile");
		}
	}

	private IntPtr LoadEncryptedFileFromTextAsset(TextAsset textAsset, ref int len) {
		IntPtr strPointer = loadEncryptFile (textAsset.text, textAsset.text.Length, ref len);
		return strPointer;
	}

	private byte[] DecryptData(string filename){
		LoadEncryptFunction ();
		if (loadEncryptFile == null) {
			return null;
		}
		TextAsset textAsset = (TextAsset)Resources.Load (filename, typeof(TextAsset));
		int len = 0;
		IntPtr ptrDec = LoadEncryptedFileFromTextAsset (textAsset, ref len);
		if (ptrDec!= System.IntPtr.Zero) {
			byte[] bytes = new byte[len];
			Marshal.Copy(ptrDec, bytes, 0, len);
			DeleteString(ptrDec);
			return bytes;
		}
		return null;
	}
	
	public byte[] DecryptData(TextAsset textAsset){
		LoadEncryptFunction ();
		if (loadEncryptFile == null) {
			return null;
		}
		int len = 0;
		IntPtr ptrDec = LoadEncryptedFileFromTextAsset (textAsset, ref len);
		if (ptrDec!= System.IntPtr.Zero) {
			byte[] bytes = new byte[len];
			Marshal.Copy(ptrDec, bytes, 0, len);
			DeleteString(ptrDec);
			return bytes;
		}
		return null;
	}

	public byte[] DecryptDataString(string encrypt_data){
		LoadEncryptFunction ();
		if (loadEncryptFile == null) {
			return null;
		}
		int len = 0;
		IntPtr ptrDec = loadEncryptFile (encrypt_data, encrypt_data.Length, ref len);
		if (ptrDec!= System.IntPtr.Zero) {
			byte[] bytes = new byte[len];
			Marshal.Copy(ptrDec, bytes, 0, len);
			DeleteString(ptrDec);
			return bytes;
		}
		return null;
	}
	

	public XmlReader LoadXml(string filename){
		byte[] data = DecryptData (filename);
		return CreateXmlReader (data);
	}

	public XmlReader LoadXml(TextAsset textAsset){
		byte[] data = DecryptData (textAsset);
		return CreateXmlReader (data);
	}
	
	private XmlReader CreateXmlReader(byte[] data){
		if (data != null && data.Length > 0) {
			MemoryStream stream = new MemoryStream (data);
			return XmlReader.Create(stream);
		}
		return null;
	}
	
	public Assembly LoadLibrary(string filename){
		byte[] data = DecryptData (filename);
		if (data != null && data.Length > 0) {
			return Assembly.Load (data);
		}
		return null;
	}

	public void SecondaryPackageCheck(Action callback = null){
		StartCoroutine (SecondaryPackageChecking (callback));
	}
	[ProtectMethod]
	private void SecondaryPackageCheckError(Action callback){
		if (callback != null) {
			callback.Invoke();
		}
	}
	[ProtectMethod]
	private IEnumerator SecondaryPackageChecking(Action callback = null){
		string url = "jar:file://" + Application.dataPath + "!/" + "assets/targetFile.txt";
		WWW www = new WWW(url);
		yield return www;
		if (!string.IsNullOrEmpty (www.error)) {
			SecondaryPackageCheckError(callback);
			yield break;
		}
		MD5 md5Hash = MD5.Create ();
		byte[] target_bytes = DecryptDataString (www.text);
		if (target_bytes != null) {
			string target = System.Text.Encoding.ASCII.GetString(target_bytes, 0, target_bytes.Length);
			string[] lines = target.Split(new string[] {"\r\n", "\n"}, System.StringSplitOptions.None);
			for(int line = 0; line < lines.Length; line++){
				string[] val = lines[line].Split(new char[]{'\t'});
				if(val.Length < 2){ continue;}
				string name = val[0];
				string hash = val[1];
				url = "jar:file://" + Application.dataPath + "!/" + name;
				www = new WWW(url);
				yield return www;
				if (!string.IsNullOrEmpty (www.error)) {
					SecondaryPackageCheckError(callback);
					yield break;
				}
				string cal_hash = GetMd5Hash(md5Hash, www.bytes);
				if(cal_hash != hash){
					SecondaryPackageCheckError(callback);
					break;
				}
			}
		} else {
			SecondaryPackageCheckError(callback);
		}
	}
	public static string GetMd5Hash(MD5 md5Hash, byte[] input)
	{
		byte[] data =  md5Hash.ComputeHash(input);
		StringBuilder hashstr = new StringBuilder();
		for (int i = 0; i < data.Length; i++)
		{
			hashstr.Append(data[i].ToString("x2"));
		}
		return hashstr.ToString();
	}


	[DllImport("CSLoadLibrary")]
	public static extern void LoadLibrarySO(string filename);

	// Bridge function
	private static string getLibPath(string libName){
		#if UNITY_EDITOR
		return null;
		#elif UNITY_IOS
		return null;
		#else
		AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		string packageName = currentActivity.Call<string>("getPackageName");
		return "/data/data/" + packageName + "/lib/" + libName;
		#endif
	}
	private void LoadAPKSecurity(){
		#if UNITY_EDITOR || UNITY_IOS
		return;
		#else
		if(apkSecurity == null){
			sevenZDec = new CSLoadLibrary.UnmanagedLibrary(getLibPath("lib7zDec"),".so");
			apkSecurity = new CSLoadLibrary.UnmanagedLibrary(getLibPath("libAndroidAPKSecurity"),".so");
		}
		#endif
	}

	public void DeleteString (IntPtr p){
		#if UNITY_EDITOR || UNITY_IOS
		return;
		#else
		if(apkSecurity != null && deleteData == null)
			deleteData = apkSecurity.GetUnmanagedFunction < DeleteData > ("DeleteString");
		if(deleteData == null)
			return;
		deleteData (p);
		#endif
	}

	public void DecryptDLLInit()  {
		#if UNITY_EDITOR || UNITY_IOS
		return;
		#else
		if(apkSecurity != null && decrypt_CSharp_Init == null){
			// Load up the apk decryption library for Android
			decrypt_CSharp_Init = apkSecurity.GetUnmanagedFunction <DecryptCSharpDLLInit> ("DecryptCSharpDLLInit");
		}
		if (decrypt_CSharp_Init == null) {
			return ;
		}
		// Initialise it
		decrypt_CSharp_Init ();
			
		#endif
	}	

	public void DecryptDLLData(string filename, string classname)  {
		#if UNITY_EDITOR || UNITY_IOS
		return;
		#else
		if(apkSecurity != null && decrypt_CSharp_Data == null){
			decrypt_CSharp_Data = apkSecurity.GetUnmanagedFunction <DecryptCSharpDLLData> ("DecryptCSharpDLLData"); 
		}
		if (decrypt_CSharp_Data == null) {
			return ;
		}
		
		decrypt_CSharp_Data (filename, classname);
		
		#endif
	}	
	private void OnDestroy(){
		Unload ();
	}
	
	private void Unload(){
		#if UNITY_EDITOR || UNITY_IOS
		return;
		#else
		if (apkSecurity != null) {
			apkSecurity.Unload();
			apkSecurity = null;
		}
		deleteData = null;
		loadEncryptFile = null;
		//function interface
		decrypt_CSharp_Init = null;
		decrypt_CSharp_Data = null;
		#endif
	}
}
