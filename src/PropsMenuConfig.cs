/// <summary>
/// RaceStoryにて使用するアイテムのチュートリアル描画用データ
/// <seealso cref="PropsMenu"/>
/// </summary>
public class PropsMenuConfig : UnityEngine.ScriptableObject {
	[System.Serializable]
	public class PropsItem
	{
		public int				price;		// コスト
		/// <summary>
		/// Coin, diamond or free.
		/// </summary>
		public TypeOfPrice 	type;			// コイン/ダイヤ/無料
	}
	
	public PropsItem[]	item;				// 描画アイテムのデータ
	public string[]		instruction;		// 説明
}
