using UnityEngine;

//! 表示メッセージ設定クラス
public class PromptMsgConfig : ScriptableObject
{
	[SerializeField] public string titlePay;
	[SerializeField] public string titleDownload;
	[SerializeField] public string titleBuy;
	[SerializeField] public string titleOpen;
	[SerializeField] public string titleSize;
    [SerializeField] public string RMB;

	[System.Serializable]	//! 表示メッセージタイプ
	public enum MsgType
	{
		CantDownload,	//!< DLに失敗した
		DownloadStage,	//!< DL確認をする
		Downloading,	//!< DL中
		Text_Msg,		//!< テキスト表示のみ（ハイスコアなど）
	}

	//! 表示メッセージデータ
	[System.Serializable]
	public class PromptMsg {
		//メッセージ本文
		public MsgType	type;	/*!< 表示メッセージタイプ。
									表示するメッセージの一覧は
									上記　MsgType で確認できます。
								*/

		public string	text;	/*!< メッセージ本文。
									物件を表意する必用があるため
									場所を確保する意図も含めて
									改行コードは明示的に記述
								*/
	}

	//メッセージ一覧
	public PromptMsg[] msg;	/*!< 表示メッセージ配列。
								表示メッセージ(各章コツの様な
								表示メッセージが肥大化するケースでは
								効率化が必要です プログラマ相談)
							*/
}
