/*
 * Checks an Antigua and Barbuda TIN: at least six characters, all digits, with no upper bound, so
 * "1234567890123" is valid. No characters are removed first and no taxpayer type is set. The class
 * is internal, so only its own assembly can use it.
 */
using MisaRo.Lib.Checkers;
using MisaRo.Lib.Classes;

namespace DradeRio.Lib.Checkers.NorthAmerica
{
    internal class AntiguaAndBarbudaCheck : Check, ICheck
    {
        private const int MinLenght = 6;
        private const string Pattern = @"^\d{6,}$";

        public Result Validate(string tin)
        {
            Result rez = new Result
            {
                AlgorithmSource = @"https://web-archive.oecd.org/tax/automatic-exchange/crs-implementation-and-assistance/tax-identification-numbers/antigua-and-barbuda-tin.pdf",
                Status = Result.StatusCode.VALID
            };

            // The length gate runs before the pattern, so "12a" reports INVALID_LENGTH rather than
            // INVALID_PATTERN.
            if (tin.Length < MinLenght)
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
            return rez;
        }
    }
}
