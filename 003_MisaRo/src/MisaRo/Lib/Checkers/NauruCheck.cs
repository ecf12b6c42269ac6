/*
 * Validates a Nauru TIN after removing dashes: it must be nine characters long and all digits.
 * Status starts VALID and is replaced by INVALID_LENGTH or INVALID_PATTERN, and no taxpayer type
 * is set.
 */
using MisaRo.Lib.Classes;

namespace MisaRo.Lib.Checkers
{
    /// <summary>
    /// Validation rules for the Nauru
    /// </summary>
    public class NauruCheck : Check, ICheck
    {
        private const int Lenght = 9;
        private const string Pattern = "^\\d{9}$";

        public Result Validate(string tin)
        {
            var rez = new Result { AlgorithmSource = "https://www.oecd.org/content/dam/oecd/en/topics/policy-issue-focus/aeoi/nauru-tin.pdf", Status = Result.StatusCode.VALID };

            tin = RemoveChars(tin, "-");
            if (!IsFollowLength(tin, Lenght))
            {
                rez.Status = Result.StatusCode.INVALID_LENGTH;
                return rez;
            }

            rez.Steps++;

            if (!IsFollowPattern(tin, Pattern))
            {
                // No return is needed here since the method ends next.
                rez.Status = Result.StatusCode.INVALID_PATTERN;
            }

            return rez;
        }
    }
}
