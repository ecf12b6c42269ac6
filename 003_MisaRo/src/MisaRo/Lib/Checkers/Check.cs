using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace MisaRo.Lib.Checkers
{
    /// <summary>
    /// Base of the country checkers: the length, pattern and check-value rules they share.
    /// </summary>
    public class Check
    {
        /// <summary>
        /// Removes every occurrence of each character of chars from str.
        /// </summary>
        public static string RemoveChars(string str, string chars)
        {
            return new string(str.Where(c => chars.IndexOf(c) < 0).ToArray());
        }

        public bool IsFollowLength(string tin, int length)
        {
            return tin.Length == length;
        }

        public bool IsFollowLength(string tin, int[] lengths)
        {
            return lengths.Contains(tin.Length);
        }

        /// <summary>
        /// The pattern is matched as written, so only anchored patterns demand a whole-string match.
        /// </summary>
        public bool IsFollowPattern(string tin, string pattern)
        {
            return Regex.IsMatch(tin, pattern);
        }

        /// <summary>
        /// Weights the leading digits of tin by coefs and returns the check digit that completes the
        /// weighted sum to a multiple of n: (n - sum mod n) mod n. With n = 11 a result of 10 matches
        /// no digit.
        /// </summary>
        public static int ModuleN(string tin, int[] coefs, int n)
        {
            int sum = 0;
            for (int i = 0; i < coefs.Length; i++)
            {
                sum += int.Parse(tin[i].ToString()) * coefs[i];
            }

            return (n - sum % n) % n;
        }

        /// <summary>
        /// Luhn check: from the right, every second digit is doubled (9 subtracted above 9) and the
        /// total must be a multiple of 10.
        /// </summary>
        public bool CheckLuhn(string tin)
        {
            int sum = 0;
            bool doubled = false;
            for (int i = tin.Length - 1; i >= 0; i--)
            {
                int d = int.Parse(tin[i].ToString());
                if (doubled)
                {
                    d *= 2;
                    if (d > 9) d -= 9;
                }
                sum += d;
                doubled = !doubled;
            }

            return sum % 10 == 0;
        }

        /// <summary>
        /// Reads str as a date in the exact format; a date that does not exist throws FormatException.
        /// </summary>
        public DateTime ParseForDate(string str, string format)
        {
            return DateTime.ParseExact(str, format, CultureInfo.InvariantCulture);
        }
    }
}
