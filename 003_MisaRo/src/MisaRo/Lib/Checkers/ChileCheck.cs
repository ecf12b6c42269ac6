/*
 * Validates a Chilean TIN in two stages after the cleaned input passes a 9-character length check.
 * First, the raw input must be written as NN.NNN.NNN-D, where D is a digit or an uppercase K.
 * Second, the cleaned input's last character must equal the check character computed from its
 * first eight digits. Steps rises before each stage.
 */
using MisaRo.Lib.Classes;
using System.Linq;
using System.Text.RegularExpressions;

namespace MisaRo.Lib.Checkers
{
    public class ChileCheck : ICheck
    {
        /// <summary>
        /// One weight per body digit; the ninth character is the check character and is not
        /// weighted.
        /// </summary>
        private int[] _weights = new int[] { 3, 2, 7, 6, 5, 4, 3, 2 };
        const string _pattern = @"^\d{2}.\d{3}.\d{3}-[0-9K]$";

        public Result Validate(string tin)
        {
            var rez = new Result
            {
                AlgorithmSource = "http://www.oecd.org/tax/automatic-exchange/crs-implementation-and-assistance/tax-identification-numbers/Chile-TIN.pdf"
            };

            var tinClear = Check.RemoveChars(tin, " !\"#$%&'()*+,-./:;<=>?@[\\]^_`{|}~¦№¤");

            if (tinClear.Length != 9)
            {
                rez.Status = Result.StatusCode.INVALID_LENGTH;
                return rez;
            }

            rez.Steps++;

            if (!IsValidStruct(tin))
            {
                rez.Status = Result.StatusCode.INVALID_PATTERN;
                return rez;
            }

            rez.Steps++;
            if (!IsValidSintax(tinClear, rez))
            {
                rez.Status = Result.StatusCode.INVALID_SYNTAX;
                return rez;
            }

            rez.Status = Result.StatusCode.VALID;
            return rez;
        }
        
        private bool IsValidSintax(string tin, Result rez)
        {
            if (tin.Length < 9)
            {
                tin = tin.PadLeft(9, '0');
            }

            int sum = 0;
            for (int i = 0; i < tin.Length - 1; i++)
            {
                sum += _weights[i] * (tin[i] - '0');
            }

            // For 12.345.678-5 the weighted sum is 1×3+2×2+3×7+4×6+5×5+6×4+7×3+8×2 = 138. Then 138
            // mod 11 = 6 and 11 − 6 = 5, which matches the final 5.
            var modulo = 11 - (sum % 11);
            string verificator;
            // A remainder of 0 gives 11, written as 0, and a remainder of 1 gives 10, written as
            // K. Every other result is a single digit.
            if (modulo == 11)
            {
                verificator = "0";
            }
            else if (modulo == 10)
            {
                verificator = "K";
            }
            else
            {
                verificator = modulo.ToString();
            }
                       
            // Comparing single characters works because every verificator is exactly one character
            // long.
            return tin.Last() == verificator.Last();
        }

        private bool IsValidStruct(string tin)
        {
            return Regex.IsMatch(tin, _pattern);
        }
    }
}
