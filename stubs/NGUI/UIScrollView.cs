// Stands in for NGUI's UIScrollView: marks the panel object that is dragged; SpringPanel and UICenterOnChild move it.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
}
