// The game's unzip helper (missing from src), written from SRMGameClient, SRMobile and MenuCore:
// it unpacks a zip (the stage data pack) into a folder with SharpZipLib. A pack that cannot be
// read is reported and gives false.
using System;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;

public static class CompressFile
{
	public static bool UnZipFile(string zipFile, string targetDir, string password)
	{
		try
		{
			FastZip zip = new FastZip();
			if (!string.IsNullOrEmpty(password))
			{
				zip.Password = password;
			}
			zip.ExtractZip(zipFile, targetDir, null);
			return true;
		}
		catch (Exception e)
		{
			Debug.LogError("UnZipFile failed: " + zipFile + "\n" + e.Message);
			return false;
		}
	}
}
