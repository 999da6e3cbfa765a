// Stand-in for Prime31's AmazonIAP plug-in (Amazon in-app purchases). There is no Amazon store
// here: requests are recorded and no answer ever comes, so nothing is bought.
using System.Collections.Generic;

public static class AmazonIAP
{
	public static readonly List<string> RequestedSkus = new List<string>();
	public static readonly List<string> PurchaseRequests = new List<string>();

	public static void initiateItemDataRequest(string[] skus)
	{
		if (skus != null)
			RequestedSkus.AddRange(skus);
	}

	public static void initiatePurchaseRequest(string sku)
	{
		PurchaseRequests.Add(sku);
	}
}
