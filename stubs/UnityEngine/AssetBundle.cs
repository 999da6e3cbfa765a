// Stand-in for Unity's UnityEngine.AssetBundle and AssetBundleCreateRequest. This engine cannot
// read Unity's bundle format, and the art is not in the repo; missing art is a blank placeholder.
// A bundle file read through WWW is taken as a wrapper holding one TextAsset, named after the
// file, with the file's bytes. CreateFromMemory reads the stand-in's placeholder bundle: UTF-8
// lines, the main asset's name, then its children's names, and "clip <name>" for each animation
// clip; the main asset and its children are blank placeholders. Other data gives a null bundle.
using System;
using System.Text;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		Object m_MainAsset;
		TextAsset m_Text;

		internal AssetBundle() { }

		public Object mainAsset { get { return m_MainAsset; } }

		internal static AssetBundle Wrap(string name, byte[] bytes)
		{
			AssetBundle bundle = new AssetBundle();
			bundle.m_Text = new TextAsset();
			bundle.m_Text.m_Bytes = bytes;
			bundle.m_Text.name = name;
			return bundle;
		}

		public static AssetBundleCreateRequest CreateFromMemory(byte[] binary)
		{
			AssetBundleCreateRequest request = new AssetBundleCreateRequest();
			if (binary == null || binary.Length == 0) return request;
			string[] lines = Encoding.UTF8.GetString(binary).Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
			GameObject root = new GameObject(lines[0], true) { m_IsPlaceholder = true };
			Animation anim = null;
			for (int i = 1; i < lines.Length; i++)
			{
				if (lines[i].StartsWith("clip "))
				{
					if (anim == null) anim = root.AddComponent<Animation>();
					AnimationClip clip = new AnimationClip();
					clip.name = lines[i].Substring(5);
					anim.AddClip(clip, clip.name);
				}
				else
				{
					GameObject child = new GameObject(lines[i], true) { m_IsPlaceholder = true };
					child.transform.parent = root.transform;
				}
			}
			request.m_Bundle = new AssetBundle();
			request.m_Bundle.m_MainAsset = root;
			return request;
		}

		public Object Load(string name, Type type)
		{
			return m_Text != null && m_Text.name == name && type.IsInstanceOfType(m_Text) ? m_Text : null;
		}

		public void Unload(bool unloadAllLoadedObjects) { }
	}

	public class AssetBundleCreateRequest : AsyncOperation
	{
		internal AssetBundle m_Bundle;

		internal AssetBundleCreateRequest() { m_IsDone = true; }

		public AssetBundle assetBundle { get { return m_Bundle; } }
	}
}
