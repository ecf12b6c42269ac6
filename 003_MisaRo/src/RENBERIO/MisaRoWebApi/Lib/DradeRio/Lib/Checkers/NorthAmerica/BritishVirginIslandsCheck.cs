/*
 * Handles the British Virgin Islands as a jurisdiction that issues no TIN. The Result starts as
 * VALID with NotProvideTin set, and only a TIN that fails the zero-length test becomes
 * INVALID_LENGTH.
 */
using MisaRo.Lib.Checkers;
using MisaRo.Lib.Classes;

namespace RENBERIO.MisaRoWebApi.Lib.DradeRio.Lib.Checkers.NorthAmerica
{
    /// <summary>
    /// Проверка TIN British Virgin Islands
    /// </summary>
    public class BritishVirginIslandsCheck : Check, ICheck
    {
        private const int Lenght = 0;

        /// <summary>
        /// Проверка.
        /// </summary>
        /// <param name="tin"></param>
        /// <returns></returns>
        public Result Validate(string tin)
        {
            var rez = new Result { AlgorithmSource = "https://www.oecd.org/tax/automatic-exchange/crs-implementation-and-assistance/tax-identification-numbers/British-Virgin-Islands-TIN.pdf", Status = Result.StatusCode.VALID, NotProvideTin = true};
            //длина
            if (!IsFollowLength(tin, Lenght))
            {
                rez.Status = Result.StatusCode.INVALID_LENGTH;
                return rez;
            }
            // Steps is never incremented, so both later step flags read "0".
            return rez;
        }
    }
}
