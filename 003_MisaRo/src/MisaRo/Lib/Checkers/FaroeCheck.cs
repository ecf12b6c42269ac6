/*
 * Validates a Faroe TIN by stripping spaces and punctuation and accepting any non-empty, all-digit
 * remainder; neither the length nor a check digit is tested.
 */
using System;
using System.Linq;

namespace MisaRo.Lib.Checkers
{
    public class FaroeCheck : ICheck
    {
        public MisaRo.Lib.Classes.Result Validate(string tin)
        {
            MisaRo.Lib.Classes.Result res = new MisaRo.Lib.Classes.Result()
            {
                AlgorithmSource = @"http://www.oecd.org/tax/automatic-exchange/crs-implementation-and-assistance/tax-identification-numbers/Faroe-islands-TIN.pdf"
            };
            tin = Check.RemoveChars(tin, " !\"#$%&'()*+,-./:;<=>?@[\\]^_`{|}~¦№¤");
            // Emptiness is the only length failure, so "123" and "123456789" both pass this step.
            if (tin.Length == 0)
            {
                res.Status = MisaRo.Lib.Classes.Result.StatusCode.INVALID_LENGTH;
                return res;
            }
            res.Steps++;

            if (!IsValidStruct(tin))
            {
                res.Status = MisaRo.Lib.Classes.Result.StatusCode.INVALID_PATTERN;
                return res;
            }

            res.Status = MisaRo.Lib.Classes.Result.StatusCode.VALID;
            return res;
        }

        /// <summary>
        /// All returns true for an empty string, so this relies on Validate rejecting empty input
        /// before calling it.
        /// </summary>
        private bool IsValidStruct(string tin)
        {
            // l) Faroe Isladns
            // For legal entities the TIN is 6 digits while natural persons have a 
            // 9 digit number
            return tin.All(c => Char.IsDigit(c));
        }
    }
}
