using UnityEngine;

/// <summary>
/// ローカルプッシュ通信の配信メッセージを提供するスクリプタブルオブジェクト
/// </summary>
public class LocalPushMessageConfig : ScriptableObject
{
	[System.Serializable]
	public class CMessagePackage	// 1種類のプッシュ通知のメッセージパッケージ
	{
		public string			m_Title;	// ローカルプッシュメッセージのタイトル
		/// <summary>
		/// One message is picked at random; keep them short enough to fit a notification.
		/// </summary>
		public string[]			m_Message;	// ランダムで選択対象になるメッセージ群, いずれも文字数には注意
	}

	public CMessagePackage[]		m_PushMessage;	// メッセージパッケージ群
}
