// Stands in for NGUI's UISprite: a widget showing one sprite of an atlas, by name.
public class UISprite : UIWidget
{
	public string spriteName;
	public float fillAmount = 1f;
}
