/*
 * Validates a Ghana TIN in one of two forms told apart by length: an 11-character GRA TIN or a
 * 15-character GhanaCard PIN. Validate checks the length and counts one step. It then upper-cases
 * the text and matches the pattern for that length, setting the taxpayer type on success. No
 * checksum is computed.
 */
using MisaRo.Lib.Checkers;
using MisaRo.Lib.Classes;
using System;

namespace RENBERIO.MisaRoWebApi.Lib.DradeRio.Lib.Checkers.Africa
{
    /// <summary>
    /// Проверка TIN Ghana
    /// </summary>
    public class GhanaCheck : Check, ICheck
    {
        /// <summary>
        /// A GRA TIN is 11 characters: a three-character prefix followed by eight letters or
        /// digits.
        /// </summary>
        private const int LengthGra = 11;

        /// <summary>
        /// GRA TIN
        /// </summary>
        private const string PatternGra = @"^(P00|C00|G00|Q00|V00)[A-Z0-9]{8}$";

        private const int LengthGhanacardPin = 15;

        /// <summary>
        /// GhanaCard PIN
        /// </summary>
        private const string PatternGhanacardPin = @"^[a-zA-Z]{3}-\d{8,9}-[a-zA-Z0-9]$";

        /// <summary>
        /// Проверка.
        /// </summary>
        /// <param name="tin"></param>
        /// <returns></returns>
        public Result Validate(string tin)
        {
            var rez = new Result { AlgorithmSource = "https://www.oecd.org/content/dam/oecd/en/topics/policy-issue-focus/aeoi/ghana-tin.pdf" };

            //длина
            if (!IsFollowLength(tin, LengthGra) && !IsFollowLength(tin, LengthGhanacardPin))
            {
                rez.Status = Result.StatusCode.INVALID_LENGTH;
                return rez;
            }
            rez.Steps++;

            //структура
            if (!IsValidStruct(tin.ToUpper(), rez))
            {
                rez.Status = Result.StatusCode.INVALID_PATTERN;
                return rez;
            }
            rez.Status = Result.StatusCode.VALID;

            return rez;
        }

        /// <summary>
        /// Проверяет только структуру TIN.
        /// </summary>
        /// <param name="tin"></param>
        /// <param name="rez"></param>
        /// <returns></returns>
        private bool IsValidStruct(string tin, Result rez)
        {
            // The length test in Validate ensures that one of these branches runs. Upper-casing in
            // Validate lets a lower-case prefix such as p00 match the upper-case GRA pattern.
            if (tin.Length == LengthGra)
            {
                if (!IsFollowPattern(tin, PatternGra))
                {
                    return false;
                }
                // The regex has already limited the prefix to five values, so one branch always
                // sets the type: P00 gives Individ and the other four give Entity.
                var prefix = tin.Substring(0, 3);
                if (prefix == "P00")
                {
                    rez.TaxPayerType = Constants.Individ;
                }
                else if (prefix == "C00" || prefix == "G00" || prefix == "Q00" || prefix == "V00")
                {
                    rez.TaxPayerType = Constants.Entity;
                }
            }
            else if (tin.Length == LengthGhanacardPin)
            {
                if (!IsFollowPattern(tin, PatternGhanacardPin))
                {
                    return false;
                }
                // Every PIN that matches the pattern is recorded as an individual.
                rez.TaxPayerType = Constants.Individ;
            }
            return true;
        }
    }
}
