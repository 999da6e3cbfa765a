// Stands in for NGUI's UIPlayTween: a button's tween trigger. Only looked up by type here (UC.GetButtonTween).
using UnityEngine;

public class UIPlayTween : MonoBehaviour
{
}
