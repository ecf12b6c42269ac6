using MisaRo.Lib.Classes;

namespace MisaRo.Lib.Checkers
{
    /// <summary>
    /// Validates a French TIN: 13 digits starting with 1-3 is taxpayer type "2" with the mod 511
    /// check, 9 digits is type "1" with the Luhn check.
    /// </summary>
    public class FranceCheck : Check, ICheck
    {
        private const string PatternIndi = "^[1-3]\\d{12}$";
        private const string PatternEnti = "^\\d{9}$";

        private int[] Lenghts = new int[] { 9, 13 };

        public MisaRo.Lib.Classes.Result Validate(string tin)
        {
            tin = Check.RemoveChars(tin, " ");
            MisaRo.Lib.Classes.Result res = new MisaRo.Lib.Classes.Result()
            {
                AlgorithmSource = @"http://www.oecd.org/tax/automatic-exchange/crs-implementation-and-assistance/tax-identification-numbers/France-TIN.pdf",
                Status = MisaRo.Lib.Classes.Result.StatusCode.VALID
            };

            if (!IsFollowLength(tin, Lenghts))
            {
                res.Status = MisaRo.Lib.Classes.Result.StatusCode.INVALID_LENGTH;
                return res;
            }
            res.Steps++;

            if (IsFollowPattern(tin, PatternIndi))
            {
                res.TaxPayerType = Constants.Individ;
            }
            else if (IsFollowPattern(tin, PatternEnti))
            {
                res.TaxPayerType = Constants.Entity;
            }
            else
            {
                res.Status = MisaRo.Lib.Classes.Result.StatusCode.INVALID_PATTERN;
                return res;
            }
            // Passing the pattern adds a second step even when the check-digit test then fails.
            res.Steps++;

            // && binds tighter than ||, so each length is paired with its own check.
            if (tin.Length == 13 && IsFollowRules(tin) || tin.Length == 9 && CheckLuhn(tin))
            {
                return res;
            }
            else
            {
                res.Status = MisaRo.Lib.Classes.Result.StatusCode.INVALID_SYNTAX;
                return res;
            }
        }

        /// <summary>
        /// 
        /// The check digit is a 3-digit number, which is automatically calculated in data 
        /// production centres using the following rule: 
        /// It is calculated using the Modulo function 
        /// NICF = MOD (TIN, 511) 
        /// Euclidean division of a TIN by NICF = 511 
        /// where the TIN = 12345678901 
        ///       NICF  = 180
        /// </summary>
        /// <param name="tin"></param>
        /// <returns></returns>
        private bool IsFollowRules(string tin)
        {
            // The first ten digits can exceed int range, so uint is used; a leading digit of 1-3
            // keeps the value below 4000000000.
            uint number = uint.Parse(tin.Substring(0, 10));
            uint remainder = number % 511;
            // The remainder is 0-510 and is compared with all of the last three digits as a number,
            // so a remainder of 7 matches only a suffix of 007.
            int checkNumber = int.Parse(tin.Substring(10, 3));

            return remainder == checkNumber;
        }

    }
}
