// Stand-in for Unity's UnityEngine.NetworkReachability (what Application.internetReachability returns).
namespace UnityEngine
{
	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaCarrierDataNetwork,
		ReachableViaLocalAreaNetwork
	}
}
