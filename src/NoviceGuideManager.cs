
/// <summary>
/// Whether the menu novice guide may run now: MainMenu and the guide screen allow it, the daily
/// login reward holds it back while it is up.
/// </summary>
public class NoviceGuideManager : SingletonClass<NoviceGuideManager>
{
	public bool NoviceGuideEnable;

	private NoviceGuideManager()
	{
	}
}
