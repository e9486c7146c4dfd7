using System.Collections.Generic;
using Boomlagoon.JSON;
using UnityEngine;

/// <summary>
/// An int stored in saves in a scrambled form keyed by the member names pushed on PintHelper,
/// so the same names must be pushed when reading it back.
/// </summary>
public struct pint
{
	int value;

	public static implicit operator pint(int v)
	{
		pint p;
		p.value = v;
		return p;
	}

	public static implicit operator int(pint p)
	{
		return p.value;
	}

	public string EncryptForSave()
	{
		return (value ^ PintHelper.Key()).ToString();
	}

	/// <summary>Reads the saved form; a plain number is taken as is.</summary>
	public static pint Parse(JSONValue v)
	{
		if (v == null)
		{
			return 0;
		}
		if (v.Type == JSONValueType.Number)
		{
			return (int)v.Long;
		}
		int saved;
		int.TryParse(v.Str, out saved);
		return saved ^ PintHelper.Key();
	}

	public override string ToString()
	{
		return value.ToString();
	}
}

/// <summary>
/// The names of the members being saved or loaded, innermost last.
/// </summary>
public static class PintHelper
{
	static List<string> names = new List<string>();

	public static void PushMemberName(string name)
	{
		names.Add(name);
	}

	public static void PopMemberName()
	{
		names.RemoveAt(names.Count - 1);
	}

	/// <summary>Scramble key of the current member path.</summary>
	public static int Key()
	{
		int key = 0x5A17;
		foreach (char c in string.Join(".", names.ToArray()))
		{
			key = key * 31 + c;
		}
		return key;
	}
}

/// <summary>A number that depends on a level index.</summary>
public abstract class lfloat
{
	public abstract float GetValue(int index);

	public int GetIntValue(int index)
	{
		return Mathf.RoundToInt(GetValue(index));
	}
}

/// <summary>
/// baseValue * multiplier plus the sum of the curves that cover the index.
/// </summary>
public class qfloat : lfloat
{
	public float baseValue;
	public float multiplier;
	public List<Curve> curves;

	public qfloat(float baseValue, float multiplier, float constant)
		: this(baseValue, multiplier, new List<Curve> { new Curve(int.MinValue, int.MaxValue, constant) })
	{
	}

	public qfloat(float baseValue, float multiplier, List<Curve> curves)
	{
		this.baseValue = baseValue;
		this.multiplier = multiplier;
		this.curves = curves;
	}

	public override float GetValue(int index)
	{
		float sum = baseValue * multiplier;
		foreach (Curve curve in curves)
		{
			sum += curve.GetValue(index);
		}
		return sum;
	}
}

/// <summary>
/// Over the indexes fromIndex..toIndex (both included): a at fromIndex, growing by b at each
/// index after it (for example 0 and 2.6 from index 1 give 62.4 at index 25); 0 outside them.
/// </summary>
public class Curve
{
	public int fromIndex;
	public int toIndex;
	public float a;
	public float b;

	public Curve(int fromIndex, int toIndex, float value) : this(fromIndex, toIndex, value, 0f)
	{
	}

	public Curve(int fromIndex, int toIndex, float a, float b)
	{
		this.fromIndex = fromIndex;
		this.toIndex = toIndex;
		this.a = a;
		this.b = b;
	}

	public float GetValue(int index)
	{
		if (index < fromIndex || index > toIndex)
		{
			return 0f;
		}
		return a + b * ((float)index - fromIndex);
	}
}
