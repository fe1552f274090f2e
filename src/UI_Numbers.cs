using System;
using System.Globalization;

/// <summary>
/// Short text of big numbers for prices and balances: 1500 reads "1.5K", 2340000 "2.34M".
/// </summary>
public static class UI_Numbers
{
    private static readonly string[] Suffixes = { "", "K", "M", "B", "T", "Qa", "Qi", "Sx", "Sp", "Oc" };

    public static string ToNumberUI(decimal number)
    {
        int suffix = 0;
        while (Math.Abs(number) >= 1000 && suffix < Suffixes.Length - 1)
        {
            number /= 1000;
            suffix++;
        }

        // Cut to two decimals rather than rounded, so 999999 reads 999.99K and not 1000K.
        number = Math.Truncate(number * 100) / 100;
        return number.ToString("0.##", CultureInfo.InvariantCulture) + Suffixes[suffix];
    }

    public static string ToNumberUI(int number)
    {
        return ToNumberUI((decimal)number);
    }

    public static string ToNumberUI(long number)
    {
        return ToNumberUI((decimal)number);
    }

    public static string ToNumberUI(float number)
    {
        return ToNumberUI((decimal)number);
    }

    public static string ToNumberUI(double number)
    {
        return ToNumberUI((decimal)number);
    }
}
