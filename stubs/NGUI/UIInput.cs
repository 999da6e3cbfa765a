// Stands in for NGUI's UIInput: a text field; the typed value and its length limit are held.
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public string value = "";
	public int characterLimit;
}
