/*
 * Validates a New Zealand TIN after removing dashes: the result must be eight or nine digits.
 * Status starts VALID and is replaced on failure, and no taxpayer type is recorded.
 */
using MisaRo.Lib.Classes;

namespace MisaRo.Lib.Checkers
{
    public class NewZealandCheck : Check, ICheck
    {
        private const int Lenght8 = 8;
        private const int Lenght9 = 9;
        private const string PatternEntity = "^(\\d{8}|\\d{9})$";

        public Result Validate(string tin)
        {
            var rez = new Result { AlgorithmSource = "https://www.oecd.org/content/dam/oecd/en/topics/policy-issue-focus/aeoi/new-zealand-tin.pdf", Status = Result.StatusCode.VALID };

            tin = RemoveChars(tin, "-");
            // Either length passes; 7 or 10 characters give INVALID_LENGTH before the pattern test
            // runs.
            if (!IsFollowLength(tin, Lenght9) && !IsFollowLength(tin, Lenght8))
            {
                rez.Status = Result.StatusCode.INVALID_LENGTH;
                return rez;
            }

            rez.Steps++;

            if (!IsFollowPattern(tin, PatternEntity))
            {
                rez.Status = Result.StatusCode.INVALID_PATTERN;
                return rez;
            }

            return rez;
        }
    }
}
