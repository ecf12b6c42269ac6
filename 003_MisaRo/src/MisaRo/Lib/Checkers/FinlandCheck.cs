using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using MisaRo.Lib.Classes;

namespace MisaRo.Lib.Checkers
{
    /// <summary>
    /// Validates a Finnish TIN: an 11-character personal code with date and check character, or a
    /// 9-character business ID checked only by pattern.
    /// </summary>
    public class FinlandCheck : ICheck
    {
        /// <summary>
        /// The 31 possible check characters, indexed by the remainder mod 31; the letters G, I, O,
        /// Q and Z are left out.
        /// </summary>
        private char[] _marks = new char[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 'A',
                                             'B', 'C', 'D', 'E', 'F', 'H', 'J', 'K', 'L', 'M', 'N', 'P', 'R', 'S',
                                             'T', 'U', 'V', 'W', 'X', 'Y' };

        private const string PatternIndividual = @"^([0][1-9]|[1-2][0-9]|[3][0-1])([0][1-9]|[1][0-2])\d{2}[\+\-A]\d{3}[0-9A-Y]$";
        private const string PatternEntitie = @"^\d{7}-\d{1}$";

        public MisaRo.Lib.Classes.Result Validate(string tin)
        {
            MisaRo.Lib.Classes.Result res = new MisaRo.Lib.Classes.Result()
            {
                AlgorithmSource = @"http://www.oecd.org/tax/automatic-exchange/crs-implementation-and-assistance/tax-identification-numbers/Finland-TIN.pdf"
            };

            if (tin.Length != 11 && tin.Length != 9)
            {
                res.Status = MisaRo.Lib.Classes.Result.StatusCode.INVALID_LENGTH;
                return res;
            }
            res.Steps++;

            if (!IsFollowStructure(tin, res))
            {
                res.Status = MisaRo.Lib.Classes.Result.StatusCode.INVALID_PATTERN;
                return res;
            }

            if (tin.Length == 11)
            {
                res.Steps++;
                if (!IsFollowSyntax(tin, res))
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
        /// The final of the eleven characters is 'check character'. A 31-remainder check is applied
        /// to calculate the check character. Consonants B, D, I, O, Q, U, Z and Ö are not used as 
        /// check characters.
        /// 
        /// </summary>
        /// <param name="tin"></param>
        /// <param name="rez"></param>
        /// <returns></returns>
        private bool IsFollowSyntax(string tin, Classes.Result rez)
        {

            // The nine digits are the date DDMMYY and the individual number ZZZ, skipping the
            // century sign; at most 999999999, this fits in an int.
            int number = int.Parse(tin.Substring(0, 6) + tin.Substring(7, 3));
            number = number % 31;
            return tin.Last() == _marks[number];
        }

        /// <summary>
        /// 
        /// If the person is a Finnish citizen between 0–99 years old, and registered in the Population 
        /// Information System, their personal identity code is given to them automatically. Equally, 
        /// the Business Information System assigns Finnish enterprises and businesses a business ID 
        /// (Y-code).
        /// 
        /// For Example Finnish personal identity code (11 characters): DDMMYYCZZZQ
        ///     DD = day (for example 01, 07, 31...)
        ///     MM = month (01, 02, 03, ... 12)
        ///     YY = year (80, 81, 82, ... 99, 00, 01) 
        ///     C = + (1800–1899), - (1900-1999) or A (2000–2099) 
        ///     ZZZ = personal individual number. Women always have an even number here (002, 
        ///     004... 998), and men always an odd number (001, 003... 999) 
        ///     Q = check character. Consonants B, D, I, O, Q, U, Z and Ö are not used as check 
        ///     characters.
        ///     
        /// Example 2:
        /// 
        /// The business ID comprises 8 characters. The first seven are the actual code, which 
        /// is followed by a hyphen and a check digit. Codes are allocated starting from 0000002 
        /// (1000000-9999999, the seventh figure being 1–9). For example 0971346-7
        /// </summary>
        /// <param name="tin"></param>
        /// <param name="rez"></param>
        /// <returns></returns>
        private bool IsFollowStructure(string tin, Classes.Result rez)
        {
            bool validRezStr = false;
            if (tin.Length == 11)
            {
                string yy = string.Empty;
                // An unknown century sign leaves yy without a century, so the date parse fails,
                // and the pattern also rejects that character.
                switch (tin.Substring(6, 1))
                {
                    case "+":
                        yy = "18";
                        break;
                    case "-":
                        yy = "19";
                        break;
                    case "A":
                        yy = "20";
                        break;
                }
                yy = yy + tin.Substring(4, 2);

                string MM = tin.Substring(2, 2);
                DateTime d;
                // The date parse comes before the pattern check and needs the date to be real, so
                // 31.02 is rejected even though the pattern allows it.
                validRezStr = DateTime.TryParseExact(tin.Substring(0, 2) + MM + yy, "ddMMyyyy", CultureInfo.CurrentCulture, DateTimeStyles.None, out d) && Regex.IsMatch(tin, PatternIndividual);
                if (validRezStr)
                {
                    rez.TaxPayerType = Constants.Individ;
                    rez.BornDate = d.ToString("dd.MM.yyyy");
                }
            }
            else if (tin.Length == 9)
            {
                rez.TaxPayerType = Constants.Entity;
                validRezStr = Regex.IsMatch(tin, PatternEntitie);
            }
            return validRezStr;
        }


    }
}
