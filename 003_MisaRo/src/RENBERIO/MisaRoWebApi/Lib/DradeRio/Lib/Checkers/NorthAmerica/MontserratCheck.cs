/*
 * Handles Montserrat as a jurisdiction that issues no TIN. The Result starts as VALID with
 * NotProvideTin set, and a TIN that fails the zero-length test is marked INVALID_LENGTH.
 */
using MisaRo.Lib.Checkers;
using MisaRo.Lib.Classes;

namespace RENBERIO.MisaRoWebApi.Lib.DradeRio.Lib.Checkers.NorthAmerica
{
    /// <summary>
    /// Проверка TIN Montserrat
    /// </summary>
    public class MontserratCheck : Check, ICheck
    {
        private const int Lenght = 0;

        /// <summary>
        /// Проверка.
        /// </summary>
        /// <param name="tin"></param>
        /// <returns></returns>
        public Result Validate(string tin)
        {
            var rez = new Result { AlgorithmSource = "https://www.oecd.org/tax/automatic-exchange/crs-implementation-and-assistance/tax-identification-numbers/Montserrat-TIN.pdf", Status = Result.StatusCode.VALID, NotProvideTin = true};
            //длина
            if (!IsFollowLength(tin, Lenght))
            {
                rez.Status = Result.StatusCode.INVALID_LENGTH;
                return rez;
            }
            // No step is counted, so only the length step flag is reported.
            return rez;
        }
    }
}
