// Stands in for NGUI's NGUIMath: math helpers.
public static class NGUIMath
{
	// Clamps an index into 0 .. max - 1.
	public static int ClampIndex(int val, int max)
	{
		return (val < 0) ? 0 : (val < max ? val : max - 1);
	}
}
