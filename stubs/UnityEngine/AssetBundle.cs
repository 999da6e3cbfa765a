// Stand-in for Unity's UnityEngine.AssetBundle and AssetBundleCreateRequest. This engine cannot
// read Unity's bundle format, so bytes never become a bundle: CreateFromMemory finishes with a
// null assetBundle, as Unity does for data it cannot read.
using System;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		internal AssetBundle() { }

		public Object mainAsset { get { return null; } }

		public static AssetBundleCreateRequest CreateFromMemory(byte[] binary)
		{
			return new AssetBundleCreateRequest();
		}

		public Object Load(string name, Type type) { return null; }

		public void Unload(bool unloadAllLoadedObjects) { }
	}

	public class AssetBundleCreateRequest : AsyncOperation
	{
		internal AssetBundleCreateRequest() { m_IsDone = true; }

		public AssetBundle assetBundle { get { return null; } }
	}
}
