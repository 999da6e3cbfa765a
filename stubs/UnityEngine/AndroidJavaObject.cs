// Stand-in for Unity's UnityEngine.AndroidJavaObject: a handle to a Java object. There is no
// Android runtime here, so every call does nothing and returns the default; a call that returns a
// Java object hands back another such empty handle, whose own calls answer nothing.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args) { }

		public void Call(string methodName, params object[] args) { }

		public ReturnType Call<ReturnType>(string methodName, params object[] args) { return Nothing<ReturnType>(); }

		public void CallStatic(string methodName, params object[] args) { }

		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { return Nothing<ReturnType>(); }

		public FieldType GetStatic<FieldType>(string fieldName) { return Nothing<FieldType>(); }

		public void Dispose() { }

		static T Nothing<T>()
		{
			return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(null) : default(T);
		}
	}
}
