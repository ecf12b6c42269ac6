/*
 * Checks a Hong Kong TIN. An 8- or 9-character value must match the individual shape (one or two
 * capitals, six digits, then a digit or A) or eight digits for an entity. Result starts as VALID
 * and changes only on a failing check.
 */
using MisaRo.Lib.Classes;

namespace MisaRo.Lib.Checkers
{
    public class HongKongCheck : Check, ICheck
    {
        private int[] Lenghts = new int[2] {8, 9};
        private const string PatternIndi = "^[A-Z]{1,2}\\d{6}[0-9A]$";
        private const string PatternEnti = "^\\d{8}$";

        public Result Validate(string tin)
        {
            var rez = new Result {AlgorithmSource = "https://www.oecd.org/tax/automatic-exchange/crs-implementation-and-assistance/tax-identification-numbers/Hong-Kong-TIN.pdf", Status = Result.StatusCode.VALID};

            // Чистим от последних символов, если длина == 20 
            if (tin.Length == 20)
            {
                // A 20-character input keeps only its first 8 characters, which then go through
                // the usual length and pattern checks.
                tin = tin.Substring(0, 8);
            }

            // проверка длины
            if (!IsFollowLength(tin, Lenghts))
            {
                rez.Status = Result.StatusCode.INVALID_LENGTH;
                return rez;
            }

            rez.Steps++;

            // проверка соответствия
            if (IsFollowPattern(tin, PatternIndi))
            {
                rez.TaxPayerType = Constants.Individ;
            }
            else if (IsFollowPattern(tin, PatternEnti))
            {
                rez.TaxPayerType = Constants.Entity;
            }
            else
            {
                rez.Status = Result.StatusCode.INVALID_PATTERN;
            }

            return rez;
        }
    }
}
