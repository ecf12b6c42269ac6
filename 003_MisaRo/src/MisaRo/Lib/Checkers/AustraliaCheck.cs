/*
 * Validates an Australian TIN after Check.RemoveChars strips a punctuation set. Eight or nine
 * digits are taken as a TFN and accepted on the pattern alone. Eleven digits are taken as an ABN,
 * marked as an entity, and then checked with the modulus 89 sum in IsFollowSyntax. Validate runs
 * length, then structure, then syntax, and Steps rises after the length check and again before the
 * checksum.
 */
using MisaRo.Lib.Classes;
using System.Text.RegularExpressions;

namespace MisaRo.Lib.Checkers
{
    public class AustraliaCheck : Check, ICheck
    {
        /// <summary>
        /// This pattern is used only for cleaned inputs of length 8 or 9.
        /// </summary>
        private const string PatternTfn = @"^(\d{8}|\d{9})$";
        private const string PatternAbn = @"^\d{11}$";

        public Result Validate(string tin)
        {
            var rez = new Result { AlgorithmSource = "http://www.oecd.org/tax/automatic-exchange/crs-implementation-and-assistance/tax-identification-numbers/Australia-TIN.pdf" };
            var validTin = RemoveChars(tin, " !\"#$%&'()*+,-./:;<=>?@[\\]^_`{|}~¦№¤");

            /* ######################## Validation TIN  ############################ */
            if (validTin.Length != 8 && validTin.Length != 9 && validTin.Length != 11)
            {
                rez.Status = Result.StatusCode.INVALID_LENGTH;
                return rez;
            }

            rez.Steps++;

            /* ################# Validation structure of TIN  ###################### */

            if (!IsFollowStructure(tin, validTin, rez))
            {
                rez.Status = Result.StatusCode.INVALID_PATTERN;
                return rez;
            }

            // Only an ABN, which IsFollowStructure marks as Entity, reaches the checksum. TFNs
            // leave the type unset and go straight to VALID.
            if (rez.TaxPayerType == Constants.Entity)
            {
                /* #################### Validation sintax of TIN  ###################### */

                rez.Steps++;

                if (!IsFollowSyntax(validTin, rez))
                {
                    rez.Status = Result.StatusCode.INVALID_SYNTAX;
                    return rez;
                }
            }

            rez.Status = Result.StatusCode.VALID;
            return rez;
        }

        /// <summary>
        /// Modul 89 verification: the first digit less one and the other ten, weighted 10, 1, 3, 5 ... 19,
        /// must sum to a multiple of 89.
        /// </summary>
        /// <param name="tinClear"></param>
        /// <param name="rez"></param>
        /// <returns></returns>
        private bool IsFollowSyntax(string tinClear, Result rez)
        {
            const int modul = 89;
            int[] weights = { 10, 1, 3, 5, 7, 9, 11, 13, 15, 17, 19 };
            // Starting at minus the first weight subtracts one from the first digit before
            // weighting. For 51824753556 the terms are 4×10, 1×1, 8×3 … 6×19, summing to 534 = 6 ×
            // 89, which passes.
            int tinSum = -weights[0];
            for (int i = 0; i < weights.Length; i++)
            {
                tinSum += weights[i] * int.Parse(tinClear[i].ToString());
            }

            return tinSum % modul == 0;
        }

        private bool IsFollowStructure(string tin, string tinClear, Result rez)
        {
            var result = false;
            var len = tinClear.Length;

            // Lengths other than 8, 9 or 11 are rejected by Validate before this point, so result
            // stays false only when the pattern fails.
            switch (len)
            {
                case 11:
                    result = Regex.IsMatch(tinClear, PatternAbn);

                    if (result)
                    {
                        rez.TaxPayerType = Constants.Entity;
                    }
                    break;

                case 8:
                case 9:
                    result = Regex.IsMatch(tinClear, PatternTfn);
                    break;
            }

            return result;
        }
    }
}
