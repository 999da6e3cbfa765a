using UnityEngine;

/// <summary>
/// Downloadable stage data (Resources "ScriptableObject/DownloadList"): one entry per downloaded
/// scene, in the order of PlayerData2.DownloadFlags, each listing its files.
/// </summary>
public class DownloadList : ScriptableObject
{
	[System.Serializable]
	public class DownlistItem
	{
		public string[] item;
	}

	public DownlistItem[] m_downlistItems;
}
