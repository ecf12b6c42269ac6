/*
 * Validates an Oman TIN as one to seven digits. The length test rejects null, empty or longer
 * input, and the pattern then requires digits only.
 */
using MisaRo.Lib.Checkers;
using MisaRo.Lib.Classes;

namespace RENBERIO.MisaRoWebApi.Lib.DradeRio.Lib.Checkers.Asia
{
    /// <summary>
    /// Проверка TIN Oman 
    /// </summary>
    public class OmanCheck : Check, ICheck
    {
        private const int MaxLength = 7;

        /// <summary>
        /// Example: "1234567" is VALID with Steps 1, "12345678" fails the length test, and "12A4"
        /// passes the length test but fails here.
        /// </summary>
        private const string Pattern = @"^\d{1,7}$";

        /// <summary>
        /// Проверка.
        /// </summary>
        /// <param name="tin"></param>
        /// <returns></returns>
        public Result Validate(string tin)
        {
            var rez = new Result { AlgorithmSource = "https://www.oecd.org/tax/automatic-exchange/crs-implementation-and-assistance/tax-identification-numbers/Oman-TIN.pdf" };

            //длина
            if (string.IsNullOrEmpty(tin) || tin.Length > MaxLength)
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
            // No taxpayer type is set, so DradeRioCom leaves the type flag at "0".
            rez.Status = Result.StatusCode.VALID;

            return rez;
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
