/// <summary>
/// Index of a rider accessory in a suit's accessory list (PlazaConfig suits).
/// </summary>
public enum ECharAccessory
{
	ECA_BODY = 0,
	ECA_HEAD = 1,
	ECA_BACK = 2,
}
