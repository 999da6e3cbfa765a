/*
 * Declares stdcall delegate types for native calls that encrypt a managed byte array, decrypt
 * native memory, pass a file and class name, or look up a function by name.
 */
using System;
using System.Runtime.InteropServices;

[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate IntPtr DealEncryptObj([MarshalAs(UnmanagedType.LPArray)] byte[] data, int len, ref int resultLen);

[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate IntPtr DealDecryptObj(IntPtr data, int len, ref int resultLen);

[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate void CSharpDLLData(string filename, string classname);

[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate IntPtr GetFunction(IntPtr ptr, string name);
