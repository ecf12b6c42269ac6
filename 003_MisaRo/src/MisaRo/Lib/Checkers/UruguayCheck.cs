/*
 * Validates a Uruguayan TIN after removing dots and hyphens. The length must be 8, 9 or 12, the
 * text must then be all digits, and the length decides the taxpayer type. Status starts as VALID,
 * so passing both checks returns VALID without setting it again.
 */
using MisaRo.Lib.Classes;

namespace MisaRo.Lib.Checkers
{
    /// <summary>
    /// Проверка TIN Уругвая.
    /// </summary>
    public class UruguayCheck : Check, ICheck
    {
        private const int Lenght12 = 12;
        private const int Lenght9 = 9;
        private const int Lenght8 = 8;
        private const string Pattern = @"^\d{8}$|^\d{9}$|^\d{12}$";

        /// <summary>
        /// Проверка.
        /// </summary>
        /// <param name="tin"></param>
        /// <returns></returns>
        public Result Validate(string tin)
        {
            var rez = new Result { AlgorithmSource = "http://www.oecd.org/tax/automatic-exchange/crs-implementation-and-assistance/tax-identification-numbers/Uruguay-TIN.pdf", Status = Result.StatusCode.VALID };
            tin = Check.RemoveChars(tin, ".-");

            //длина
            if (!IsFollowLength(tin, Lenght12) && !IsFollowLength(tin, Lenght9) && !IsFollowLength(tin, Lenght8))
            {
                rez.Status = Result.StatusCode.INVALID_LENGTH;
                return rez;
            }
            rez.Steps++;

            //структура
            if (!IsFollowPattern(tin, Pattern))
            {
                rez.Status = Result.StatusCode.INVALID_PATTERN;
                return rez;
            }

            // Example: 12 digits give Entity, while 8 or 9 digits give Individ. No checksum runs,
            // so Steps stays at 1.
            rez.TaxPayerType = tin.Length == Lenght8 || tin.Length == Lenght9 ? Constants.Individ : Constants.Entity;

            return rez;
        }
    }
}
