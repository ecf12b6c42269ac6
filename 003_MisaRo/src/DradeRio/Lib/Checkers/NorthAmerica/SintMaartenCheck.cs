/*
 * Removes spaces and punctuation from a Sint Maarten TIN, then requires exactly nine characters
 * that are all digits. The length and pattern are written inline rather than as constants, and no
 * taxpayer type is set.
 */
using MisaRo.Lib.Checkers;
using MisaRo.Lib.Classes;

namespace DradeRio.Lib.Checkers.NorthAmerica
{
    public class SintMaartenCheck : Check, ICheck
    {
        public Result Validate(string tin)
        {
            Result rez = new Result
            {
                AlgorithmSource = @"https://www.oecd.org/tax/automatic-exchange/crs-implementation-and-assistance/tax-identification-numbers/Sint-Maarten-TIN.pdf",
                Status = Result.StatusCode.VALID
            };
            tin = RemoveChars(tin, " !\"#$%&'()*+,-./:;<=>?@[\\]^_`{|}~¦№¤");

            // After cleanup, "123-45-6789" becomes nine digits and passes.
            if (tin.Length != 9)
            {
                rez.Status = Result.StatusCode.INVALID_LENGTH;
                return rez;
            }
            rez.Steps++;

            if (!IsFollowPattern(tin, @"^\d{9}$"))
            {
                rez.Status = Result.StatusCode.INVALID_PATTERN;
                return rez;
            }
            return rez;
        }
    }
}
