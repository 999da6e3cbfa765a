// The game's log-level holder of another version, named by DebugConfig's inspector setting; missing from src. Only the level type is called.

public static class LogUtil
{
	public enum Type
	{
		Warning
	}
}
