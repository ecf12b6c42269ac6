/*
 * Checks a Kuwaiti TIN against lengths 6 or 12 with the inherited length check. Twelve digits mean
 * an individual and six digits an entity. Result starts as VALID. A failed length check or both
 * patterns failing sets the matching error status and returns early.
 */
using MisaRo.Lib.Classes;

namespace MisaRo.Lib.Checkers
{
    public class KuwaitCheck : Check, ICheck
    {
        private int[] Lenghts = new int[2] {6, 12};
        private const string PatternInd = "^\\d{12}$";
        private const string PatternEnt = "^\\d{6}$";

        public Result Validate(string tin)
        {
            var rez = new Result {AlgorithmSource = "https://www.oecd.org/content/dam/oecd/en/topics/policy-issue-focus/aeoi/kuwait-tin.pdf", Status = Result.StatusCode.VALID};

            // проверка длины
            if (!IsFollowLength(tin, Lenghts))
            {
                rez.Status = Result.StatusCode.INVALID_LENGTH;
                return rez;
            }

            rez.Steps++;

            // проверка соответствия
            if (IsFollowPattern(tin, PatternInd))
            {
                // The two patterns differ in length, so at most one can match; e.g. 123456 is an
                // entity.
                rez.TaxPayerType = Constants.Individ;
            }
            else if (IsFollowPattern(tin, PatternEnt))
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
