/*
 * Validates a Brazilian TIN by its length after Check.RemoveChars. Eleven characters are treated
 * as an individual's number and must be all digits. Fourteen are treated as an entity's number,
 * and the raw input must match a formatted pattern. The taxpayer type is chosen from the cleaned
 * length before the structure test runs.
 */
using MisaRo.Lib.Classes;
using System.Linq;
using System.Text.RegularExpressions;

namespace MisaRo.Lib.Checkers
{
    public class BrazilCheck : ICheck
    {
        /// <summary>
        /// The dots here match any character, but the slash and dash are literal. So the bare form
        /// 12345678000195 fails while 12.345.678/0001-95 passes.
        /// </summary>
        private const string Pattern = @"^\d{2}.\d{3}.\d{3}/\d{4}-\d{2}$";

        public Result Validate(string tin)
        {
            var rez = new Result
            {
                AlgorithmSource = "https://www.oecd.org/content/dam/oecd/en/topics/policy-issue-focus/aeoi/brazil-tin.pdf"
            };

            var tinClear = Check.RemoveChars(tin, " !\"#$%&'()*+,-./:;<=>?@[\\]^_`{|}~¦№¤");

            if (tinClear.Length != 11 && tinClear.Length != 14)
            {
                rez.Status = Result.StatusCode.INVALID_LENGTH;
                return rez;
            }

            rez.Steps++;

            // Both the raw and the cleaned forms are passed because the entity branch tests the
            // raw input's formatting.
            if (!IsValidStruct(tin, tinClear, rez))
            {
                rez.Status = Result.StatusCode.INVALID_PATTERN;
                return rez;
            }

            rez.Status = Result.StatusCode.VALID;
            return rez;
        }

        private bool IsValidStruct(string tin, string clearTin, Result rez)
        {
            var result = false;
            switch (clearTin.Length)
            {
                case 11:
                    rez.TaxPayerType = Constants.Individ;
                    result = clearTin.All(c => char.IsDigit(c));
                    break;

                case 14:
                    rez.TaxPayerType = Constants.Entity;
                    result = Regex.IsMatch(tin, Pattern);
                    break;
            }

            return result;
        }
    }
}
