using System;
using System.Collections.Generic;
using System.Linq;
using MisaRo.Lib.Classes;

namespace MisaRo.Lib.Checkers
{
    /// <summary>
    /// Validates a Cypriot TIN of eight digits and an uppercase control letter; numbers starting
    /// with 6 skip the control-letter check.
    /// </summary>
    public class CyprusCheck : Check, ICheck
    {
        private const int Lenght = 9;
        /// <summary>
        /// This pattern has no anchors, but the earlier length check of 9 forces the match to cover
        /// the whole string.
        /// </summary>
        private const string Pattern = @"\d{8}[A-Z]";

        /// <summary>
        /// Indexed by digit value; these are the replacement values for digits in odd positions
        /// (1st, 3rd, 5th, 7th).
        /// </summary>
        private int[] correspondents = new int[] { 1, 0, 5, 7, 9, 13, 15, 17, 19, 21 };

        public MisaRo.Lib.Classes.Result Validate(string tin)
        {
            MisaRo.Lib.Classes.Result res = new MisaRo.Lib.Classes.Result()
            {
                AlgorithmSource = @"https://www.oecd.org/content/dam/oecd/en/topics/policy-issue-focus/aeoi/cyprus-tin.pdf"
            };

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

            // Check not eu ppl
            if (tin[0] != '6')
            {
                res.Steps++;
                if (!IsFollowRules(tin))
                {
                    res.Status = MisaRo.Lib.Classes.Result.StatusCode.INVALID_SYNTAX;
                    return res;
                }
                // A first digit of 0 or 9 gives taxpayer type "2", any other except 6 gives "1";
                // numbers starting with 6 get no type.
                res.TaxPayerType = tin.First() == '0' || tin.First() == '9' ? Constants.Individ : Constants.Entity;
            }

            res.Status = MisaRo.Lib.Classes.Result.StatusCode.VALID;
            return res;
        }

        /// <summary>
        /// 
        /// The first eight characters are digits, the ninth is a control letter.
        /// 
        /// Step 1:
        ///     Each digit in an odd position (1st, 3rd, 5th, 7th) is replaced 
        ///     by a predetermined value: 0->1, 1->0, 2->5, 3->7, 4->9, 5->13, 
        ///     6->15, 7->17, 8->19, 9->21.
        /// Step 2:
        ///     The digits in even positions are taken as they are.
        /// Step 3:
        ///     Sum the results with one another.
        /// Step 4:
        ///     Take the remainder of dividing your sum by 26. 
        /// Step 5:
        ///     Add 65 to the remainder to get the ASCII code of the control 
        ///     letter (0 gives A, 1 gives B ...).
        /// Step 6:
        ///     If the ninth character is the same as this control letter, the 
        ///     TIN is valid. Otherwise it is not valid.
        /// </summary>
        /// <param name="tin"></param>
        /// <returns></returns>
        private bool IsFollowRules(string tin)
        {
            int evenSum = OddOrEven(tin.Substring(0, 8), false).Aggregate(0, (o, a) => o + a);
            // oddPositions true selects the 1-based positions 1, 3, 5, 7, the ones mapped through
            // correspondents.
            int oddSum = OddOrEven(tin.Substring(0, 8), true).Aggregate(0, (o, a) => o + correspondents[a]);

            // The remainder plus 65 is compared with the ninth character's code, so remainder 0
            // requires 'A' and remainder 25 requires 'Z'.
            return ((evenSum + oddSum) % 26) + 65 == tin.Substring(8).First();
        }

        /// <summary>
        /// Returns the digits at odd 1-based positions when oddPositions is true, and at even
        /// positions when it is false.
        /// </summary>
        private int[] OddOrEven(string str, bool oddPositions)
        {
            List<int> digits = new List<int>();
            for (int i = 1; i <= str.Length; i++)
            {
                if ((i & 1) == Convert.ToInt16(oddPositions))
                {
                    digits.Add(int.Parse(str[i - 1].ToString()));
                }
            }
            return digits.ToArray();
        }

    }
}
