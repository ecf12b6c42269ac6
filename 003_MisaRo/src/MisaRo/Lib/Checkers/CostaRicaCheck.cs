/*
 * Validates a Costa Rican TIN. The Check.RemoveChars result must be 9 to 12 characters long and
 * all digits, and its length decides whether an individual taxpayer type is recorded. Validate
 * checks the length; IsValidStruct checks the digits and sets the type.
 */
using MisaRo.Lib.Classes;
using System;
using System.Linq;

namespace MisaRo.Lib.Checkers
{
    public class CostaRicaCheck : ICheck
    {
        public Result Validate(string tin)
        {
            var rez = new Result
            {
                AlgorithmSource = "https://www.oecd.org/content/dam/oecd/en/topics/policy-issue-focus/aeoi/costa-rica-tin.pdf"
            };

            var tinClear = Check.RemoveChars(tin, " !\"#$%&'()*+,-./:;<=>?@[\\]^_`{|}~¦№¤");

            if (tinClear.Length < 9 || tinClear.Length > 12)
            {
                rez.Status = Result.StatusCode.INVALID_LENGTH;
                return rez;
            }

            rez.Steps++;

            if (!IsValidStruct(tinClear, rez))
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
            // Lengths 9, 11 and 12 are recorded as individual, while length 10 passes on digits
            // alone and leaves the type unset. The 9–12 range enforced in Validate means every
            // length reaching here has a case.
            switch (tin.Length)
            {
                case 9:
                case 11:
                case 12:
                    rez.TaxPayerType = Constants.Individ;
                    result = tin.All(c => Char.IsDigit(c));
                    break;

                case 10:
                    result = tin.All(c => Char.IsDigit(c));
                    break;
            }

            return result;
        }
    }
}
