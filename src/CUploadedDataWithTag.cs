/*
 * Pairs an uploaded JSON record with the name of the collection it belongs to.
 */
using UnityEngine;


/**
* 上传数据的包装类,增加了collectionName字段,用来在上传后知道这个数据是哪个collection的。
*/
public class CUploadedDataWithTag
{
	public CUploadedDataWithTag(JSONObject data, string collectionName)
	{
		m_data = data;
		m_collectionName = collectionName;
	}
	
	public JSONObject m_data;
	
	public string m_collectionName;
}
