// Stands in for NGUI's UITable: lays its children out by their widgets' sizes. Widgets have no size here,
// so Reposition leaves them where they are.
using UnityEngine;

public class UITable : MonoBehaviour
{
	public void Reposition() { }
}
