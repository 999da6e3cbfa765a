// Stand-in for UnityEngine.Resources: assets from the Resources folder beside the assemblies
// (<path>.json -> ScriptableObject, <path>.txt/.bytes -> TextAsset, <path>.prefab -> a blank prefab
// whose file lists, one a line, the components of its object by type name and the paths of its blank children).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	public static class Resources
	{
		internal static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

		static string Folder { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		// The asset at path of that type, or null when there is none.
		public static Object Load(string path, Type systemTypeInstance)
		{
			string key = path + "|" + systemTypeInstance.FullName;
			Object asset;
			if (s_Cache.TryGetValue(key, out asset) && asset) return asset;
			string file = Path.Combine(Folder, path);
			asset = null;
			if (typeof(ScriptableObject).IsAssignableFrom(systemTypeInstance) && !systemTypeInstance.IsAbstract && File.Exists(file + ".json"))
			{
				ScriptableObject so = ScriptableObject.CreateInstance(systemTypeInstance);
				JsonConvert.PopulateObject(File.ReadAllText(file + ".json"), so, s_JsonSettings);
				asset = so;
			}
			else if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)) && (File.Exists(file + ".txt") || File.Exists(file + ".bytes")))
			{
				TextAsset ta = new TextAsset();
				ta.m_Bytes = File.ReadAllBytes(File.Exists(file + ".txt") ? file + ".txt" : file + ".bytes");
				asset = ta;
			}
			else if (systemTypeInstance.IsAssignableFrom(typeof(GameObject)) && File.Exists(file + ".prefab"))
			{
				GameObject prefab = new GameObject(Path.GetFileName(path), true) { m_IsPlaceholder = true };
				// A line names a component of the prefab's object, or else the path of a blank child.
				foreach (string line in File.ReadAllLines(file + ".prefab"))
				{
					if (line.Trim().Length == 0) continue;
					Type type = ComponentType(line.Trim());
					if (type != null) prefab.AddComponent(type);
					else prefab.transform.Find(line.Trim());
				}
				asset = prefab;
			}
			if (asset == null) return null;
			if (!(asset is GameObject)) asset.name = Path.GetFileName(path);
			s_Cache[key] = asset;
			return asset;
		}

		static Type ComponentType(string name)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(name);
				if (t != null && typeof(Component).IsAssignableFrom(t)) return t;
			}
			return null;
		}

		public static void UnloadAsset(Object assetToUnload)
		{
			foreach (KeyValuePair<string, Object> kv in new List<KeyValuePair<string, Object>>(s_Cache))
				if (ReferenceEquals(kv.Value, assetToUnload)) s_Cache.Remove(kv.Key);
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			AsyncOperation op = new AsyncOperation();
			op.m_IsDone = true;
			return op;
		}

		// Fields as Unity saves them: public or [SerializeField], not [NonSerialized]. A reference to an
		// engine object is given by name: a blank prefab for GameObject and component types, else null.
		static readonly JsonSerializerSettings s_JsonSettings = new JsonSerializerSettings
		{
			ContractResolver = new FieldResolver(),
			Converters = { new ObjectRefConverter() }
		};

		sealed class FieldResolver : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(Type objectType)
			{
				return new List<MemberInfo>(EngineHost.SerializedFields(objectType));
			}

			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				JsonProperty p = base.CreateProperty(member, memberSerialization);
				p.Readable = true;
				p.Writable = true;
				return p;
			}
		}

		sealed class ObjectRefConverter : JsonConverter
		{
			public override bool CanConvert(Type objectType)
			{
				return typeof(Object).IsAssignableFrom(objectType);
			}

			public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
			{
				if (reader.TokenType != JsonToken.String)
				{
					reader.Skip();
					return null;
				}
				string name = (string)reader.Value;
				if (objectType == typeof(GameObject)) return new GameObject(name, true) { m_IsPlaceholder = true };
				if (typeof(Component).IsAssignableFrom(objectType) && !objectType.IsAbstract)
				{
					GameObject go = new GameObject(name, true) { m_IsPlaceholder = true };
					return objectType == typeof(Transform) ? go.transform : go.AddComponent(objectType);
				}
				return null;
			}

			public override bool CanWrite { get { return false; } }

			public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
			{
				throw new NotSupportedException();
			}
		}
	}
}
