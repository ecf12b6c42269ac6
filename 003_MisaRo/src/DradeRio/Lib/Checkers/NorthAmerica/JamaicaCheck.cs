/*
 * Removes spaces and punctuation from a Jamaican TIN, requires exactly nine digits, and infers the
 * taxpayer type from the first digit.
 */
using MisaRo.Lib.Checkers;
using MisaRo.Lib.Classes;

namespace DradeRio.Lib.Checkers.NorthAmerica
{
    public class JamaicaCheck : Check, ICheck
    {
        private const int Lenght = 9;
        private const string Pattern = @"^\d{9}$";

        public Result Validate(string tin)
        {
            Result rez = new Result
            {
                AlgorithmSource = @"https://www.oecd.org/content/dam/oecd/en/topics/policy-issue-focus/aeoi/jamaica-tin.pdf",
                Status = Result.StatusCode.VALID
            };
            // For example, "123-456-789" becomes "123456789" before the length check and passes
            // it.
            tin = RemoveChars(tin, " !\"#$%&'()*+,-./:;<=>?@[\\]^_`{|}~¦№¤");
            if (!IsFollowLength(tin, Lenght))
            {
                rez.Status = Result.StatusCode.INVALID_LENGTH;
                return rez;
            }
            rez.Steps++;

            if (!IsFollowPattern(tin, Pattern))
            {
                rez.Status = Result.StatusCode.INVALID_PATTERN;
                return rez;
            }
            // A leading 0 marks an entity and a leading 1 an individual. Any other first digit,
            // e.g. "912345678", is valid with no type.
            if (tin[0] == '0')
                rez.TaxPayerType = Constants.Entity;
            else if (tin[0] == '1')
                rez.TaxPayerType = Constants.Individ;
            return rez;
        }
    }
}
