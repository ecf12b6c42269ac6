/*
 * Validates a Dominica TIN of two to seven digits, checking the length bounds before the
 * digits-only pattern.
 */
using MisaRo.Lib.Checkers;
using MisaRo.Lib.Classes;
using System.Text.RegularExpressions;

namespace RENBERIO.MisaRoWebApi.Lib.DradeRio.Lib.Checkers.NorthAmerica
{
    public class DominicaCheck : Check, ICheck
    {
        private const int MaxLength = 7;

        /// <summary>
        /// Both bounds are inclusive: 2 and 7 characters pass, while 1 or 8 characters do not.
        /// </summary>
        private const int MinLength = 2;

        /// <summary>
        /// Example: "12a" passes the length test with Steps 1 and then fails this pattern as
        /// INVALID_PATTERN.
        /// </summary>
        private const string Pattern = @"^\d+$";

        /// <summary>
        /// Проверка.
        /// </summary>
        /// <param name="tin"></param>
        /// <returns></returns>
        public Result Validate(string tin)
        {
            var rez = new Result { AlgorithmSource = "https://www.oecd.org/content/dam/oecd/en/topics/policy-issue-focus/aeoi/dominica-tin.pdf" };

            //длина
            if (tin.Length < MinLength || tin.Length > MaxLength)
            {
                rez.Status = Result.StatusCode.INVALID_LENGTH;
                return rez;
            }
            rez.Steps++;

            //структура
            if (!IsValidStruct(tin))
            {
                rez.Status = Result.StatusCode.INVALID_PATTERN;
                return rez;
            }
            // No taxpayer type is set, so the type cross-check stays at "0".
            rez.Status = Result.StatusCode.VALID;

            return rez;
        }

        private bool IsValidStruct(string tin)
        {
            return Regex.IsMatch(tin, Pattern);
        }
    }
}
