/// <summary>
/// 对话框事件。
/// </summary>
using System;
using UnityEngine;

[Serializable]
public class DialogEvent
{
    [SerializeField]
	/// <summary>
	/// 对话窗口。
	/// </summary>
    public GameObject m_Dialog;

    [SerializeField]
	/// <summary>
	/// 广播消息。
	/// </summary>
    public string m_BroadcastMessage;

    /// <summary>
    /// 按钮类型。
    /// </summary>
    public enum ButtonType
    {
        /// <summary>
        /// Unity saves enum fields as integers, so reordering these members changes what existing
        /// assets load.
        /// </summary>
        BackgroundBtn,
        SpecifyBtn
    }
    [SerializeField]
	/// <summary>
	/// 按钮类型。
	/// </summary>
    public ButtonType m_BtnType;
}
