using MisaRo.Lib.Classes;

using System;
using System.Globalization;
using System.Linq;


namespace MisaRo.Lib.Checkers
{
    /// <summary>
    /// Validates a Belgian TIN: 10 digits counts as taxpayer type "1" with no further check, 11
    /// digits as type "2" with pattern and mod 97 check.
    /// </summary>
    public class BelgiumCheck : Check, ICheck
    {
        private const string Pattern = "^\\d{2}([0][0-9]|[1][0-2])([0-2][0-9]|[3][0-1])\\d{5}$";

        public MisaRo.Lib.Classes.Result Validate(string tin)
        {
            MisaRo.Lib.Classes.Result res = new MisaRo.Lib.Classes.Result()
            {
                AlgorithmSource = @"http://www.oecd.org/tax/automatic-exchange/crs-implementation-and-assistance/tax-identification-numbers/Belgium-TIN.pdf"
            };


            tin = Check.RemoveChars(tin, " !\"#$%&'()*+,-./:;<=>?@[\\]^_`{|}~¦№¤");

            // Check for length
            if (tin.Length != 10 && tin.Length != 11)
            {
                res.Status = MisaRo.Lib.Classes.Result.StatusCode.INVALID_LENGTH;
                return res;
            }
            // The digit-only test adds no step, so a valid 10-digit number ends with Steps at 1.
            res.Steps += 1;

            // Check for containing only numbers
            if (tin.Any(c => !Char.IsDigit(c)))
            {
                res.Status = MisaRo.Lib.Classes.Result.StatusCode.INVALID_PATTERN;
                return res;
            }

            // If length is 10, finish
            if (tin.Length == 10)
            {
                res.TaxPayerType = Constants.Entity;
            }
            // If length is = 11 -> check for pattern
            else if (tin.Length == 11)
            {
                res.TaxPayerType = Constants.Individ;
                if (!IsFollowPattern(tin, Pattern))
                {
                    res.Status = MisaRo.Lib.Classes.Result.StatusCode.INVALID_PATTERN;
                    return res;
                }
                res.Steps += 1;

                // If pattern is correct for 11 digit -> check for we rule
                if (!IsFollowRules(tin, res))
                {
                    res.Status = MisaRo.Lib.Classes.Result.StatusCode.INVALID_SYNTAX;
                    return res;
                }
            }

            // If it works, set proper status
            res.Status = MisaRo.Lib.Classes.Result.StatusCode.VALID;
            return res;
        }


        /// <summary>
        /// 
        /// The last 2 digits serve as a check sequence and are calculated by 
        /// subtracting the remainder of dividing the first 9 digits (YYMMDDXXX) 
        /// by 97 from 97. In case the person was born on or after 1 January 2000 
        /// a 2 is added before the first 9 digits while determining the check 
        /// digits but not forming part of the number otherwise. 
        /// 
        /// For example, for YYMMDDXXX equal to 850903003 determine the remainder 
        /// when dividing by 97 of 850903003 or return 850903003 - 97x9000033 = 
        /// 44 and the check digits would be 97 - 44 = 53. 
        /// That is, the TIN would be 85.09.03-003.53. 
        /// 
        /// If the individual was born on or 
        /// after 1 January 2000, the TIN would write as 00.09.03-003.53 with 
        /// the calculation of the check digits 97 -Return (2850903003 / 97) = 
        /// 97 - Return (29381473) = 97 - 32 = 65. 
        /// That is, the TIN would be 00.09.03-003.65.
        /// 
        /// </summary>
        /// <param name="tin"></param>
        private bool IsFollowRules(string tin, Classes.Result rez)
        {
            bool validRez = false;
            DateTime d;
            // Month and day come from the fixed YYMMDD prefix, which the 11-digit pattern has
            // already limited to month 00-12 and day 00-31.
            string month = tin.Substring(2, 2);
            string day = tin.Substring(4, 2);
            string year = string.Empty;
            int CRC = Convert.ToInt32(tin.Substring(tin.Length - 2, 2));
            string def = tin.Substring(0, 9);
            long mod = Convert.ToInt64(def);

            // For 850903003, 850903003 mod 97 is 44, so the last two digits must be 53; a match
            // means a 19xx birth year.
            if ((97 - (mod % 97)) == CRC)
            {
                validRez = true;
                year = "19" + tin.Substring(0, 2);
            }
            else
            {
                // When the plain check fails, a leading 2 is tried, which marks a birth year of
                // 2000 or later.
                mod = Convert.ToInt64("2" + def);
                if ((97 - (mod % 97)) == CRC)
                {
                    validRez = true;
                    year = "20" + tin.Substring(0, 2);
                }
            }

            // Month or day 00 is let through by the pattern but fails the date parse, so BornDate
            // stays unset while the number still counts as valid.
            if (validRez && DateTime.TryParseExact(day + month + year, "ddMMyyyy", CultureInfo.CurrentCulture, DateTimeStyles.None, out d))
            {
                rez.BornDate = d.ToString("dd.MM.yyyy");
            }
            return validRez;
        }
    }
}
