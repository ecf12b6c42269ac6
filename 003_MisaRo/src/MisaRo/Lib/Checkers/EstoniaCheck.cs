using System;
using System.Globalization;
using System.Linq;
using MisaRo.Lib.Classes;

namespace MisaRo.Lib.Checkers
{
    /// <summary>
    /// Validates an Estonian TIN: 8 digits is an entity code checked only for digits, 11 digits is
    /// a personal code with date and check digit.
    /// </summary>
    public class EstoniaCheck : ICheck
    {
        public int[] weights1 = new int[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 1 };
        public int[] weights2 = new int[] { 3, 4, 5, 6, 7, 8, 9, 1, 2, 3 };

        public MisaRo.Lib.Classes.Result Validate(string tin)
        {
            MisaRo.Lib.Classes.Result res = new MisaRo.Lib.Classes.Result()
            {
                AlgorithmSource = "http://www.oecd.org/tax/automatic-exchange/crs-implementation-and-assistance/tax-identification-numbers/Estonia-TIN.pdf"
            };

            if (tin.Length != 11 && tin.Length != 8)
            {
                res.Status = MisaRo.Lib.Classes.Result.StatusCode.INVALID_LENGTH;
                return res;
            }
            res.Steps++;

            if (!IsFollowStructure(tin, res))
            {
                // This one call checks digits, the birth date and the leading gender digit
                // together, and any failure is reported as INVALID_PATTERN.
                res.Status = MisaRo.Lib.Classes.Result.StatusCode.INVALID_PATTERN;
                return res;
            }

            if (tin.Length == 11)
            {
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
        /// The TIN is generated as an EIK (unique identifier) for legal entities
        /// and as an identity code for natural persons. EIK is an 8-digit 
        /// short-form commercial register code. The identity code for natural 
        /// persons is an 11-digit code composed of the following:
        ///     - number representing the gender and the century of the birth;
        ///        - 1 for a male born in the 19th century 
        ///        - 2 for female born in the 19th century 
        ///        - 3 for male born in the 20th century 
        ///        - 4 for female born in the 20th century 
        ///        - 5 for male born after 1 January 2000 
        ///        - 6 for female born after 1 January 2000
        ///     - birth year (2 digits); 
        ///     - birth month (2 digits); 
        ///     - birth date (2 digits); 
        ///     - sequential number assigned by date of birth (3 digits); and
        ///     - value for validity check (1 digit).
        /// 
        /// For example the identity code for a male born on 12 February 2001 
        /// will be 50102120019.
        ///         
        /// </summary>
        /// <param name="tin"></param>
        private bool IsFollowStructure(string tin, Classes.Result rez)
        {
            bool validRezStr = false;
            if (tin.Length == 8)
            {
                rez.TaxPayerType = Constants.Entity;
                validRezStr = tin.All(c => Char.IsDigit(c));
            }
            else if (tin.Length == 11)
            {
                rez.TaxPayerType = Constants.Individ;
                validRezStr = tin.All(c => Char.IsDigit(c));

                if (validRezStr)
                {
                    string yearP1;
                    switch (tin[0])
                    {
                        case '1':
                        case '2':
                            yearP1 = "18";
                            break;
                        case '3':
                        case '4':
                            yearP1 = "19";
                            break;
                        case '5':
                        case '6':
                            yearP1 = "20";
                            break;
                        // Other first digits still build a year, but the "123456" test below
                        // rejects them.
                        default:
                            yearP1 = "21";
                            break;
                    }
                    yearP1 = yearP1 + tin.Substring(1, 2);
                    string month = tin.Substring(3, 2);
                    DateTime d;
                    // The date is rebuilt as ddMMyyyy; for 50102120019 that is 12022001, giving
                    // 12.02.2001.
                    validRezStr = (DateTime.TryParseExact(tin.Substring(5, 2) + month + yearP1, "ddMMyyyy", CultureInfo.CurrentCulture, DateTimeStyles.None, out d) && "123456".IndexOf(tin.Substring(0, 1)) >= 0);
                    if (validRezStr)
                    {
                        rez.BornDate = d.ToString("dd.MM.yyyy");
                        // An odd leading digit is male ("1") and an even one female ("2").
                        rez.Gender = int.Parse(tin.Substring(0, 1)) % 2 == 0 ? Constants.Female : Constants.Male;
                    }
                }
            }
            return validRezStr;
        }

        /// <summary>
        /// 
        /// Test-value (check digit) of the EIK or the identity code is 
        /// calculated by using so-called multiplication by 1-2-3-4-5-6-7-8-9-1 
        /// round. If the control digit is calculated as a result (number 10) a 
        /// second round (multiplication by 3-4-5-6-7-8-9-1-2-3) is carried out 
        /// in order to receive the decimal number (1 digit) at the end.
        /// 
        /// </summary>
        /// <param name="tin"></param>
        private bool IsFollowRules(string tin, Classes.Result rez)
        {
            int Q = 0;

            // The first round uses weights 1..9,1 on the ten digits before the check digit.
            for (int i = 0; i < weights1.Length; i++)
            {
                Q += int.Parse(tin[i].ToString()) * weights1[i];
            }

            string CRC = string.Empty;

            var rc = Q % 11;
            if (rc < 10)
            {
                CRC = rc.ToString();
            }
            else if (rc == 10)
            {
                Q = 0;
                for (int i = 0; i < weights2.Length; i++)
                {
                    Q += int.Parse(tin[i].ToString()) * weights2[i];
                }
                rc = Q % 11;
                if (rc < 10)
                {
                    CRC = rc.ToString();
                }
                else if (rc == 10)
                {
                    CRC = "0";
                }
            }

            return tin.Last() == CRC.Last();

        }

    }
}
