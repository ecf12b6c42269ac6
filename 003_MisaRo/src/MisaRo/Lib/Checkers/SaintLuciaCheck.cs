/*
 * Validates a Saint Lucia TIN of one to six digits. No characters are stripped first, so
 * separators or spaces make it fail. Status starts VALID and is replaced on failure.
 */
using MisaRo.Lib.Classes;

namespace MisaRo.Lib.Checkers
{
    /// <summary>
    /// Validation rules for the Saint Lucia
    /// </summary>
    public class SaintLuciaCheck : Check, ICheck
    {
        /// <summary>
        /// Every length from 1 to 6 is listed here, and an empty input is not in the list.
        /// </summary>
        private int[] Lenghts = new int[] { 1, 2, 3, 4, 5, 6 };
        private const string Pattern = "^\\d{1,6}$";

        public Result Validate(string tin)
        {
            var rez = new Result { AlgorithmSource = "https://www.oecd.org/tax/automatic-exchange/crs-implementation-and-assistance/tax-identification-numbers/SaintLucia-TIN.pdf", Status = Result.StatusCode.VALID };

            if (!IsFollowLength(tin, Lenghts))
            {
                rez.Status = Result.StatusCode.INVALID_LENGTH;
                return rez;
            }
            
            rez.Steps++;

            if (!IsFollowPattern(tin, Pattern))
            {
                rez.Status = Result.StatusCode.INVALID_PATTERN;
            }

            return rez;
        }
    }
}
