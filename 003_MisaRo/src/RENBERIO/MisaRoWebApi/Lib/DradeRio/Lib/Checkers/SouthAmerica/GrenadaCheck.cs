/*
 * Validates a Grenada TIN as exactly six characters, then requires them all to be digits. Steps
 * reaches 1 once the length passes, and no checksum is computed.
 */
using MisaRo.Lib.Checkers;
using MisaRo.Lib.Classes;

namespace RENBERIO.MisaRoWebApi.Lib.DradeRio.Lib.Checkers.SouthAmerica
{
    /// <summary>
    /// Проверка TIN Гренада
    /// </summary>
    public class GrenadaCheck : Check, ICheck
    {
        private const int Length = 6;

        /// <summary>
        /// Example: "123456" is VALID, while "12345A" passes the length test and fails here, so
        /// DradeRioCom reports the step flags "1", "2" and "0".
        /// </summary>
        private const string Pattern = @"^\d{6}$";

        /// <summary>
        /// Проверка.
        /// </summary>
        /// <param name="tin"></param>
        /// <returns></returns>
        public Result Validate(string tin)
        {
            var res = new Result { AlgorithmSource = "https://www.oecd.org/tax/automatic-exchange/crs-implementation-and-assistance/tax-identification-numbers/Grenada-TIN.pdf" };

            //длина
            if (!IsFollowLength(tin, Length))
            {
                res.Status = Result.StatusCode.INVALID_LENGTH;
                return res;
            }
            res.Steps++;

            //структура
            if (!IsValidStruct(tin))
            {
                res.Status = Result.StatusCode.INVALID_PATTERN;
                return res;
            }

            // No taxpayer type is set, so the type cross-check stays at "0".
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
