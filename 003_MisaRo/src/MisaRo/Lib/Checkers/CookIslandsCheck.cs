/*
 * Validates a Cook Islands TIN. After Check.RemoveChars strips a punctuation set, the input must
 * be exactly five characters, all digits; otherwise INVALID_LENGTH or INVALID_PATTERN is returned.
 * No taxpayer type is set.
 */
using MisaRo.Lib.Classes;
using System.Linq;

namespace MisaRo.Lib.Checkers
{
    public class CookIslandsCheck : ICheck
    {
        public Result Validate(string tin)
        {
            var rez = new Result
            {
                AlgorithmSource = "https://www.oecd.org/content/dam/oecd/en/topics/policy-issue-focus/aeoi/cook-islands-tin.pdf"
            };

            tin = Check.RemoveChars(tin, " !\"#$%&'()*+,-./:;<=>?@[\\]^_`{|}~¦№¤");

            if (tin.Length != 5)
            {
                rez.Status = Result.StatusCode.INVALID_LENGTH;
                return rez;
            }
                        
            // Steps records only that the length stage passed, so a digit failure still leaves it
            // raised.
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
