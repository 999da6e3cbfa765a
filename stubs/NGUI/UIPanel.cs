// Stands in for NGUI's UIPanel: holds widgets and clips them to clipRange (center x, y and size z, w, in the panel's own space).
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public Vector4 clipRange;

	// Nothing is drawn, so there is nothing to rebuild.
	public void Refresh() { }
}
