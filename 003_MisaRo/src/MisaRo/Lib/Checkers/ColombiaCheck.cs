/*
 * Validates a Colombian TIN. After Check.RemoveChars strips a punctuation set, the input must be 8
 * to 10 characters long and made only of digits. No taxpayer type is recorded.
 */
using MisaRo.Lib.Classes;
using System.Linq;

namespace MisaRo.Lib.Checkers
{
    public class ColombiaCheck : ICheck
    {
        public Result Validate(string tin)
        {
            var rez = new Result
            {
                AlgorithmSource = "https://www.oecd.org/content/dam/oecd/en/topics/policy-issue-focus/aeoi/colombia-tin.pdf"
            };

            tin = Check.RemoveChars(tin, " !\"#$%&'()*+,-./:;<=>?@[\\]^_`{|}~¦№¤");

            // Both bounds are inclusive: 8, 9 and 10 characters pass, while 7 and 11 give
            // INVALID_LENGTH.
            if (tin.Length < 8 || tin.Length > 10)
            {
                rez.Status = Result.StatusCode.INVALID_LENGTH;
                return rez;
            }

            rez.Steps++;

            if (!IsValidStruct(tin))
            {
                rez.Status = Result.StatusCode.INVALID_PATTERN;
                return rez;
            }

            rez.Status = Result.StatusCode.VALID;
            return rez;
        }

        private bool IsValidStruct(string tin)
        {
            return tin.All(c => char.IsDigit(c));
        }
    }
}
