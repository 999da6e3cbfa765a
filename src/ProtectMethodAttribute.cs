using System;

/// <summary>
/// Marks a type or member for the protection packer: [ProtectMethod] or [ProtectMethod(true)].
/// A marker only; nothing reads it at run time.
/// </summary>
[AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
public class ProtectMethodAttribute : Attribute
{
	public ProtectMethodAttribute()
	{
	}

	public ProtectMethodAttribute(bool flag)
	{
	}
}
