/*
 * Validates a Saint Kitts and Nevis TIN as any non-empty run of digits. A null or empty TIN is
 * INVALID_LENGTH, and anything else counts one step and must match the digits-only pattern.
 */
using MisaRo.Lib.Checkers;
using MisaRo.Lib.Classes;
using System;

namespace RENBERIO.MisaRoWebApi.Lib.DradeRio.Lib.Checkers.NorthAmerica
{
    /// <summary>
    /// Проверка TIN Saint Kitts and Nevis
    /// </summary>
    public class SaintKittsAndNevis : Check, ICheck
    {
        private const int MinLenght = 1;

        private const string Pattern = @"^\d+$";

        /// <summary>
        /// Проверка.
        /// </summary>
        /// <param name="tin"></param>
        /// <returns></returns>
        public Result Validate(string tin)
        {
            var res = new Result { AlgorithmSource = "https://www.oecd.org/content/dam/oecd/en/topics/policy-issue-focus/aeoi/saint-kitts-and-nevis-tin.pdf", Status = Result.StatusCode.VALID };

            if (String.IsNullOrEmpty(tin) || tin.Length < MinLenght)
            {
                res.Status = Result.StatusCode.INVALID_LENGTH;
                return res;
            }
            res.Steps++;

            //структура
            if (!IsFollowPattern(tin, Pattern))
            {
                // Status started as VALID and is overwritten only here, so reaching the final
                // return without this change is the success path.
                res.Status = Result.StatusCode.INVALID_PATTERN;
            }

            return res;
        }
    }
}
