// Stand-in for CSLoadLibrary.UnmanagedLibrary: loads a native library by path (path + extension)
// and hands out its exported functions as delegates. A library that cannot be loaded (none of the
// device libraries exists here) is recorded as not loaded, not thrown: every function looked up in
// it is then null, which the callers take as "not available".
using System;
using System.Runtime.InteropServices;

namespace CSLoadLibrary
{
	public class UnmanagedLibrary
	{
		IntPtr m_handle;

		public string Path { get; private set; }

		public bool IsLoaded { get { return m_handle != IntPtr.Zero; } }

		public UnmanagedLibrary(string fileName, string extension)
		{
			Path = fileName + extension;
			IntPtr handle;
			if (fileName != null && NativeLibrary.TryLoad(Path, out handle))
				m_handle = handle;
		}

		// The exported function as a TDelegate, or null when the library is not loaded or lacks it.
		public TDelegate GetUnmanagedFunction<TDelegate>(string functionName) where TDelegate : class
		{
			IntPtr address;
			if (m_handle == IntPtr.Zero || !NativeLibrary.TryGetExport(m_handle, functionName, out address))
				return null;
			return Marshal.GetDelegateForFunctionPointer(address, typeof(TDelegate)) as TDelegate;
		}

		public void Unload()
		{
			if (m_handle != IntPtr.Zero)
				NativeLibrary.Free(m_handle);
			m_handle = IntPtr.Zero;
		}
	}
}
