/*
 * Validates a Curaçao TIN. After Check.RemoveChars strips a punctuation set, exactly nine
 * characters must remain, all of them digits. A wrong length returns INVALID_LENGTH, a non-digit
 * returns INVALID_PATTERN, and no taxpayer type is recorded.
 */
using MisaRo.Lib.Classes;
using System.Linq;

namespace MisaRo.Lib.Checkers
{
    public class CuracaoCheck : ICheck
    {
        public Result Validate(string tin)
        {
            var rez = new Result
            {
                AlgorithmSource = "http://www.oecd.org/tax/automatic-exchange/crs-implementation-and-assistance/tax-identification-numbers/Curacao-TIN.pdf"
            };

            tin = Check.RemoveChars(tin, " !\"#$%&'()*+,-./:;<=>?@[\\]^_`{|}~¦№¤");

            // The number presented must contain 9 digits
            if (tin.Length != 9)
            {
                rez.Status = Result.StatusCode.INVALID_LENGTH;
                return rez;
            }

            // Steps is raised only when the length check passes.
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
            return tin.All(c => char.IsDigit(c));
        }
    }
}
