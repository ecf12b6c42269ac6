/*
 * Validates a Belize TIN. After Check.RemoveChars strips a punctuation set, the input must be
 * exactly six characters, all digits. A length failure returns INVALID_LENGTH, a non-digit returns
 * INVALID_PATTERN, and no taxpayer type is recorded.
 */
using MisaRo.Lib.Classes;
using System.Linq;

namespace MisaRo.Lib.Checkers
{
    public class BelizeCheck : ICheck
    {
        public Result Validate(string tin)
        {
            var rez = new Result
            {
                AlgorithmSource = "https://www.oecd.org/tax/automatic-exchange/crs-implementation-and-assistance/tax-identification-numbers/Belize-TIN.pdf"
            };

            tin = Check.RemoveChars(tin, " !\"#$%&'()*+,-./:;<=>?@[\\]^_`{|}~¦№¤");

            if (tin.Length != 6)
            {
                rez.Status = Result.StatusCode.INVALID_LENGTH;
                return rez;
            }

            // Steps is raised only once the length is accepted.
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
