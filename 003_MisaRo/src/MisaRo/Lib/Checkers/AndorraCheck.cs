/*
 * Validates an Andorran tax number: strips spaces and punctuation, requires eight remaining
 * characters, then matches a category letter, six digits and an uppercase letter, with the first
 * letter also setting the taxpayer type.
 */
using MisaRo.Lib.Classes;
using System.Text.RegularExpressions;

namespace MisaRo.Lib.Checkers
{
    public class AndorraCheck : ICheck
    {
        private const string _type = "FEALECDGOPU";
        private const string _pattern = @"^[FEALECDGOPU]\d{6}[A-Z]$";

        public Result Validate(string tin)
        {
            var rez = new Result { AlgorithmSource = "http://www.oecd.org/tax/automatic-exchange/crs-implementation-and-assistance/tax-identification-numbers/Andorra-TIN.pdf" };
            var tinClear = Check.RemoveChars(tin, " !\"#$%&'()*+,-./:;<=>?@[\\]^_`{|}~¦№¤");
            if (tinClear.Length != 8)
            {
                rez.Status = Result.StatusCode.INVALID_LENGTH;
                return rez;
            }
            rez.Steps++;
            if (!IsValidStruct(tin, tinClear, rez))
            {
                rez.Status = Result.StatusCode.INVALID_PATTERN;
                return rez;
            }
            rez.Status = Result.StatusCode.VALID;
            return rez;
        }

        private bool IsValidStruct(string tin, string tinClear, Result rez)
        {
            // Example: "A123456B" gives index 3, so Entity; "F..." gives 0, so Individ; 'E' leaves
            // the type unset. The type is set before the pattern check, so it can be filled even
            // when the result is INVALID_PATTERN.
            int ind = _type.IndexOf(tinClear[0]);
            if (ind >= 0 && tinClear[0] != 'E')
            {
                rez.TaxPayerType = ind < 2 ? Constants.Individ : Constants.Entity;
            }
            return Regex.IsMatch(tinClear, _pattern);
        }
    }
}
