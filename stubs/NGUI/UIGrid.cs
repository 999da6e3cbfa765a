// Stands in for NGUI's UIGrid: lays its active children out in a row or a column of fixed-size cells.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement
	{
		Horizontal,
		Vertical,
	}

	public Arrangement arrangement = Arrangement.Horizontal;
	public float cellWidth = 200f;
	public float cellHeight = 200f;

	// Child n goes to x = n * cellWidth (a row) or y = -n * cellHeight (a column), in child order.
	public void Reposition()
	{
		int n = 0;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			if (!child.gameObject.activeSelf) continue;
			float z = child.localPosition.z;
			child.localPosition = (arrangement == Arrangement.Horizontal)
				? new Vector3(cellWidth * n, 0f, z) : new Vector3(0f, -cellHeight * n, z);
			n++;
		}
	}
}
