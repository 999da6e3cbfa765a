// Stands in for NGUI's UILabel: a widget showing text in a bitmap font (UIFont) or a dynamic font.
using UnityEngine;

public class UILabel : UIWidget
{
	public string text = "";
	public Color effectColor = Color.black;
	public UIFont bitmapFont;
	public Font trueTypeFont;
}
