namespace GalroLin
{
    /// <summary>
    /// Base 64 digits of the map codes: one character holds 0..63.
    /// </summary>
    public static class NDecimalSystem
    {
        const string DIGITS = "0123456789abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ-_";

        public static string ToBaseNStringInt(int n)
        {
            string s = DIGITS[n % DIGITS.Length].ToString();
            for (n /= DIGITS.Length; n > 0; n /= DIGITS.Length)
            {
                s = DIGITS[n % DIGITS.Length] + s;
            }
            return s;
        }

        /// <summary>
        /// A character that is no digit counts as -1.
        /// </summary>
        public static int ToBaseNNumInt(string s)
        {
            int n = 0;
            foreach (char c in s)
            {
                n = n * DIGITS.Length + DIGITS.IndexOf(c);
            }
            return n;
        }
    }
}
