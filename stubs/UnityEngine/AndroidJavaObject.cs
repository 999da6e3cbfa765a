// Stand-in for Unity's UnityEngine.AndroidJavaObject: a handle to a Java object. There is no
// Android runtime here, so every call does nothing and returns the default.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args) { }

		public void Call(string methodName, params object[] args) { }

		public ReturnType Call<ReturnType>(string methodName, params object[] args) { return default(ReturnType); }

		public void CallStatic(string methodName, params object[] args) { }

		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { return default(ReturnType); }

		public FieldType GetStatic<FieldType>(string fieldName) { return default(FieldType); }

		public void Dispose() { }
	}
}
