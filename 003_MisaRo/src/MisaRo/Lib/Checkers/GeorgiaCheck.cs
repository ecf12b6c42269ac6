/*
 * Validates a Georgian TIN using the value returned by Check.RemoveChars, called with a set of
 * spaces and punctuation. That cleaned value must be 9 or 11 characters long. IsValidStruct then
 * requires all digits and sets the type from the length.
 */
using System.Linq;
using MisaRo.Lib.Classes;

namespace MisaRo.Lib.Checkers
{
    /// <summary>
    /// Проверка формата TIN для Georgia
    /// </summary>
    public class GeorgiaCheck : ICheck
    {
        public Result Validate(string tin)
        {
            var rez = new Result { AlgorithmSource = "https://www.oecd.org/content/dam/oecd/en/topics/policy-issue-focus/aeoi/georgia-tin.pdf" };

            // для теста
            var tinClear = Check.RemoveChars(tin, " !\"#$%&'()*+,-./:;<=>?@[\\]^_`{|}~¦№¤");

            if (tinClear.Length != 9 && tinClear.Length != 11)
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

        private bool IsValidStruct(string tinClear, Result rez)
        {
            var result = false;

            // Nine digits give an entity and eleven an individual. char.IsDigit also accepts
            // non-ASCII Unicode decimal digits.
            if (tinClear.Length == 9)
            {
                result = tinClear.All(c => char.IsDigit(c));
                rez.TaxPayerType = Constants.Entity;
            }
            else if (tinClear.Length == 11)
            {
                result = tinClear.All(c => char.IsDigit(c));
                rez.TaxPayerType = Constants.Individ;
            }

            return result;
        }
    }
}
