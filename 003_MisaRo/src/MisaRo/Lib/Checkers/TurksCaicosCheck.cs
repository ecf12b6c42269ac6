/*
 * Records that the Turks and Caicos Islands provide no TIN. The Result starts VALID with
 * NotProvideTin set, and any input that fails IsFollowLength for length 0 turns it INVALID_LENGTH.
 */
using MisaRo.Lib.Classes;

namespace MisaRo.Lib.Checkers
{
    public class TurksCaicosCheck : Check, ICheck
    {
        private const int Lenght = 0;

        public Result Validate(string tin)
        {
            var rez = new Result
            {
                AlgorithmSource = "https://www.oecd.org/tax/automatic-exchange/crs-implementation-and-assistance/tax-identification-numbers/Turks-CaicosIslands-TIN.pdf",
                Status = Result.StatusCode.VALID,
                NotProvideTin = true
            };

            // NotProvideTin is set up front and stays true even when the status becomes
            // INVALID_LENGTH.
            if (!IsFollowLength(tin, Lenght))
            {
                rez.Status = Result.StatusCode.INVALID_LENGTH;
                return rez;
            }
            
            return rez;
        }
    }
}
