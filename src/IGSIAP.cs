// The IAP SDK's result codes (missing from src), written from the payment managers, which test
// status == 0 for success.
public class IGSIAP
{
	public enum ResponseCode
	{
		RESULT_OK = 0,
		IABHELPER_ERROR_BASE = -1000
	}
}
