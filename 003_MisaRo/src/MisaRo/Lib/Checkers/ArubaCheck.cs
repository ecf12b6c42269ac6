/*
 * Validates an Aruban TIN. The input is passed through Check.RemoveChars with a punctuation set
 * and must then be exactly eight characters, all digits. A wrong length gives INVALID_LENGTH, a
 * non-digit gives INVALID_PATTERN, and no taxpayer type is set.
 */
using MisaRo.Lib.Classes;
using System.Linq;

namespace MisaRo.Lib.Checkers
{
    public class ArubaCheck : ICheck
    {
        public Result Validate(string tin)
        {
            var rez = new Result
            {
                AlgorithmSource = "http://www.oecd.org/tax/automatic-exchange/crs-implementation-and-assistance/tax-identification-numbers/Aruba-TIN.pdf"
            };

            tin = Check.RemoveChars(tin, " !\"#$%&'()*+,-./:;<=>?@[\\]^_`{|}~¦№¤");

            if (tin.Length != 8)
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

            rez.Status = Result.StatusCode.VALID;
            return rez;
        }

        private bool IsValidStruct(string tin)
        {
            // char.IsDigit accepts any Unicode decimal digit, not only ASCII 0–9.
            return tin.All(c => char.IsDigit(c));
        }
    }
}
