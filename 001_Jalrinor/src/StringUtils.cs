/*
 * Static helpers for number text, player names, count-down clocks and byte sizes. Decimals are
 * parsed and formatted with the invariant culture.
 */
using System;
using System.Globalization;
using System.Text;

public static class StringUtils
{
    // "3.0" -> "3"
    public static string FloatStrToIntStr(string floatStr)
    {
        // The cast truncates toward zero, so "3.9" gives "3" and "-2.5" gives "-2". Text that is
        // not a number throws.
        return ((int)float.Parse(floatStr, CultureInfo.InvariantCulture)).ToString();
    }

    public static bool IsInteger(string str)
    {
        int value;
        return int.TryParse(str, out value);
    }

    // A player's name keeps its letters and digits
    public static string Name(string name)
    {
        StringBuilder sb = new StringBuilder();
        foreach (char c in name)
        {
            if (char.IsLetterOrDigit(c))
            {
                sb.Append(c);
            }
        }
        return sb.ToString();
    }

    // Milliseconds from time to endTime as "hh:mm:ss"
    public static string ToCountDown(long endTime, long time)
    {
        TimeSpan left = TimeSpan.FromMilliseconds(Math.Max(0, endTime - time));
        // TotalHours keeps whole days inside the hours: 90,061,000 ms shows 25:01:01.
        return string.Format("{0:D2}:{1:D2}:{2:D2}", (int)left.TotalHours, left.Minutes, left.Seconds);
    }

    // Seconds from currentTime to targetTime as "mm:ss"
    public static string ToMinutesCountDown(float targetTime, float currentTime)
    {
        // The cast drops fractions, so 59.9 s left shows 00:59. Minutes are not capped, so 3700 s
        // shows 61:40.
        int left = Math.Max(0, (int)(targetTime - currentTime));
        return string.Format("{0:D2}:{1:D2}", left / 60, left % 60);
    }

    // Bytes as "512B", "1.5KB", "2.3MB"
    public static string ToSize(this long size)
    {
        if (size < 1024)
        {
            return size + "B";
        }
        if (size < 1024 * 1024)
        {
            return (size / 1024f).ToString("0.0", CultureInfo.InvariantCulture) + "KB";
        }
        // Sizes of a gigabyte or more stay in megabytes: 2^30 bytes shows 1024.0MB.
        return (size / (1024f * 1024f)).ToString("0.0", CultureInfo.InvariantCulture) + "MB";
    }
}
