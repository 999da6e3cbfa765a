/*
 * Holds tip-and-goal text pairs for the loading page as one inspector-edited array per category,
 * such as story, payment, game and item tips.
 */
using UnityEngine;

/// <summary>
/// Loadingページに表示するTips情報を含むScriptableObjectClass
/// </summary>
public class LoadingPageTipsConfig : ScriptableObject
{
    [System.Serializable]
    public class Tips
    {
        public string tip;
        public string goal;
    }

    public Tips[] storyTips;
	public Tips[] taTips;
	public Tips[] payTips;				// 課金用タビ
	public Tips[] gameTips;
	public Tips[] itemTips;
	public Tips[] mainloadingTips;
}
