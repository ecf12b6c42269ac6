/*
 * Accepts a Qatari TIN in one of two shapes, ten digits starting with 5 or "T" plus five digits,
 * with no cleanup of the input. Both lengths are checked before any pattern, so a 7-character
 * string reports INVALID_LENGTH.
 */
using MisaRo.Lib.Checkers;
using MisaRo.Lib.Classes;

namespace DradeRio.Lib.Checkers.Asia
{
    public class QatarCheck : Check, ICheck
    {
        private const int LengthGta = 10;
        private const int LengthQfca = 6;
        private const string PatternGta = @"^5\d{9}$";
        private const string PatternQfca = @"^T\d{5}$";

        public Result Validate(string tin)
        {
            Result rez = new Result
            {
                AlgorithmSource = @"https://www.oecd.org/content/dam/oecd/en/topics/policy-issue-focus/aeoi/qatar-tin.pdf",
                Status = Result.StatusCode.VALID
            };

            // tin.Length is read directly, so a null input throws here instead of returning a
            // status.
            if (tin.Length != LengthGta && tin.Length != LengthQfca)
            {
                rez.Status = Result.StatusCode.INVALID_LENGTH;
                return rez;
            }

            rez.Steps++;

            // A match like "T12345" marks an entity, while a match like "5123456789" stays valid
            // with no type set.
            if (IsFollowPattern(tin, PatternQfca))
                rez.TaxPayerType = Constants.Entity;
            else if (!IsFollowPattern(tin, PatternGta))
            {
                rez.Status = Result.StatusCode.INVALID_PATTERN;
                return rez;
            }
            return rez;
        }
    }
}
