// Stands in for NGUI's UIFont: a bitmap font. Only its type is used here (UILabel.bitmapFont).
using UnityEngine;

public class UIFont : MonoBehaviour
{
}
