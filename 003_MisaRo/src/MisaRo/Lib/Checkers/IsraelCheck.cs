/*
 * Validates an Israeli TIN: exactly nine characters, all digits. Validate counts one step after
 * the length passes and maps IsValidStruct's answer to INVALID_PATTERN or VALID. No payer type is
 * derived.
 */
using System.Linq;
using MisaRo.Lib.Classes;

namespace MisaRo.Lib.Checkers
{
    public class IsraelCheck : ICheck
    {
        public Result Validate(string tin)
        {
            var rez = new Result
                {AlgorithmSource = "http://www.oecd.org/tax/automatic-exchange/crs-implementation-and-assistance/tax-identification-numbers/Israel-TIN.pdf"};
            if (tin.Length != 9)
            {
                rez.Status = Result.StatusCode.INVALID_LENGTH;
                return rez;
            }

            rez.Steps++;


            if (!IsValidStruct(tin, rez))
            {
                rez.Status = Result.StatusCode.INVALID_PATTERN;
                return rez;
            }

            rez.Status = Result.StatusCode.VALID;
            return rez;
        }

        private bool IsValidStruct(string tin, Result rez)
        {
            // Any nine digits pass, e.g. 000000000.
            return tin.All(c => char.IsDigit(c));
        }
    }
}
