
/// <summary>
/// Save layout versions that PlayerDataHolder.CovertVersion compares against a loaded save's
/// Version (PlayerData2.ClassVersion is the current one).
/// </summary>
public class Applocation
{
	public enum VersionCode
	{
		VersionCode25 = 25,
		VersionCode29 = 29,
	}
}
