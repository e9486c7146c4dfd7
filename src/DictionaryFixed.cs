using System.Collections.Generic;

/// <summary>
/// A Dictionary whose Add replaces the value of a key that is already there instead of failing.
/// </summary>
public class DictionaryFixed<TKey, TValue> : Dictionary<TKey, TValue>
{
	public new void Add(TKey key, TValue value)
	{
		this[key] = value;
	}
}
