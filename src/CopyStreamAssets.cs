// The game's boot step that copies the bundled StreamingAssets into the writable data folder, missing from src; written from its caller (SRMobile.initialize).
using System.Collections;
using System.IO;
using UnityEngine;

public static class CopyStreamAssets
{
	/// <summary>
	/// Copies every file under streamingAssetsPath to the same relative path under
	/// persistentDataPath (Common.GameDataPath), where the game reads its data. A file already
	/// there is kept unless the bundled one is newer, so downloaded data is not overwritten.
	/// Yields once per file copied.
	/// </summary>
	public static IEnumerator CopyFilesToPersistent()
	{
		string from = Application.streamingAssetsPath;
		if (!Directory.Exists(from))
		{
			yield break;
		}
		foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
		{
			string target = Path.Combine(Common.GameDataPath, Path.GetRelativePath(from, file));
			if (File.Exists(target) && File.GetLastWriteTimeUtc(target) >= File.GetLastWriteTimeUtc(file))
			{
				continue;
			}
			Directory.CreateDirectory(Path.GetDirectoryName(target));
			File.Copy(file, target, true);
			yield return null;
		}
	}
}
