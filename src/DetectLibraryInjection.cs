/*
 * Checks every assembly loaded into the current AppDomain against an allow list and reports any
 * assembly that is not on it. The list is read once from encrypted resource text assets. Each
 * entry pairs an assembly name with a hash string that ProtectLib.EncryptString produces from that
 * name. StartDetection loads the list and scans the assemblies already loaded. If all of them
 * pass, it subscribes to AssemblyLoad so that later loads are checked too. Otherwise it reports at
 * once. DetectInjection invokes the callback and sets a sticky flag, and StopDetection
 * unsubscribes.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using System.Reflection;
using UnityEngine;

public sealed class DetectLibraryInjection {

	/// <summary>
	/// The instance is created the first time Nested is touched, so the private constructor runs
	/// once per AppDomain.
	/// </summary>
	public static DetectLibraryInjection Instance {
		get{ return Nested.instance; }
	}

	public Action onLibraryInjectDetect;
	private bool isRunning = false;
	/// <summary>
	/// Set when an allow list resource cannot be loaded, and after every detection. While it is
	/// true, StartDetection reports immediately without scanning.
	/// </summary>
	private bool isContainNotAllowedAssemblyList = false;

	private AllowedAssembly[] allowedAssembly = null;

	private class Nested {
		internal static readonly DetectLibraryInjection instance = new DetectLibraryInjection();
	}
	private class AllowedAssembly {
		public readonly string name;
		public readonly string hashes;
		public AllowedAssembly(string name, string hashes){
			this.name = name;
			this.hashes = hashes;
		}
	}
	
	private DetectLibraryInjection() {
	}

	/// <summary>
	/// Calls made while running are ignored. The allow list is loaded only on the first call, so a
	/// later call with a different file name reuses the old list.
	/// </summary>
	public void StartDetection(string allowAssemblyFile, Action callback){
		if (isRunning) {
			return;
		}
		onLibraryInjectDetect = callback;
		if (allowedAssembly == null) {
			LoadAndParseAllowedAssembly ("AllowDLL", true);
			if (allowAssemblyFile != string.Empty) {
				// Each parse appends to the array, so entries from this file add to those from
				// "AllowDLL".
				LoadAndParseAllowedAssembly (allowAssemblyFile, true);
			}
		}
		if (isContainNotAllowedAssemblyList) {
			DetectInjection();
		} else {
			// isRunning becomes true only in this branch, so StopDetection does nothing after a
			// start that reported immediately.
			if(!isContainInjectionInCurretnAssembly()){
				AppDomain.CurrentDomain.AssemblyLoad += OnNewAssemblyLoaded;
				isRunning = true;
			} else {
				DetectInjection();
			}
		}

	}
	
	public void StopDetection(){
		if (isRunning) {
			onLibraryInjectDetect = null;
			AppDomain.CurrentDomain.AssemblyLoad -= OnNewAssemblyLoaded;
			isRunning = false;
		}
	}


	/// <summary>
	/// Resource content goes through ProtectLib decryption, while the file path is read as plain
	/// text. The content is split on whitespace, so each name is one token. For example, "A B\nC"
	/// yields three entries.
	/// </summary>
	private void LoadAndParseAllowedAssembly(string filename, bool resourceLoad){
		string content = string.Empty;
		if (resourceLoad) {
			TextAsset textAsset = Resources.Load (filename, typeof(TextAsset)) as TextAsset;
			if (textAsset == null) {
				isContainNotAllowedAssemblyList = true;
				return;
			}
			byte[] check_content = ProtectLib.Instance.DecryptData (textAsset, DetectInjection);
			if (check_content != null) {
				content = Encoding.UTF8.GetString (check_content);
			}
			Resources.UnloadAsset (textAsset);
		} else {
			if (File.Exists (filename)) {
				using(StreamReader sr = File.OpenText(filename)){
					content = sr.ReadToEnd ();
				}
			}
		}
		if (content != string.Empty) {
			char[] delemiters = new char[]{'\t','\n',' ','\r'};
			string[] lines = content.Split (delemiters,StringSplitOptions.RemoveEmptyEntries);
			// New entries are appended after the existing ones. With 2 entries already loaded and
			// 3 new tokens, the array grows to 5 and the new tokens fill indices 2 to 4.
			int offset = allowedAssembly == null ? 0 : allowedAssembly.Length;
			Array.Resize (ref allowedAssembly, offset + lines.Length);
			for (int i = 0; i < lines.Length; i++) {
				if(lines [i] == string.Empty){ continue; }
				string allow_hashes = getAssemblyHash (lines [i]);
				if (allow_hashes != string.Empty) {
					allowedAssembly [offset + i] = new AllowedAssembly (lines [i], allow_hashes);
				} else {
					break;
				}
			}
		}
	}

	private bool isContainInjectionInCurretnAssembly(){
		foreach(Assembly assembly in AppDomain.CurrentDomain.GetAssemblies ()){
			if(!isAllowAssembly(assembly)){
				return true;
			}
		}
		return false;
	}

	private void OnNewAssemblyLoaded(object sender, AssemblyLoadEventArgs args){
		if (!isAllowAssembly (args.LoadedAssembly)) {
			DetectInjection();
		}
	}

	private void DetectInjection(){
		if (onLibraryInjectDetect != null) {
			onLibraryInjectDetect.Invoke ();
		}
		isContainNotAllowedAssemblyList = true;
	}

	private string getAssemblyHash(string assemblyName){
		bool isError = false;
		string hash = ProtectLib.Instance.EncryptString (assemblyName, ref isError, DetectInjection, true);
		if (!isError) {
			return hash;
		}
		return string.Empty;
	}

	/// <summary>
	/// An assembly passes only when its simple name matches an entry exactly and its freshly
	/// computed hash contains that entry's stored hash.
	/// </summary>
	private bool isAllowAssembly(Assembly assembly){
		string assemblyName = assembly.GetName ().Name;
		string assemblyHash = getAssemblyHash (assemblyName);
		for(int i = 0; i < allowedAssembly.Length; i++){
			AllowedAssembly allow_assmb = allowedAssembly[i];
			if (allow_assmb.name == assemblyName && assemblyHash.Contains(allow_assmb.hashes)) {
				return true;
			}
		}
		return false;
	}
}
