/*
 * Checks a Seychelles TIN after passing it through RemoveChars with space, backslash, slash and
 * hyphen. It must pass the inherited length check for 9 and the digit pattern, and only then gets
 * a payer type.
 */
using MisaRo.Lib.Classes;

namespace MisaRo.Lib.Checkers
{
    public class SeychellesCheck : Check, ICheck
    {
        private const int Lenght = 9;
        private const string Pattern = @"\d{9}";

        public Result Validate(string tin)
        {
            var rez = new Result {AlgorithmSource = "https://www.oecd.org/content/dam/oecd/en/topics/policy-issue-focus/aeoi/seychelles-tin.pdf", Status = Result.StatusCode.VALID};

            // для сверки
            tin = RemoveChars(tin, " \\/-");

            // проверка длины
            if (!IsFollowLength(tin, Lenght))
            {
                rez.Status = Result.StatusCode.INVALID_LENGTH;
                return rez;
            }

            rez.Steps++;

            // проверка соответствия
            if (!IsFollowPattern(tin, Pattern))
            {
                rez.Status = Result.StatusCode.INVALID_PATTERN;
                return rez;
            }

            // Third character 2 means individual and anything else entity; e.g. 012345678 is an
            // individual.
            rez.TaxPayerType = tin[2] == '2' ? Constants.Individ : Constants.Entity;

            return rez;
        }
    }
}
