/*
 * Declares stdcall delegate types for native calls that create, read, write and delete values held
 * behind an IntPtr handle, plus callbacks that close data, pass a string, combine two handles and
 * load a library from text. Each getter also writes a flag through its ref bool named modify, and
 * the string getter returns its length through a ref int. Delegates marked like this can be turned
 * into native function pointers and back through Marshal, using the stdcall convention.
 */
using System;
using System.Runtime.InteropServices;

[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate void
CloseData(System.IntPtr ptr);

/// <summary>
/// The string length travels as a separate len argument, so the caller keeps it consistent with
/// data.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate void
SetData(string data, int len);

[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate void
NoReturnNoArg();

/// <summary>
/// Takes two handles and returns a new handle, and reports a flag back through modify.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate IntPtr
ShellOperator(System.IntPtr ShellLeft, System.IntPtr ShellRight, ref bool modify);

[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate bool
VariableString_SetValue(IntPtr Shell, string val);

/// <summary>
/// Returns a pointer and writes the length into strLen, so a caller can read exactly strLen
/// characters from it, for example with Marshal.PtrToStringAnsi(ptr, strLen).
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate IntPtr
VariableString_GetValue(IntPtr Shell, ref int strLen, ref bool modify);

[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate bool
VariableInt_SetValue(System.IntPtr Shell, int val);

[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate int
VariableInt_GetValue(IntPtr Shell, ref bool modify);

[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate bool
VariableFloat_SetValue(System.IntPtr Shell, float val);

[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate float
VariableFloat_GetValue(IntPtr Shell, ref bool modify);

[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate IntPtr
Variable_Create();

[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate void
Variable_Delete(System.IntPtr p);

/// <summary>
/// Every member has an explicit value from 0 to 7, so reordering the lines does not change the
/// integer each name stands for.
/// </summary>
public enum VariableProtectState
{
    TWOCOMPLEMENT = 0,
    DYNAMICINT = 1,
    DYNAMICFLOAT = 2,
    ENCRYPTINT = 3,
    ENCRYPTFLOAT = 4,
    ENCRYPTSTRING = 5,
    ENCRYPTOBJECT = 6,
    ENCRYPTLIBRARY = 7
}

/// <summary>
/// The text and its length go to native code together, and the returned pointer is whatever native
/// code hands back.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
public delegate IntPtr LoadEncryptDLLFile(string text, int len);
