using MisaRo.Lib.Classes;

namespace MisaRo.Lib.Checkers
{
    /// <summary>
    /// Marks the Cayman Islands as issuing no TIN, so only an empty input passes.
    /// </summary>
    public class CaymanIslandsCheck : Check, ICheck
    {
        private const int Lenght = 0;

        public Result Validate(string tin)
        {            
            var rez = new Result
            {
                AlgorithmSource = "https://www.oecd.org/tax/automatic-exchange/crs-implementation-and-assistance/tax-identification-numbers/Cayman_Islands_TIN.pdf",
                Status = Result.StatusCode.VALID,
                NotProvideTin = true
            };

            // Separators are not removed first, so a single space fails here.
            if (!IsFollowLength(tin, Lenght))
            {
                rez.Status = Result.StatusCode.INVALID_LENGTH;
                return rez;
            }            

            return rez;
        }
    }
}
