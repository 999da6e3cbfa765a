using System;
using ProtoBuf;

/// <summary>
/// Saved purchase counts per shop slot. No purchase yet means the next one is a first pay.
/// </summary>
[ProtoContract]
public class PlayerPurchased
{
	private const int ItemNum = 6;

	[ProtoMember(1, IsRequired = true)]
	public int[] DiamondItem { get; set; }
	[ProtoMember(2, IsRequired = true)]
	public int[] CoinItem { get; set; }

	public bool IsFirstPay
	{
		get { return Array.TrueForAll(DiamondItem, n => n == 0) && Array.TrueForAll(CoinItem, n => n == 0); }
	}

	public void CreateNewOne()
	{
		DiamondItem = new int[ItemNum];
		CoinItem = new int[ItemNum];
	}

	/// <summary>
	/// An older save may lack a list or hold fewer slots: the list is grown, keeping its counts.
	/// </summary>
	public void CovertVersion(uint fromVersion)
	{
		DiamondItem = Grow(DiamondItem);
		CoinItem = Grow(CoinItem);
	}

	public void Clear()
	{
		DiamondItem = null;
		CoinItem = null;
	}

	private static int[] Grow(int[] counts)
	{
		int[] result = counts ?? new int[0];
		if (result.Length < ItemNum)
			Array.Resize(ref result, ItemNum);
		return result;
	}
}
