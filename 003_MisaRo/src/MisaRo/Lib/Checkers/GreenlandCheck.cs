/*
 * Validates a Greenland TIN after removing dashes. Ten digits starting with a valid ddMM are an
 * individual's number and also yield a birth date, while eight digits are an entity's number.
 * Status starts VALID and is replaced only on a failed check. IsFollowLength, IsFollowPattern and
 * ParseForDate come from the Check base.
 */
using MisaRo.Lib.Classes;
using System;

namespace MisaRo.Lib.Checkers
{
    public class GreenlandCheck : Check, ICheck
    {
        private int[] Lenghts = new Int32[] { 8, 10 };
        /// <summary>
        /// This pattern is ten characters long, so an 8-character input can only match the entity
        /// pattern.
        /// </summary>
        private const string PatternIndi = "^(0[1-9]|[12][0-9]|3[01])(0[1-9]|1[012])\\d{6}$";
        private const string PatternEnti = "^\\d{8}$";

        public Result Validate(string tin)
        {
            var rez = new Result { AlgorithmSource = "https://www.oecd.org/tax/automatic-exchange/crs-implementation-and-assistance/tax-identification-numbers/Greenland-TIN.pdf", Status = Result.StatusCode.VALID };

            tin = RemoveChars(tin, "-");
            if (!IsFollowLength(tin, Lenghts))
            {
                rez.Status = Result.StatusCode.INVALID_LENGTH;
                return rez;
            }

            rez.Steps++;

            if (IsFollowPattern(tin, PatternIndi))
            {
                rez.TaxPayerType = Constants.Individ;

                // First 6 digit describe "ddmmyy" format.
                var date = ParseForDate(tin.Substring(0, 6), "ddMMyy");

                // Handle cases where 6 digits of format "ddmmmyy" indicated 18 or later years today
                if (date.Year > DateTime.Today.Year - 18)
                {
                    // A two-digit year that would make the holder younger than 18, or born in the
                    // future, is moved back one century.
                    date = date.AddYears(-100);
                }

                // The birth date is stored as text in dd.MM.yyyy form.
                rez.BornDate = date.ToString("dd.MM.yyyy");
            }
            else if (IsFollowPattern(tin, PatternEnti))
            {
                rez.TaxPayerType = Constants.Entity;
            }
            else
            {
                rez.Status = Result.StatusCode.INVALID_PATTERN;
                return rez;
            }

            return rez;
        }
    }
}
