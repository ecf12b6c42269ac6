/*
 * Checks a Chinese TIN in two stages. Validate accepts only 15 or 18 characters. IsValidStruct
 * then tries the shapes for that length in a fixed order and records the payer type of the first
 * that fits. Validate turns its boolean into INVALID_PATTERN or VALID.
 */
using System.Linq;
using System.Text.RegularExpressions;
using MisaRo.Lib.Classes;

namespace MisaRo.Lib.Checkers
{
    public class ChinaCheck : ICheck
    {
        /// <summary>
        /// 18 characters: C, W, H, M or T, then sixteen digits, then a digit or capital; read as an
        /// individual.
        /// </summary>
        private const string Pattern18 = @"^[CWHMT]\d{16}[0-9A-Z]$";
        /// <summary>
        /// 15 characters: J plus fourteen digits is an individual, while fifteen plain digits are
        /// an entity.
        /// </summary>
        private const string Pattern15 = @"^J\d{14}$";
        /// <summary>
        /// Seventeen digits and a final x in either case, e.g. 12345678901234567X; read as an
        /// individual.
        /// </summary>
        private const string Pattern18xI = @"^\d{17}[xX]$";
        /// <summary>
        /// Eight digits, then ten letters or digits in any case. It is tried last, so only strings
        /// with letters reach it, and they become an entity.
        /// </summary>
        private const string Pattern18xE = @"^\d{8}[0-9a-zA-Z]{10}$";

        public Result Validate(string tin)
        {
            var rez = new Result {AlgorithmSource = "http://www.oecd.org/tax/automatic-exchange/crs-implementation-and-assistance/tax-identification-numbers/China-TIN.pdf"};

            if (tin.Length != 15 && tin.Length != 18)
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
            var result = false;

            if (tin.Length == 15)
            {
                // 15 - цифр
                if (tin.All(c => char.IsDigit(c)))
                {
                    result = true;
                    rez.TaxPayerType = Constants.Entity;
                }
                else if (Regex.IsMatch(tin, Pattern15)) // 15 - символов
                {
                    result = true;
                    rez.TaxPayerType = Constants.Individ;
                }
            }
            else if (tin.Length == 18)
            {
                // Eighteen plain digits pass here, before the lettered patterns, and get no payer
                // type.
                if (tin.All(c => char.IsDigit(c)))
                {
                    result = true;
                }
                else if (Regex.IsMatch(tin, Pattern18))
                {
                    result = true;
                    rez.TaxPayerType = Constants.Individ;
                }
                else if (Regex.IsMatch(tin, Pattern18xI))
                {
                    result = true;
                    rez.TaxPayerType = Constants.Individ;
                }
                else if (Regex.IsMatch(tin, Pattern18xE)) // 18 - Символов
                {
                    result = true;
                    rez.TaxPayerType = Constants.Entity;
                }
            }

            return result;
        }
    }
}
