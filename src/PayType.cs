/// <summary>
/// Payment kinds: ACTION is 0 and each later member counts up by one.
/// </summary>
public enum PayType
{
	ACTION = 0,
	STORY_CONTINUE_NORMAL,
	STORY_CONTINUE_SUPER,
	N2O_FULL,
	CASH_BUY_STAGE,
	CASH_BUY_ENHANCE_BEGINNER_TOOL,
	CASH_BUY_ENHANCE_TOOL
}
