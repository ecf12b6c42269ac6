using System.Linq;

namespace MisaRo.Lib.Checkers
{
    /// <summary>
    /// Validates a 9-digit Austrian TIN; Steps counts the length and pattern checks passed, the
    /// check-digit test adds no step.
    /// </summary>
    public class AustriaCheck : Check, ICheck
    {
        private const int Lenght = 9;
        private const string Pattern = "^\\d{9}$";

        private static int[] weights = { 1, 2, 1, 2, 1, 2, 1, 2 };

        public MisaRo.Lib.Classes.Result Validate(string tin)
        {
            MisaRo.Lib.Classes.Result res = new MisaRo.Lib.Classes.Result()
            {
                AlgorithmSource = @"https://www.oecd.org/content/dam/oecd/en/topics/policy-issue-focus/aeoi/austria-tin.pdf"
            };

            // Punctuation and spaces are stripped first, so "12-345/6789" is judged as
            // "123456789".
            tin = Check.RemoveChars(tin, " !\"#$%&'()*+,-./:;<=>?@[\\]^_`{|}~¦№¤");

            if (!IsFollowLength(tin, Lenght))
            {
                res.Status = MisaRo.Lib.Classes.Result.StatusCode.INVALID_LENGTH;
                return res;
            }
            res.Steps++;

            if (!IsFollowPattern(tin, Pattern))
            {
                res.Status = MisaRo.Lib.Classes.Result.StatusCode.INVALID_PATTERN;
                return res;
            }
            res.Steps++;

            if (!IsFollowRules(tin))
            {
                res.Status = MisaRo.Lib.Classes.Result.StatusCode.INVALID_SYNTAX;
                return res;
            }

            res.Status = MisaRo.Lib.Classes.Result.StatusCode.VALID;
            return res;
        }


        /// <summary>
        /// 
        /// Second and further 8 digits of the TIN are a random sequence of 
        /// numbers, except that the seventh can only assume a value of 1 or 4 
        /// and the eighth is a check digit. 
        /// The individual digits of the TIN are weighted respectively by a 
        /// factor of 1 and 2 from the left to the right. If the product of the 
        /// multiplication of a digit is >9, the sum of the two resulting digits 
        /// is taken as a product. Subsequently, the weighted digits are 
        /// summarised resulting in digit sum Q. Hmod10=Q-[Q/10]*10 An eventual 
        /// result Z check digit is calculated with the following formula: 
        /// K=10-Hmod10.
        /// </summary>
        /// <param name="tin"></param>
        private bool IsFollowRules(string tin)
        {
            int Q = 0;
            int p;

            // Only the first eight digits are weighted; the ninth is the check digit being tested.
            for (int i = 0; i < weights.Length; i++)
            {
                p = int.Parse(tin[i].ToString()) * weights[i];
                // A product above 9 is replaced by its digit sum, for example 8*2=16 becomes
                // 1+6=7.
                Q += p > 9 ? p / 10 + p % 10 : p;
            }

            // Subtracting from 100 and comparing only the last digit gives (10 - Q mod 10) mod 10,
            // so a sum of 40 expects check digit 0.
            Q = 100 - Q;

            return Q.ToString().Last() == tin.Last();
        }

    }
}
