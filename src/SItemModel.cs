/// <summary>
/// The kinds of reward item; the value is the icon's sprite index in the results screen's
/// time-attack reward slots.
/// </summary>
public class SItemModel
{
	public enum ItemType
	{
		Coin,
		Diamond,
		Heart,
		MotorTicket,
		Acceleration,
		AccelerationEnhanced,
		N2OEnhancer,
		ProtectieCover,
	}
}
