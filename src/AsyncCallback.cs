// The game's EltaNor.AsyncCallback<T>, the result handed to EltaNor.AsyncCallbackDelegate<T> (EltaNor/CHIBase.cs); missing from src. No src file reads a member of it.

namespace EltaNor
{
	public class AsyncCallback<T>
	{
	}
}
