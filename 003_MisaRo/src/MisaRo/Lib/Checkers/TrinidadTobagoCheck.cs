/*
 * Validates a Trinidad and Tobago TIN after removing spaces, backslashes, slashes and dashes:
 * exactly ten characters must remain, all digits. Status starts VALID and is replaced by
 * INVALID_LENGTH or INVALID_PATTERN, and no taxpayer type is set.
 */
using MisaRo.Lib.Classes;

namespace MisaRo.Lib.Checkers
{
    /// <summary>
    /// Validation rules for the Trinidad &amp; Tobago
    /// </summary>
    public class TrinidadTobagoCheck : Check, ICheck
    {
        private const int Lenght = 10;
        private const string Pattern = "^\\d{10}$";

        public Result Validate(string tin)
        {
            var rez = new Result { AlgorithmSource = "https://www.oecd.org/tax/automatic-exchange/crs-implementation-and-assistance/tax-identification-numbers/Trinidad-and-Tobago-TIN.pdf", Status = Result.StatusCode.VALID };

            tin = RemoveChars(tin, " \\/-");

            // Length should be 10 digits
            if (!IsFollowLength(tin, Lenght))
            {
                rez.Status = Result.StatusCode.INVALID_LENGTH;
                return rez;
            }

            rez.Steps++;

            // Length is checked first, so a 10-character input containing a letter reports
            // INVALID_PATTERN rather than INVALID_LENGTH.
            if (!IsFollowPattern(tin, Pattern))
            {
                rez.Status = Result.StatusCode.INVALID_PATTERN;
                return rez;
            }

            return rez;
        }
    }
}
