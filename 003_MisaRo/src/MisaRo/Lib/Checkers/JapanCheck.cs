/*
 * Checks a Japanese TIN. Validate accepts only 12 or 13 characters. IsValidStruct then requires
 * all digits and picks the type from the length: 12 for an individual, 13 for an entity.
 */
using System.Linq;
using MisaRo.Lib.Classes;

namespace MisaRo.Lib.Checkers
{
    public class JapanCheck : ICheck
    {
        public Result Validate(string tin)
        {
            var rez = new Result {AlgorithmSource = "http://www.oecd.org/tax/automatic-exchange/crs-implementation-and-assistance/tax-identification-numbers/Japan-TIN.pdf"};

            if (tin.Length != 12 && tin.Length != 13)
            {
                rez.Status = Result.StatusCode.INVALID_LENGTH;
                return rez;
            }

            rez.Steps++;


            if (!IsValidStruct(tin, rez))
            {
                rez.Status = Result.StatusCode.INVALID_PATTERN;
                return rez;
            }

            rez.Status = Result.StatusCode.VALID;
            return rez;
        }

        private bool IsValidStruct(string tin, Result rez)
        {
            var all = tin.All(c => char.IsDigit(c));
            // On non-digit input the type stays unset and false is returned. Validate has already
            // fixed the length, so for digit strings one of the two branches below always runs.
            if (all)
            {
                if (tin.Length == 12)
                {
                    rez.TaxPayerType = Constants.Individ;
                    return all;
                }

                if (tin.Length == 13)
                {
                    rez.TaxPayerType = Constants.Entity;
                }
            }

            return all;
        }
    }
}
