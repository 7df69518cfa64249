namespace Stone {

using System;

/// <summary>
/// Inspector caption and tooltip of a field or class, read back through TypeUtil.
/// </summary>
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Field)]
public sealed class InfoAttribute : Attribute
{
	public string Caption;
	public string Description;

	public InfoAttribute(string caption) {
		Caption = caption;
	}

	public InfoAttribute(string caption, string description) {
		Caption = caption;
		Description = description;
	}
}

} // Stone
