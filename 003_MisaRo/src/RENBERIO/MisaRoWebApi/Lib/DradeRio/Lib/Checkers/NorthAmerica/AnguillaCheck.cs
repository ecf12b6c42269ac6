/*
 * Validates an Anguilla TIN of ten digits whose first digit is 1 or 2, and takes the taxpayer type
 * from that digit. The length is tested first, then the regex, which is called directly through
 * Regex.IsMatch.
 */
using MisaRo.Lib.Checkers;
using MisaRo.Lib.Classes;
using System.Text.RegularExpressions;

namespace RENBERIO.MisaRoWebApi.Lib.DradeRio.Lib.Checkers.NorthAmerica
{
    /// <summary>
    /// Проверка TIN Anguilla 
    /// </summary>
    public class AnguillaCheck : Check, ICheck
    {
        private const int Length = 10;

        private const string Pattern = @"^(1|2)\d{9}$";

        /// <summary>
        /// Проверка.
        /// </summary>
        /// <param name="tin"></param>
        /// <returns></returns>
        public Result Validate(string tin)
        {
            var rez = new Result { AlgorithmSource = "https://www.oecd.org/content/dam/oecd/en/topics/policy-issue-focus/aeoi/anguilla-tin.pdf" };
            //длина
            if (!IsFollowLength(tin, Length))
            {
                rez.Status = Result.StatusCode.INVALID_LENGTH;
                return rez;
            }
            rez.Steps++;

            //структура
            if (!IsValidStruct(tin, rez))
            {
                rez.Status = Result.StatusCode.INVALID_PATTERN;
                return rez;
            }
            // The pattern has already limited the first digit to 1 or 2, so one branch always
            // runs: 1 gives Individ and 2 gives Entity. For example, "2123456789" is an entity.
            if (tin[0] == '1')
                rez.TaxPayerType = Constants.Individ;
            else if (tin[0] == '2')
                rez.TaxPayerType = Constants.Entity;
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
            // The anchors make the whole string match, so any extra or non-digit character fails.
            return Regex.IsMatch(tin, Pattern); 
        }
    }
}
