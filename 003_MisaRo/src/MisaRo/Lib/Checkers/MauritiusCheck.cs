/*
 * Validates a Mauritian TIN of 8 characters, whose first digit decides both validity and payer
 * type. Result starts as VALID, and each failed check overwrites the status and returns.
 */
using MisaRo.Lib.Classes;

namespace MisaRo.Lib.Checkers
{
    public class MauritiusCheck : Check, ICheck
    {
        private const int Lenght = 8;
        /// <summary>
        /// Leading 1, 5, 7 or 8 followed by seven digits means an individual, e.g. 51234567.
        /// </summary>
        private const string PatternIndi = "^[1578]\\d{7}$";
        /// <summary>
        /// Leading 2 or 3 means an entity. A leading 0, 4, 6 or 9 matches neither pattern and gives
        /// INVALID_PATTERN.
        /// </summary>
        private const string PatternEnti = "^[23]\\d{7}$";

        public Result Validate(string tin)
        {
            var rez = new Result {AlgorithmSource = "https://www.oecd.org/content/dam/oecd/en/topics/policy-issue-focus/aeoi/mauritius-tin.pdf", Status = Result.StatusCode.VALID};

            // проверка длины
            if (!IsFollowLength(tin, Lenght))
            {
                rez.Status = Result.StatusCode.INVALID_LENGTH;
                return rez;
            }

            rez.Steps++;

            // проверка соответствия
            if (IsFollowPattern(tin, PatternIndi))
            {
                rez.TaxPayerType = Constants.Individ;
            }
            else if (IsFollowPattern(tin, PatternEnti))
            {
                rez.TaxPayerType = Constants.Entity;
            }
            else
            {
                rez.Status = Result.StatusCode.INVALID_PATTERN;
                return rez;
            }

            return rez;
        }
    }
}
