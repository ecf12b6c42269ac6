/*
 * Validates a Barbados TIN as exactly 13 characters, then checks for the digit 1 followed by
 * twelve digits. It produces no taxpayer type and no checksum.
 */
using MisaRo.Lib.Checkers;
using MisaRo.Lib.Classes;

namespace RENBERIO.MisaRoWebApi.Lib.DradeRio.Lib.Checkers.NorthAmerica
{
    /// <summary>
    /// Проверка TIN Barbados
    /// </summary>
    public class BarbadosCheck : Check, ICheck
    {
        private const int Length = 13;

        /// <summary>
        /// Example: "1000000000001" passes, while "2000000000001" has the right length but fails
        /// because it does not start with 1.
        /// </summary>
        private const string Pattern = @"^1\d{12}$";

        /// <summary>
        /// Проверка.
        /// </summary>
        /// <param name="tin"></param>
        /// <returns></returns>
        public Result Validate(string tin)
        {
            var res = new Result { AlgorithmSource = "https://www.oecd.org/content/dam/oecd/en/topics/policy-issue-focus/aeoi/barbados-tin.pdf" };

            //длина
            if (!IsFollowLength(tin, Length))
            {
                res.Status = Result.StatusCode.INVALID_LENGTH;
                return res;
            }
            // After this step, a pattern failure makes DradeRioCom report the length step as
            // passed and the structure step as failed.
            res.Steps++;

            //структура
            if (!IsValidStruct(tin))
            {
                res.Status = Result.StatusCode.INVALID_PATTERN;
                return res;
            }

            res.Status = Result.StatusCode.VALID;

            return res;
        }

        /// <summary>
        /// Проверяет только структуру TIN.
        /// </summary>
        /// <param name="tin"></param>
        /// <returns></returns>
        private bool IsValidStruct(string tin)
        {
            return IsFollowPattern(tin, Pattern);
        }
    }
}
