/*
 * Converts loosely typed values, such as database fields that may be null or DBNull, into strings,
 * numbers, booleans, GUIDs and dates. When input is missing or cannot be parsed, the helpers
 * return a default instead of throwing. Most helpers stand alone, while SetRecordValue builds on
 * them by choosing one from a data-type name and passing a length limit to GetCorrectedString. The
 * date helpers return a DateTimeReturn whose flag tells a parsed date apart from the placeholder
 * default.
 */
using System;

namespace NoAssociatedContacts;

public class Parser
{
    /// <summary>
    /// Maps C# null to DBNull.Value, the marker for a missing value in System.Data, and passes any
    /// other value through unchanged.
    /// </summary>
    public static object GetDBNull(object? valueIn)
    {
        if (valueIn == null)
        {
            return DBNull.Value;
        }

        return valueIn;
    }

    public static string GetStringValue(object? valueIn, string defaultValue)
    {
        if (valueIn == null || valueIn == DBNull.Value)
        {
            return defaultValue;
        }

        return valueIn.ToString().Trim();
    }

    /// <summary>
    /// Lowercases first because TextInfo.ToTitleCase leaves all-uppercase words as they are, so
    /// "JOHN SMITH" becomes "John Smith" only after this step.
    /// </summary>
    public static string ToTitleCase(string str)
    {
        return System.Globalization.CultureInfo.CurrentCulture.TextInfo.ToTitleCase(str.ToLower());
    }

    /// <summary>
    /// Only the ends are trimmed, so inner replacements stay as spaces: "#tag!" becomes " tag " and
    /// then "tag", while "a#b" becomes "a b".
    /// </summary>
    public static string CleanInput(object? strIn)
    {
        if (strIn == null)
        {
            return "";
        }
        // Replace invalid characters with spaces.
        return System.Text.RegularExpressions.Regex.Replace(strIn.ToString(), @"[^A-Za-z0-9_.-]", " ").Trim();
    }

    /// <summary>
    /// Parsing uses the current culture, so the accepted decimal separator depends on the machine;
    /// any parse failure yields 0.
    /// </summary>
    public static double GetDouble(object? valueIn)
    {
        if (valueIn == null || valueIn == DBNull.Value || valueIn.ToString() == "")
        {
            return 0;
        }

        try
        {
            return double.Parse(valueIn.ToString());
        }
        catch
        {
            return 0;
        }
    }

    /// <summary>
    /// Strips dollar signs before parsing, so "$1,234.50" parses as 1234.50 under a culture that
    /// uses a comma as the group separator; unparsable text yields 0.
    /// </summary>
    public static decimal GetDecimal(object? valueIn)
    {
        if (valueIn == null || valueIn == DBNull.Value || valueIn.ToString() == "")
        {
            return 0;
        }

        try
        {
            return decimal.Parse(valueIn.ToString().Replace("$", ""));
        }
        catch
        {
            return 0;
        }
    }

    public static string GetStringFromGUID(Guid guidIn)
    {
        return guidIn.ToString().Replace("{", "").Replace("}", "");
    }

    /// <summary>
    /// A null string is not caught by the empty check, but Guid.Parse throws on it and the catch
    /// turns that into Guid.Empty.
    /// </summary>
    public static Guid GetGuid(string? valueIn)
    {
        if (valueIn == "")
        {
            return Guid.Empty;
        }

        try
        {
            return Guid.Parse(valueIn);
        }
        catch
        {
            return Guid.Empty;
        }
    }

    public static Guid GetGuid(object? valueIn)
    {
        if (valueIn == null || valueIn == DBNull.Value)
        {
            return Guid.Empty;
        }

        try
        {
            return Guid.Parse(valueIn.ToString());
        }
        catch
        {
            return Guid.Empty;
        }
    }

    public static string GetString(object valueIn)
    {
        if (valueIn == null || valueIn == DBNull.Value)
        {
            return string.Empty;
        }

        return valueIn.ToString().Trim();
    }

    /// <summary>
    /// A charLength of zero or less disables truncation. Truncation happens before trimming, so "
    /// abc" with charLength 4 becomes "  ab" and then "ab", which is shorter than the limit.
    /// </summary>
    public static string GetCorrectedString(object valueIn, int charLength)
    {
        if (valueIn == null || valueIn == DBNull.Value)
        {
            return string.Empty;
        }

        string stringnew = valueIn.ToString();

        if (charLength > 0)
        {
            if (stringnew.Length > charLength)
            {
                stringnew = stringnew.Substring(0, charLength);
            }
        }

        return stringnew.Trim();
    }

    /// <summary>
    /// Returns null for null or DBNull; otherwise the data-type name selects a converter, and any
    /// name not listed falls back to plain ToString.
    /// </summary>
    public static object? SetRecordValue(object valueIn, string dataTypeIn, int charLength)
    {
        if (valueIn == null || valueIn == DBNull.Value)
        {
            return null;
        }

