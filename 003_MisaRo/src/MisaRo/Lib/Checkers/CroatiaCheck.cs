using System;
using System.Linq;

namespace MisaRo.Lib.Checkers
{
    /// <summary>
    /// Validates an 11-digit Croatian OIB; no separators are stripped, so they make the length
    /// check fail.
    /// </summary>
    public class CroatiaCheck : Check, ICheck
    {
        public MisaRo.Lib.Classes.Result Validate(string tin)
        {
            MisaRo.Lib.Classes.Result res = new MisaRo.Lib.Classes.Result()
            {
                AlgorithmSource = @"http://www.oecd.org/tax/automatic-exchange/crs-implementation-and-assistance/tax-identification-numbers/Croatia-TIN.pdf"

            };

            // Check for length must contain only 11 digits
            if (tin.Length != 11)
            {
                res.Status = MisaRo.Lib.Classes.Result.StatusCode.INVALID_LENGTH;
                return res;
            }
            res.Steps++;

            // Check for containing only digits
            if (tin.Any(c => !Char.IsDigit(c)))
            {
                res.Status = MisaRo.Lib.Classes.Result.StatusCode.INVALID_PATTERN;
                return res;
            }
            res.Steps++;

            // Check by rule with MOD math 11664
            // Check digit must be correct
            if (!IsFollowRules(tin))
            {
                res.Status = MisaRo.Lib.Classes.Result.StatusCode.INVALID_SYNTAX;
                return res;
            }

            // If nothing fails - VALID
            res.Status = MisaRo.Lib.Classes.Result.StatusCode.VALID;
            return res;
        }

        /// <summary>
        /// 
        /// An ISO 7064, MOD test 11664 check procedure is used to validate that 
        /// the OIB number is allocated in the appropriate number range.
        /// </summary>
        /// <param name="tin"></param>
        private bool IsFollowRules(string tin)
        {
            // ISO 7064 MOD 11,10 over the first ten digits: the running value starts at 10, and a
            // sum ending in 0 becomes 10 before doubling mod 11.
            int c = 10;
            for (int i = 0; i < 10; i++)
            {
                c = int.Parse(tin.Substring(i, 1)) + c;
                c %= 10;
                if (c == 0) c = 10;
                c *= 2;
                c %= 11;
            }

            // A final value of 1 means check digit 0, otherwise 11 - c, which always falls between
            // 1 and 9 here.
            if (c == 1)
            {
                c = 0;
            }
            else
            {
                c = 11 - c;
            }

            return tin.Last() == c.ToString().Last();
        }
    }
}
