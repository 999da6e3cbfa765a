using System;

/// <summary>
/// Handle of one protected value. ProtectLib fills ptr (and len for objects) from the native
/// shell functions; state picks the shell kind and callback runs when the shell reports damage.
/// A class, because ProtectLib writes ptr and len back into the caller's shell.
/// </summary>
public class VariableProtectStruct
{
	public IntPtr ptr;
	public int len;
	public VariableProtectState state;
	public Action callback;
}
