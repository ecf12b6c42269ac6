using System;
using System.Linq;

namespace MisaRo.Lib.Checkers
{
    /// <summary>
    /// Validates an 11-digit German tax ID with a non-zero first digit, using a digit-repeat rule
    /// and an ISO 7064 MOD 11,10 check digit.
    /// </summary>
    public class GermanyCheck : Check, ICheck
    {
        private const int Lenght = 11;
        private const string Pattern = "[1-9]\\d{10}";

        public MisaRo.Lib.Classes.Result Validate(string tin)
        {
            MisaRo.Lib.Classes.Result res = new MisaRo.Lib.Classes.Result()
            {
                AlgorithmSource = @"https://www.oecd.org/content/dam/oecd/en/topics/policy-issue-focus/aeoi/germany-tin.pdf"
            };

            // Only "/" and spaces are removed before the length check.
            tin = tin.Replace("/", string.Empty);
            tin = tin.Replace(" ", string.Empty);

            if (!IsFollowLength(tin, Lenght))
            {
                // Check for correct Ger TIN Length = 11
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
        /// In Germany every resident gets an Identification Number, 
        /// The identification number is made up of 10 generated digits and one 
        /// check digit. The algorithm to calculate the check digit is the ISO 
        /// 7064, MOD 11,10 procedure in effect. Ten numbers of the TID are 
        /// repeated - if one number appears twice and the others none the TID 
        /// is valid and the algorithm as follows: p=10  
        ///         
        /// 1. if count(x)==2 for one element x and other elements are not 
        ///    repeated, we set p=0
        /// 2. if count(x)==3 for one element and other elements are not repeated, 
        ///    we set p=10
        /// 3. otherwise, the TID is invalid
        /// 
        /// Then for the first 10 numbers n:
        ///     if n is the same as the prev. number -> p++
        ///     otherwise p=1
        ///     then if p>2 we set p=0 
        ///      
        /// Now for each number in the first 10 numbers that make up the TID 
        ///     p = (n+p)%10; if p==0, p=10     
        /// Then, we can calculate p as follows - p=p*2%11 
        /// We need to check the 11 digit same as 11-p (11 is the count of 
        /// numbers in the TID)
        ///
        /// </summary>
        /// <param name="tin"></param>
        private bool IsFollowRules(string tin)
        {
            int p = GermanPatternRule(tin);
            // -1 from GermanPatternRule means the repeat rule failed, so no check digit is
            // computed.
            if (p == -1) return false;

            int q = p;

            for (int i = 0; i < 10; i++)
            {
                q = (int.Parse(tin[i].ToString()) + q) % 10;
                if (q == 0) q = 10;
                // Lenght (11) is used here as the modulus of the MOD 11,10 procedure, not as a
                // length.
                q = q * 2 % Lenght;
            }

            // If q ends at 1 the expected value is 10, which the procedure writes as check digit 0.
            return (Lenght - q) % 10 == int.Parse(tin[10].ToString());
        }

        private int GermanPatternRule(string tin)
        {
            int p = 0;
            tin = tin.Substring(0, 10);
            bool IsTwice = false;
            bool IsTripple = false;
            int cnt = 0;
            char prev = tin.First();

            for (int i = 0; i < 10; i++)
            {
                // Counts each digit's occurrences in the first ten; a digit seen twice sets
                // IsTwice and one seen three times sets IsTripple.
                var n = tin.Count(c => c == tin[i]);
                if (n == 2)
                {
                    IsTwice = true;
                }
                else if (n == 3)
                {
                    IsTripple = true;
                }
            }

            // Only one digit may repeat: nine different digits remain for a pair, eight for a triple.
            if (tin.Distinct().Count() != (IsTwice ? 9 : 8))
            {
                IsTwice = IsTripple = false;
            }

            foreach (char c in tin)
            {
                if (c == prev)
                {
                    cnt += 1;
                }
                else
                {
                    cnt = 1;
                }
                // Three equal digits in a row cancel the triple case, so 1112345678 is rejected
                // while 1121345678 is accepted.
                if (cnt > 2)
                {
                    IsTripple = false;
                }
                prev = c;
            }

            // A twice-repeated digit starts the check from 0 and a triple from 10.
            if (IsTwice)
            {
                p = 0;
            }
            else if (IsTripple)
            {
                p = 10;
            }
            else
            {
                p = -1;
            }

            return p;
        }
    }
}
