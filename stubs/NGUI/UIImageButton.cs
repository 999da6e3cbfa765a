// Stands in for NGUI's UIImageButton: a button that swaps its sprite by state; the sprite names are held.
using UnityEngine;

public class UIImageButton : MonoBehaviour
{
	public string normalSprite;
	public string hoverSprite;
	public string pressedSprite;
	public string disabledSprite;
}
