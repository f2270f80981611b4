/*
 * Holds one analytics event: a key, a count, and an optional sum and segmentation map.
 */
using System.Collections.Generic;

public class CountlyEvent
{
	private double? _sum;
	private Dictionary<string, string> _segmentation;

	public CountlyEvent()
	{
		Key = string.Empty;
		UsingSum = false;
		UsingSegmentation = false;
	}
	
	public string Key
	{
		get;
		set;
	}
	public int Count
	{
		get;
		set;
	}
	public bool UsingSum
	{
		get;
		private set;
	}
	public double? Sum
	{
		get
		{
			return _sum;
		}
		set
		{
			// Assigning Sum sets UsingSum even when the value is null, so the flag records that a
			// sum was assigned, not that it has a value. Segmentation works the same way.
			_sum = value;
			UsingSum = true;
		}
	}
	public bool UsingSegmentation
	{
		get;
		private set;
	}
	public Dictionary<string, string> Segmentation
	{
		get
		{
			return _segmentation;
		}
		set
		{
			_segmentation = value;
			UsingSegmentation = true;
		}
	}
}
