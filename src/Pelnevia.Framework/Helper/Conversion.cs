namespace Pelnevia.Framework.Helper
{
    /// <summary>Numbers as display text.</summary>
    public static class Conversion
    {
        /// <summary>
        /// The value in decimal, padded with leading zeros to at least <paramref name="minDigits"/> digits and held to at most
        /// <paramref name="maxDigits"/> digits (a larger value shows as all nines, e.g. 99 for two digits).
        /// A negative value gets a minus sign in front of its digits.
        /// </summary>
        public static string Int2String(int value, int minDigits, int maxDigits)
        {
            long magnitude = System.Math.Abs((long)value);
            long largest = 1;
            for (int i = 0; i < maxDigits; i++)
            {
                largest *= 10;
            }
            magnitude = System.Math.Min(magnitude, largest - 1);
            string digits = magnitude.ToString().PadLeft(minDigits, '0');
            return value < 0 ? "-" + digits : digits;
        }

        /// <summary>The value in decimal, padded with leading zeros to at least <paramref name="minDigits"/> digits.</summary>
        public static string Int2String(this int value, int minDigits)
        {
            string digits = System.Math.Abs((long)value).ToString().PadLeft(minDigits, '0');
            return value < 0 ? "-" + digits : digits;
        }
    }
}
