/*
 * Strips spaces and punctuation from a Nigerian TIN, then accepts either a 12-character form or a
 * 10-digit form. The 10-digit form is marked as an individual, while the 12-character form passes
 * without setting a type.
 */
using MisaRo.Lib.Checkers;
using MisaRo.Lib.Classes;

namespace DradeRio.Lib.Checkers.Africa
{
    public class NigeriaCheck : Check, ICheck
    {
        private const int LengthFirs = 12;
        private const int LenghtJtb = 10;
        private const string PatternFirs = @"^\d{8}-?0001$";
        private const string PatternJtb = @"^\d{10}$";

        public Result Validate(string tin)
        {
            Result rez = new Result
            {
                AlgorithmSource = @"https://www.oecd.org/tax/automatic-exchange/crs-implementation-and-assistance/tax-identification-numbers/Nigeria-TIN.pdf",
                Status = Result.StatusCode.VALID
            };
            // Removing the hyphen here means PatternFirs never actually sees one: "12345678-0001"
            // becomes "123456780001", which is 12 characters and matches LengthFirs.
            tin = RemoveChars(tin, " !\"#$%&'()*+,-./:;<=>?@[\\]^_`{|}~¦№¤");

            // Fails only when the cleaned length is neither 12 nor 10.
            if (!IsFollowLength(tin, LengthFirs) && !IsFollowLength(tin, LenghtJtb))
            {
                rez.Status = Result.StatusCode.INVALID_LENGTH;
                return rez;
            }
            rez.Steps++;

            // The 10-digit shape is tested first, and anything else must be eight digits followed
            // by 0001.
            if (IsFollowPattern(tin, PatternJtb))
                rez.TaxPayerType = Constants.Individ;
            else if (!IsFollowPattern(tin, PatternFirs))
            {
                rez.Status = Result.StatusCode.INVALID_PATTERN;
                return rez;
            }
            return rez;
        }
    }
}
