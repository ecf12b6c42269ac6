/*
 * Validates a Vanuatu TIN of exactly six digits, with no characters stripped first. Status starts
 * VALID and becomes INVALID_LENGTH or INVALID_PATTERN on failure, and no taxpayer type is set.
 */
using MisaRo.Lib.Classes;

namespace MisaRo.Lib.Checkers
{
    /// <summary>
    /// Validation rules for the Vanuatu
    /// </summary>
    public class VanuatuCheck : Check, ICheck
    {
        private const int Lenght = 6;
        private const string Pattern = "^\\d{6}$";

        public Result Validate(string tin)
        {
            var rez = new Result
            {
                AlgorithmSource = "https://www.oecd.org/content/dam/oecd/en/topics/policy-issue-focus/aeoi/vanuatu-tin.pdf",
                Status = Result.StatusCode.VALID
            };

            // Length is read from the raw input, so a separator inside six digits makes it seven
            // characters and fails here rather than at the pattern.
            if (tin.Length != Lenght)
            {
                rez.Status = Result.StatusCode.INVALID_LENGTH;
                return rez;
            }

            rez.Steps++;

            if (!IsFollowPattern(tin, Pattern))
            {
                rez.Status = Result.StatusCode.INVALID_PATTERN;
            }

            return rez;
        }
    }
}
