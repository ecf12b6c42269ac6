/*
 * Validates an Azerbaijani TIN by length and shape and sets the payer type. Validate rejects
 * anything not 7 or 10 characters long and counts one step. It then passes the string to
 * IsValidStruct, which picks the pattern by length and fills TaxPayerType on the Result. Validate
 * maps that boolean to INVALID_PATTERN or VALID.
 */
using System.Linq;
using MisaRo.Lib.Classes;

namespace MisaRo.Lib.Checkers
{
    public class AzerbaijanCheck : Check, ICheck
    {
        /// <summary>
        /// Ten-character form: nine digits, then a final 1 or 2 that IsValidStruct reads as the
        /// payer type.
        /// </summary>
        private const string pattern10 = @"\d{9}([12])$";
        /// <summary>
        /// Seven-character form: digit, three capitals, digit, two capitals, e.g. 1ABC2DE, always
        /// an individual.
        /// </summary>
        private const string pattern7 = @"[0-9][A-Z]{3}[0-9][A-Z]{2}$";

        public Result Validate(string tin)
        {
            var rez = new Result {AlgorithmSource = "http://www.oecd.org/tax/automatic-exchange/crs-implementation-and-assistance/tax-identification-numbers/Azerbaijan-TIN.pdf"};

            if (tin.Length != 7 && tin.Length != 10)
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
            var result = false;

            switch (tin.Length)
            {
                case 7:
                    rez.TaxPayerType = Constants.Individ;
                    result = IsFollowPattern(tin, pattern7);
                    break;
                case 10:
                    result = IsFollowPattern(tin, pattern10);
                    // The last character alone picks the type: 1 gives Entity, 2 gives Individual,
                    // and any other ending leaves it unset.
                    switch (tin.Last())
                    {
                        case '1':
                            rez.TaxPayerType = Constants.Entity;
                            break;
                        case '2':
                            rez.TaxPayerType = Constants.Individ;
                            break;

                    }
                    break;
            }
            return result;
        }
    }
}
