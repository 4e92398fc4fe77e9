/*
 * Converts between integers and digit strings for register and port values, with base 2 for
 * register fields and a radix given by the caller for typed text.
 */
using System;

namespace RenmeRel
{
    /// <summary>
    /// Number conversions of the register and port values
    /// </summary>
    public static class Utils
    {
        public static string DecimalToBin(int value)
        {
            return Convert.ToString(value, 2);
        }

        public static long BinToDecimal(string bin)
        {
            // Null or empty text counts as 0 instead of throwing.
            if (string.IsNullOrEmpty(bin))
                return 0;
            return Convert.ToInt64(bin, 2);
        }

        public static uint BaseToDecimal(string text, int radix)
        {
            try
            {
                // Any parse failure, such as a digit outside the radix, yields 0.
                return Convert.ToUInt32(text, radix);
            }
            catch
            {
                return 0;
            }
        }

        public static string DecimalToBase(uint value, int radix)
        {
            // Widening to long keeps values above int.MaxValue unsigned; ToUpper turns hex letters
            // into capitals.
            return Convert.ToString((long)value, radix).ToUpper();
        }
    }
}
