// The Ark SDK's on-screen log switch (missing from src), written from ClientTest.
public static class ArkDebugLog
{
	public static bool ShowLog;
}
