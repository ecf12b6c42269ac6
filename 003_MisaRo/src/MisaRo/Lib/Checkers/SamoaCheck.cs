/*
 * Validates a Samoan TIN of at least five digits, with no characters stripped, and rejects short
 * numbers below a threshold. Status starts VALID and becomes INVALID_LENGTH or INVALID_PATTERN on
 * failure.
 */
using MisaRo.Lib.Classes;

namespace MisaRo.Lib.Checkers
{
    /// <summary>
    /// Validation rules for the Samoa
    /// </summary>
    public class SamoaCheck : Check, ICheck
    {
        private const int MinLenght = 5;
        private const string Pattern = "^\\d{5,}$";

        public Result Validate(string tin)
        {
            var rez = new Result { AlgorithmSource = "https://www.oecd.org/content/dam/oecd/en/topics/policy-issue-focus/aeoi/samoa-tin.pdf", Status = Result.StatusCode.VALID };

            if (tin.Length < MinLenght)
            {
                rez.Status = Result.StatusCode.INVALID_LENGTH;
                return rez;
            }

            rez.Steps++;

            // int.Parse runs only when the pattern matched, because || stops early. Numbers with
            // fewer than six digits after leading zeros are removed must be at least 70004. So
            // 70003 fails, 70004 and 0070004 pass, and 123456 passes regardless.
            if (!IsFollowPattern(tin, Pattern) || (tin.TrimStart('0').Length < 6 && int.Parse(tin) < 70004))
            {
                rez.Status = Result.StatusCode.INVALID_PATTERN;
            }

            return rez;
        }
    }
}
