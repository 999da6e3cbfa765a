using ProtoBuf;

/// <summary>
/// Saved state of one gift package; the enums mirror GiftPackageConfig's, which PlayerData2.Save
/// copies them into.
/// </summary>
[ProtoContract]
public class PlayerGift
{
	public enum PackageState
	{
		CanBuy,
		Abandon,
		Bought,
	}

	public enum PackageFirstShownInStage
	{
		Unactive,
		Active,
		Shown,
	}

	[ProtoMember(1, IsRequired = true)]
	public PackageState State { get; set; }
	[ProtoMember(2, IsRequired = true)]
	public PackageFirstShownInStage Active { get; set; }

	public void Reset()
	{
		State = PackageState.CanBuy;
		Active = PackageFirstShownInStage.Unactive;
	}
}
