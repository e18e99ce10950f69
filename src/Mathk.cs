/// <summary>
/// Writes Roman numerals by greedy subtraction, largest value first, with subtractive pairs
/// included: 1994 gives M, CM, XC, IV, so "MCMXCIV"; zero or less gives an empty string.
/// </summary>
public static class Mathk
{
    static readonly int[]       kRomanValues    = { 1000, 900, 500, 400, 100, 90, 50, 40, 10, 9, 5, 4, 1 };
    static readonly string[]    kRomanNumerals  = { "M", "CM", "D", "CD", "C", "XC", "L", "XL", "X", "IX", "V", "IV", "I" };

    public static string ToRoman(int number)
    {
        string roman = string.Empty;
        for (int i = 0; i < kRomanValues.Length; ++i)
        {
            while (number >= kRomanValues[i])
            {
                roman += kRomanNumerals[i];
                number -= kRomanValues[i];
            }
        }
        return roman;
    }
}
