// The Ark SDK's status codes (missing from src), written from ArkClientService and
// ArkHistorySerivce. IAP_SUCCESS is 0, the status every purchase callback tests; the server's
// refusals are positive; CS_TIMEOUT is the client's own, below ArkClient's -1 and -2.
public enum StateCode
{
	IAP_SUCCESS = 0,
	CS_UPGRADE = 1,
	CS_FILE_CORRUPT = 2,
	CS_BIZ_TOO_OLD = 3,
	CS_PLATFORM_TOO_OLD = 4,
	CS_BLOCKED = 5,
	CS_UNDEFINED = 6,
	CS_TIMEOUT = -3
}
