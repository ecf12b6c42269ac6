using System;
using System.Globalization;
using System.Linq;
using MisaRo.Lib.Classes;

namespace MisaRo.Lib.Checkers
{
    /// <summary>
    /// Validates a Bulgarian TIN: 9 digits is taxpayer type "1" checked only for digits, 10 digits
    /// is an EGN of type "2" with pattern and check digit.
    /// </summary>
    public class BulgariaCheck : Check, ICheck
    {
        /// <summary>
        /// The month field allows 01-12, 21-32 and 41-52, the century-coded month ranges that
        /// IsFollowRules decodes.
        /// </summary>
        private const string Pattern = "^\\d{2}(([0][1-9]|[1][0-2])|([2][1-9]|[3][0-2])|([4][1-9]|[5][0-2]))([0][1-9]|[1-2][0-9]|[3][0-1])\\d{4}$";
        private static int[] weights = new int[] { 2, 4, 8, 5, 10, 9, 7, 3, 6 };

        public MisaRo.Lib.Classes.Result Validate(string tin)
        {
            MisaRo.Lib.Classes.Result res = new MisaRo.Lib.Classes.Result()
            {
                AlgorithmSource = @"http://www.oecd.org/tax/automatic-exchange/crs-implementation-and-assistance/tax-identification-numbers/Bulgaria%20-%20TIN.pdf"
            };

            // No characters are stripped here, so separators in the input make the length check
            // fail.
            if (tin.Length != 9 && tin.Length != 10)
            {
                res.Status = MisaRo.Lib.Classes.Result.StatusCode.INVALID_LENGTH;
                return res;
            }
            res.Steps++;
            // Numeric id
            if (tin.Length == 9)
            {
                res.TaxPayerType = Constants.Entity;
                if (tin.Any(c => !Char.IsDigit(c)))
                {
                    res.Status = MisaRo.Lib.Classes.Result.StatusCode.INVALID_PATTERN;
                    return res;
                }
            }
            // EGN for person
            else if (tin.Length == 10)
            {
                res.TaxPayerType = Constants.Individ;
                if (!IsFollowPattern(tin, Pattern))
                {
                    res.Status = MisaRo.Lib.Classes.Result.StatusCode.INVALID_PATTERN;
                    return res;
                }

                res.Steps++;
                if (!IsFollowRules(tin, res))
                {
                    res.Status = MisaRo.Lib.Classes.Result.StatusCode.INVALID_SYNTAX;
                    return res;
                }
            }

            res.Status = MisaRo.Lib.Classes.Result.StatusCode.VALID;
            return res;
        }
        /// <summary>
        /// 
        /// The value of digit 10 is a control number: it is obtained by 
        /// summarising the products of the first nine digits by a fixed factor 
        /// sequence. The value for digit 10 results from dividing the above sum 
        /// by 11: if the remainder is different to 0 and 10, the remainder is 
        /// the value x11 of digit 10; otherwise the value of digit 11 is 0. 
        /// 
        /// The multiplication factor sequence is: weights = (2, 4, 8, 5, 10, 9, 7, 3, 6).
        /// In addition, the first 6 digits of the identifier, represent the 
        /// date of birth (YYMMDD). To distinguish between persons born before 1 
        /// January 1900 and after, the following numbers are added to the month, 
        /// according to the date of birth: for the 19th Century, MM; for the 
        /// 20th Century, MM + 20; for the 21st Century, MM + 40.      
        /// </summary>
        /// <param name="tin"></param>
        private bool IsFollowRules(string tin, Classes.Result rez)
        {
            int w = 0;
            int rem;
            for (int i = 0; i < weights.Length; i++)
            {
                w += int.Parse(tin[i].ToString()) * weights[i];
            }
            rem = w % 11;
            // A remainder of 10 maps to check digit 0, so the compared digit is always 0-9.
            if (rem == 10) rem = 0;
            bool validRez = tin.Last() == rem.ToString().Last();
            if (validRez)
            {

                string day = tin.Substring(4, 2);
                int M = int.Parse(tin.Substring(2, 2));
                string month;
                string year;
                // Month 41-52 means 20xx and 21-32 means 18xx, each offset removed; 01-12 is 19xx.
                // For 855203 the birth date is 03.12.2085.
                if (M >= 41)
                {
                    year = "20";
                    month = (M - 40).ToString();
                }
                else if (M >= 21)
                {
                    year = "18";
                    month = (M - 20).ToString();
                }
                else
                {
                    year = "19";
                    month = M.ToString();
                }
                year += tin.Substring(0, 2);
                month = month.PadLeft(2, '0');
                DateTime d;

                // An impossible date such as 31.02 leaves BornDate unset but does not make the
                // number invalid.
                if (DateTime.TryParseExact(day + month + year, "ddMMyyyy", CultureInfo.CurrentCulture, DateTimeStyles.None, out d))
                {
                    rez.BornDate = d.ToString("dd.MM.yyyy");
                }
            }
            return validRez;
        }

    }
}
