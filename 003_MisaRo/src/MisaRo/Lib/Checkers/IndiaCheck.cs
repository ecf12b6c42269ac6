/*
 * Validates an Indian TIN: exactly 10 characters matching Pattern, with the fourth character also
 * deciding the payer type.
 */
using System.Text.RegularExpressions;
using MisaRo.Lib.Classes;

namespace MisaRo.Lib.Checkers
{
    public class IndiaCheck : ICheck
    {
        /// <summary>
        /// Three capitals, a type letter from PFCABLJG, a capital, four digits and a capital, e.g.
        /// ABCPE1234F.
        /// </summary>
        private const string Pattern = "^[A-Z]{3}[PFCABLJG][A-Z]\\d{4}[A-Z]$";

        public Result Validate(string tin)
        {
            var rez = new Result { AlgorithmSource = "http://www.oecd.org/tax/automatic-exchange/crs-implementation-and-assistance/tax-identification-numbers/India-TIN.pdf" };

            if (tin.Length != 10)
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
            var result = Regex.IsMatch(tin, Pattern);
            // Length 10 is already enforced, so index 3 exists. P means individual and anything
            // else entity, and the type is set even when the pattern fails.
            rez.TaxPayerType = tin[3] == 'P' ? Constants.Individ : Constants.Entity;
            return result;
        }
    }
}
