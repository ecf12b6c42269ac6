/*
 * Validates a Kenyan TIN in two gated stages, length first and then Pattern, and each failure
 * returns at once with its own status code. Steps is incremented only once the length passes. A
 * number that passes both stages may then get a taxpayer type from its first letter.
 */
using MisaRo.Lib.Checkers;
using MisaRo.Lib.Classes;
using System.Linq;

namespace DradeRio.Lib.Checkers.Africa
{
    public class KenyaCheck : Check, ICheck
    {
        public const int Length = 11;
        public const string Pattern = @"^[A-Z]\d{9}[A-Z]$";
        public Result Validate(string tin)
        {
            Result rez = new Result
            {
                AlgorithmSource = @"https://www.oecd.org/content/dam/oecd/en/topics/policy-issue-focus/aeoi/kenya-tin.pdf",
				Status = Result.StatusCode.VALID
            };

            if (!IsFollowLength(tin, Length))
            {
                rez.Status = Result.StatusCode.INVALID_LENGTH;
                return rez;
            }

            rez.Steps++;

            if (!IsFollowPattern(tin, Pattern))
            {
                rez.Status = Result.StatusCode.INVALID_PATTERN;
                return rez;
            }

            // Only 'P' (entity) and 'A' (individual) set a type. Any other leading letter, e.g.
            // "B123456789C", is still valid and TaxPayerType keeps its initial value.
            if (tin.First() == 'P')
                rez.TaxPayerType = Constants.Entity;
            else if (tin.First() == 'A')
                rez.TaxPayerType = Constants.Individ;
            return rez;
        }
    }
}
