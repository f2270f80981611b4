using System;

/// <summary>
/// Names a plugin module and says what it is for.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class AutoGenContainerAttribute : Attribute
{
	public string Name
	{
		get;
		private set;
	}
	public string Description
	{
		get;
		private set;
	}

	public AutoGenContainerAttribute(string name, string description)
	{
		Name = name;
		Description = description;
	}
}

/// <summary>
/// Names one key of a plugin module and says what it is.
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public class AutoGenValueAttribute : Attribute
{
	public string Key
	{
		get;
		private set;
	}
	public string Description
	{
		get;
		private set;
	}

	public AutoGenValueAttribute(string key, string description)
	{
		Key = key;
		Description = description;
	}
}
