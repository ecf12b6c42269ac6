/*
 * Handles Monaco as a jurisdiction that issues no TIN. The Result starts as VALID with
 * NotProvideTin set, and a TIN that fails the zero-length test becomes INVALID_LENGTH.
 */
using MisaRo.Lib.Checkers;
using MisaRo.Lib.Classes;

namespace RENBERIO.MisaRoWebApi.Lib.DradeRio.Lib.Checkers.Europe
{
    /// <summary>
    /// Проверка TIN Monaco 
    /// </summary>
    public class MonacoCheck : Check, ICheck
    {
        private const int Lenght = 0; 

        /// <summary>
        /// Проверка.
        /// </summary>
        /// <param name="tin"></param>
        /// <returns></returns>
        public Result Validate(string tin)
        {
            var rez = new Result { AlgorithmSource = "https://www.oecd.org/content/dam/oecd/en/topics/policy-issue-focus/aeoi/monaco-tin.pdf", Status = Result.StatusCode.VALID, NotProvideTin = true};
            //длина
            if (!IsFollowLength(tin, Lenght))
            {
                rez.Status = Result.StatusCode.INVALID_LENGTH;
                return rez;
            }
            // Steps stays 0, so DradeRioCom reports the structure and checksum steps as "0".
            return rez;
        }
    }
}
