using System;
using MisaRo.Lib.Classes;

namespace MisaRo.Lib.Checkers
{
    /// <summary>
    /// Validates a Czech TIN of 8-10 digits after removing "/": a birth-number pattern gives
    /// taxpayer type "2", otherwise 8 digits with optional CZ give type "1".
    /// </summary>
    public class CzechCheck : Check, ICheck
    {
        private const int Length9 = 9;
        private const int Length8 = 8;
        private const int Lenght10 = 10;

        private const string PatternIndi = @"\d{4}(0[1-9]|[12][0-9]|3[0-3])\d{3,4}";
        private const string PatternEnti = @"^(CZ)?\d{8}$";

        /// <summary>
        /// These fields are filled by IsFollowCzechPatternIndi and read right after it; IsFemale is
        /// reset there, since one instance serves every call.
        /// </summary>
        private bool IsFemale;
        private DateTime Borndate;

        public MisaRo.Lib.Classes.Result Validate(string tin)
        {
            MisaRo.Lib.Classes.Result res = new MisaRo.Lib.Classes.Result()
            {
                AlgorithmSource = @"http://www.oecd.org/tax/automatic-exchange/crs-implementation-and-assistance/tax-identification-numbers/CZ-TIN.pdf",
                Status = MisaRo.Lib.Classes.Result.StatusCode.VALID
            };

            tin = Check.RemoveChars(tin, "/");

            // An 8-character "CZ" plus digits form is 10 long, so it passes this step before the
            // entity pattern tests it.
            if (!IsFollowLength(tin, Length9) && !IsFollowLength(tin, Lenght10) && !IsFollowLength(tin, Length8))
            {
                res.Status = MisaRo.Lib.Classes.Result.StatusCode.INVALID_LENGTH;
                return res;
            }
            res.Steps++;

            // The individual test runs first, so any 9 or 10 digits with a valid date are reported
            // as a person, never as an entity.
            if (IsFollowCzechPatternIndi(tin))
            {
                res.TaxPayerType = Constants.Individ;
                res.Gender = IsFemale ? Constants.Female : Constants.Male;
                res.BornDate = Borndate.ToString("dd.MM.yyyy");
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

            return res;
        }

        /// <summary>
        /// 
        /// For natural persons Klientské v of such type: 620409/9999
        /// it is possible to partition the above format into the following 
        /// elements: yyyymmddkkss.
        /// 
        /// yyyy - is the four-digit year of birth of the natural person.
        /// mm - is the two-digit month of birth indicated as per follows: 01 - 
        ///      12 for men and 51 - 62 or women 21 - 32, or for persons born 
        ///      after 1 Jan 20001) 71 - 82 for women.
        /// dd - is the two-digit day of birth of the natural person. 
        /// kk - is a two-digit automatically-generated number, which is 
        ///      ascertained using the following formula: (yyyymmdd) modulo 11 
        ///      mod 10. If the result of the calculation produces the number 
        ///      10, 00 is entered as the result.
        /// ss - is a two-digit automatically-generated number which is based on 
        ///      the order of issuing IDs.
        /// 
        /// </summary>
        /// <param name="tin"></param>
        private bool IsFollowCzechPatternIndi(string tin)
        {
            bool validDate = true;
            IsFemale = false;
            if (!IsFollowPattern(tin, PatternIndi)) return false;

            int year = int.Parse(tin.Substring(0, 2));
            int month = int.Parse(tin.Substring(2, 2));
            int day = int.Parse(tin.Substring(4, 2));

            if (tin.Length == Length9)
            {
                // 9-digit numbers were issued up to 1953: years 00-53 are 19xx, later ones 18xx;
                // a 10-digit number gets 20xx for years 00-53 and 19xx from 54 on.
                year = year < 54 ? year + 1900 : year + 1800;
                if (month >= 51 && month <= 62)
                {
                    month = month - 50;
                    IsFemale = true;
                }
            }
            else if (tin.Length == Lenght10)
            {
                year = year < 54 ? year + 2000 : year + 1900;
                if (month >= 21 && month <= 32)
                {
                    // Month 21-32 subtracts 20 but leaves IsFemale unchanged.
                    month = month - 20;
                }
                else if (month >= 51 && month <= 62)
                {
                    month = month - 50;
                    IsFemale = true;
                }
                else if (month >= 71 && month <= 82)
                {
                    month = month - 70;
                    IsFemale = true;
                }
            }

            // The DateTime constructor throws on an impossible date, for example month 13 or day
            // 31 in April; that rejects the individual pattern.
            try
            {
                Borndate = new DateTime(year, month, day);
            }
            catch
            {
                validDate = false;
            }

            return validDate;
        }

    }
}
