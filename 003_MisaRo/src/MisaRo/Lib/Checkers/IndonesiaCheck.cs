/*
 * Checks an Indonesian TIN after passing it through RemoveChars with dots and hyphens. The result
 * must have length 16 and match sixteen digits. Result starts as VALID, the first failing check
 * changes it, and no payer type is set.
 */
using MisaRo.Lib.Classes;

namespace MisaRo.Lib.Checkers
{
    public class IndonesiaCheck : Check, ICheck
    {
        private const int Lenght = 16;
        /// <summary>
        /// Anchored at both ends, so any non-digit left in the string fails here.
        /// </summary>
        private const string Pattern = @"^\d{16}$";

        public Result Validate(string tin)
        {
            var rez = new Result {AlgorithmSource = "https://www.oecd.org/content/dam/oecd/en/topics/policy-issue-focus/aeoi/indonesia-tin.pdf", Status = Result.StatusCode.VALID};

            // Для сверки
            tin = RemoveChars(tin, ".-");

            // проверка длины
            if (!IsFollowLength(tin, Lenght))
            {
                rez.Status = Result.StatusCode.INVALID_LENGTH;
                return rez;
            }

            rez.Steps++;

            // проверка соответствия
            if (!IsFollowPattern(tin, Pattern))
            {
                rez.Status = Result.StatusCode.INVALID_PATTERN;
                return rez;
            }

            return rez;
        }
    }
}
