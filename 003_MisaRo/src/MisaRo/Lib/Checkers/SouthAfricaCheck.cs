using System.Linq;
using MisaRo.Lib.Classes;

namespace MisaRo.Lib.Checkers
{
    /// <summary>
    /// Validates a South African TIN using the value from RemoveChars called with spaces and
    /// punctuation. It must be exactly ten characters, all digits, with an allowed first digit. No
    /// payer type is set.
    /// </summary>
    public class SouthAfricaCheck : ICheck
    {
        private const string _prefixChars = "01239";

        public Result Validate(string tin)
        {
            var rez = new Result
                {AlgorithmSource = "http://www.oecd.org/tax/automatic-exchange/crs-implementation-and-assistance/tax-identification-numbers/South-Africa-TIN.pdf"};

            // для теста
            tin = Check.RemoveChars(tin, " !\"#$%&'()*+,-./:;<=>?@[\\]^_`{|}~¦№¤");

            if (tin.Length != 10)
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
            // The first digit must be 0, 1, 2, 3 or 9, so 4123456789 fails and 0123456789 passes.
            // tin[0] always exists here because the length is already 10.
            return tin.All(c => char.IsDigit(c)) && _prefixChars.Contains(tin[0]);
        }
    }
}
