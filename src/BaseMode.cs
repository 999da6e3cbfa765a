/// <summary>
/// Game_mode 遊戲模式及狀態
/// </summary>
public class BaseMode
{

	/// <summary>
	/// Base for game modes; subclasses override start, update, release and onGUI, and every default
	/// does nothing.
	/// </summary>
	public BaseMode(){
	}
	~BaseMode(){
	}

	/// <summary>
	/// 開始
	/// </summary>
	public virtual void start()
	{

	}
	
	/// <summary>
	/// 更新
	/// </summary>
	public virtual void update()
	{
	}
	
	/// <summary>
	/// 結束
	/// </summary>
	public virtual void release()
	{

	}

	public virtual void onGUI()
	{
		
	}
}
