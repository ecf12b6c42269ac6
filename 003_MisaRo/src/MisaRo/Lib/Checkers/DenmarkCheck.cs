/*
 * Strips hyphens from a Danish TIN, requires one of the accepted lengths, then sorts it by shape
 * alone: ten digits mark an individual and eight digits an entity. No check digit is computed.
 */
using MisaRo.Lib.Classes;

namespace MisaRo.Lib.Checkers
{
    public class DenmarkCheck : Check, ICheck
    {
        private const string PatternInd = "^\\d{10}$";
        private const string PatternEnt = "^\\d{8}$";

        private int[] Lenghts = new int[] { 8, 10 };

        public MisaRo.Lib.Classes.Result Validate(string tin)
        {
            // Status starts as VALID and each failing step overwrites it before returning, so
            // reaching the end means the TIN is valid.
            MisaRo.Lib.Classes.Result res = new MisaRo.Lib.Classes.Result()
            {
                AlgorithmSource = @"https://www.oecd.org/content/dam/oecd/en/topics/policy-issue-focus/aeoi/denmark-tin.pdf",
                Status = MisaRo.Lib.Classes.Result.StatusCode.VALID
            };

            tin = Check.RemoveChars(tin, "-");

            if (!IsFollowLength(tin, Lenghts))
            {
                res.Status = MisaRo.Lib.Classes.Result.StatusCode.INVALID_LENGTH;
                return res;
            }
            res.Steps++;

            // Both patterns are anchored, so a ten-character value containing a letter matches
            // neither and ends as INVALID_PATTERN.
            if (IsFollowPattern(tin, PatternInd))
            {
                res.TaxPayerType = Constants.Individ;
            }
            else if (IsFollowPattern(tin, PatternEnt))
            {
                res.TaxPayerType = Constants.Entity;
            }
            else
            {
                res.Status = MisaRo.Lib.Classes.Result.StatusCode.INVALID_PATTERN;
                return res;
            }

            return res;
        }
    }
}
