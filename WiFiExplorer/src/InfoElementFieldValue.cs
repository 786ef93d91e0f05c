/*
 * Wraps one field's text so that equality and hashing follow the string, while ordering uses
 * ordinal natural sort.
 */
using System;
using NaturalSort.Extension;

namespace WiFiExplorer;

/// <summary>
/// Represents an information element field value
/// </summary>
public class InfoElementFieldValue(string value) : IComparable
{
	#region Public methods

    public override string ToString()
    {
        return value.ToString();
    }

    public override bool Equals(Object? obj)
    {
       return obj is InfoElementFieldValue val && value.Equals(val.value);
    }

    public override int GetHashCode()
    {
        return value.GetHashCode();
    }

    public int CompareTo(Object? obj)
    {
		if (obj is InfoElementFieldValue val)
		{
			// Digit runs compare as numbers, so "ch2" sorts before "ch10".
			return StringComparison.Ordinal.WithNaturalSort()
				.Compare(value, val.value);
		}

		// Null or any other type also yields -1, ranking this value first.
		return -1;
    }

    #endregion

    #region Fields

    private readonly string value = value;

    #endregion

}
