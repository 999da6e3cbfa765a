// Stand-in for Unity's UnityEngine.SystemInfo: describes this machine as it is (a desktop, not a
// phone). The unique identifier is a stable hash of the machine id, as a desktop player gives.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public static class SystemInfo
	{
		static string s_DeviceId;

		public static string operatingSystem { get { return "Linux " + RuntimeInformation.OSDescription; } }

		public static string deviceModel { get { return "PC"; } }

		public static string deviceUniqueIdentifier
		{
			get
			{
				if (s_DeviceId == null)
				{
					string id = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : string.Empty;
					if (id.Length == 0)
						id = Environment.MachineName;
					byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(id));
					s_DeviceId = Convert.ToHexString(hash).ToLowerInvariant();
				}
				return s_DeviceId;
			}
		}
	}
}