        switch (dataTypeIn)
        {
            case "Character":
            case "Uppercase":
                if (valueIn == null)
                {
                    return string.Empty;
                }

                return GetCorrectedString(valueIn, charLength);
            case "Currency":
                return GetDecimal(valueIn);
            case "Datetime":
            case "Annual Event":
            case "Date":
                // The date types need eight-digit year-month-day text and yield a DateTimeReturn
                // object rather than a DateTime.
                return GetDateValueExact(valueIn);
            case "Decimal":
                return GetDecimal(valueIn);
            case "Email":
                if (valueIn == null)
                {
                    return string.Empty;
                }

                return valueIn.ToString();
            case "KeyID":
                // Key and phone values are returned as the original object, with no conversion or
                // trimming.
                return valueIn;
            case "Memo":
                if (valueIn == null)
                {
                    return string.Empty;
                }

                return GetCorrectedString(valueIn.ToString(), charLength);
            case "Number":
                return GetIntValue(valueIn);
            case "Phone":
                return valueIn;
            case "Tinyint":
                return GetTinyIntValue(valueIn);
            case "URL Address":
                if (valueIn == null)
                {
                    return string.Empty;
                }

                return valueIn.ToString();
            case "Yes/No":
                return GetBoolValue(valueIn);
            default:
                if (valueIn == null)
                {
                    return string.Empty;
                }

                return valueIn.ToString();
        }
    }

    /// <summary>
    /// ToUpper makes the match case-insensitive; text outside both lists, such as "maybe", gives
    /// false just as the explicit false values do.
    /// </summary>
    public static bool GetBoolValue(object valueIn)
    {
        if (valueIn == null || valueIn == DBNull.Value)
        {
            return false;
        }

        switch (valueIn.ToString().ToUpper())
        {
            case "FALSE":
            case "NO":
            case "0":
            case "F":
            case "N":
                return false;
            case "TRUE":
            case "YES":
            case "1":
            case "T":
            case "Y":
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Callers must check IsValidDateTime, because a failed parse still returns the fixed
    /// placeholder date set here. Parsing follows the current culture's formats.
    /// </summary>
    public static DateTimeReturn GetDateValue(object valueIn)
    {
        DateTimeReturn dateReturn = new DateTimeReturn();
        dateReturn.DateTimeValue = new DateTime(1980, 1, 1);
        dateReturn.IsValidDateTime = false;

        if (valueIn == null || valueIn == DBNull.Value)
        {
            return dateReturn;
        }

        try
        {
            dateReturn.DateTimeValue = DateTime.Parse(valueIn.ToString());
            dateReturn.IsValidDateTime = true;
            return dateReturn;
        }
        catch
        {
            return dateReturn;
        }
    }

    /// <summary>
    /// Accepts only the exact eight-digit year-month-day form under en-US rules, so text with
    /// separators, or a date and time, falls back to the invalid placeholder.
    /// </summary>
    public static DateTimeReturn GetDateValueExact(object valueIn)
    {
        DateTimeReturn dateReturn = new DateTimeReturn();
        dateReturn.DateTimeValue = new DateTime(1980, 1, 1);
        dateReturn.IsValidDateTime = false;

        if (valueIn == null || valueIn == DBNull.Value)
        {
            return dateReturn;
        }

        try
        {
            dateReturn.DateTimeValue = DateTime.ParseExact(valueIn.ToString(), "yyyyMMdd",
                System.Globalization.CultureInfo.GetCultureInfo("en-US"));
            dateReturn.IsValidDateTime = true;
            return dateReturn;
        }
        catch
        {
            return dateReturn;
        }
    }

    public static int GetIntValue(object valueIn)
    {
        return GetIntValue(valueIn, 0);
    }

    /// <summary>
    /// int.Parse rejects fractional text such as "3.5" and values beyond the int range, and both
    /// cases return intDefaultValue.
    /// </summary>
    public static int GetIntValue(object valueIn, int intDefaultValue)
    {
        if (valueIn == null || valueIn == DBNull.Value)
        {
            return intDefaultValue;
        }

        try
        {
            return int.Parse(valueIn.ToString());
        }
        catch
        {
            return intDefaultValue;
        }
    }

    /// <summary>
    /// The short range is -32768 to 32767, so "40000" throws on overflow and returns 0.
    /// </summary>
    public static short GetTinyIntValue(object valueIn)
    {
        if (valueIn == null || valueIn == DBNull.Value)
        {
            return 0;
        }

        try
        {
            return short.Parse(valueIn.ToString());
        }
        catch
        {
            return 0;
        }
    }

    /// <summary>
    /// Keeps only digit characters, so "(555) 123-4567" becomes "5551234567"; char.IsDigit also
    /// accepts non-ASCII decimal digits.
    /// </summary>
    public static string GetRawPhoneNumber(string valueIn)
    {
        System.Text.StringBuilder rawPhoneNumber = new System.Text.StringBuilder();
        foreach (char value in valueIn)
        {
            if (char.IsDigit(value))
            {
                rawPhoneNumber.Append(value);
            }
        }

        return rawPhoneNumber.ToString();
    }
}

/// <summary>
/// Pairs a date with a flag, because the date field always holds a value, even when parsing failed.
/// </summary>
public class DateTimeReturn
{
    public bool IsValidDateTime { get; set; }
    public DateTime DateTimeValue { get; set; }
}
