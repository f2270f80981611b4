using System;

/// <summary>
/// Names a plugin module and says what it is for.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class AutoGenContainerAttribute : Attribute
{
	public AutoGenContainerAttribute(string name, string description)
	{
	}
}

/// <summary>
/// Names one key of a plugin module and says what it is.
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public class AutoGenValueAttribute : Attribute
{
	public AutoGenValueAttribute(string key, string description)
	{
	}
}
