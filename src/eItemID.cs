// The item ids of gift codes (missing from src), written from SRMGameClient.getGift. They follow
// the ItemIDs that BackendUploader sends (Coin 1 ... RentMotorTicket 8, Boost 5); Heart takes 0.
public enum eItemID
{
	Heart = 0,
	Coin = 1,
	Diamond = 2,
	StartAcceleration = 3,
	AccelerationEnhanced = 4,
	Boost = 5,
	BoostEnhanced = 6,
	ProtectiveCover = 7,
	RentMotorTicket = 8
}
