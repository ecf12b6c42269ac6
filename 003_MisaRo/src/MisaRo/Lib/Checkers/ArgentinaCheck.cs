/*
 * Validates an Argentine TIN. Check.RemoveChars is given a punctuation set, and the result must be
 * 11 characters long, all digits, and start with a known two-digit prefix. The prefix also decides
 * which taxpayer type is recorded on the Result. A wrong length gives INVALID_LENGTH and a failed
 * prefix or digit test gives INVALID_PATTERN.
 */
using MisaRo.Lib.Classes;
using System.Linq;

namespace MisaRo.Lib.Checkers
{
    public class ArgentinaCheck : ICheck
    {
        public Result Validate(string tin)
        {
            var rez = new Result
            {
                AlgorithmSource = "http://www.oecd.org/tax/automatic-exchange/crs-implementation-and-assistance/tax-identification-numbers/TIN_Argentina.pdf"
            };

            tin = Check.RemoveChars(tin, " !\"#$%&'()*+,-./:;<=>?@[\\]^_`{|}~¦№¤");

            // The number presented must contain 11 digits
            if (tin.Length != 11)
            {
                rez.Status = Result.StatusCode.INVALID_LENGTH;
                return rez;
            }


            // Steps rises only after the length check passes, so INVALID_LENGTH results carry one
            // stage fewer than pattern failures.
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

            // Prefixes 20 and 23 to 27 mark an individual, and 30 and 33 mark an entity. Any other
            // prefix matches no case, leaves the type unset and returns false, so 21123456789 is
            // INVALID_PATTERN.
            switch (tin.Substring(0, 2))
            {
                case "20":
                case "23":
                case "24":
                case "25":
                case "26":
                case "27":
                    {
                        // The type is set before the digit test, so a known prefix followed by a
                        // letter still records the type while the status becomes INVALID_PATTERN.
                        rez.TaxPayerType = Constants.Individ;
                        result = tin.All(c => char.IsDigit(c));
                        break;
                    }

                case "30":
                case "33":
                    {
                        rez.TaxPayerType = Constants.Entity;
                        result = tin.All(c => char.IsDigit(c));
                        break;
                    }
            }

            return result;
        }
    }
}
