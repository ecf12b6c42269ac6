/*
 * Validates a Mexican TIN after removing slashes and dashes. It must be 12 or 13 characters and
 * match three or four uppercase letters, six digits, then three letters or digits. The six digits
 * must also parse as a yyMMdd date. A 12-character TIN is recorded as an entity and a 13-character
 * one as an individual, and a valid date is stored as the birth date.
 */
using MisaRo.Lib.Classes;
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace MisaRo.Lib.Checkers
{
    /// <summary>
    /// Validation rules for Mexico
    /// </summary>
    public class MexicoCheck : Check, ICheck
    {
        private const int Lenght12 = 12;
        private const int Lenght13 = 13;
        /// <summary>
        /// Letters must be uppercase A–Z, so lowercase input fails.
        /// </summary>
        private const string Pattern = "^([A-Z]{3}|[A-Z]{4})\\d{6}[A-Z0-9]{3}$";

        public Result Validate(string tin)
        {
            var rez = new Result { AlgorithmSource = "https://www.oecd.org/content/dam/oecd/en/topics/policy-issue-focus/aeoi/mexico-tin.pdf", Status = Result.StatusCode.VALID };

            tin = RemoveChars(tin, "/-");

            if (!IsFollowLength(tin, Lenght12) && !IsFollowLength(tin, Lenght13))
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

            // This is reached only after the pattern passed, so length 12 means three leading
            // letters and length 13 means four.
            rez.TaxPayerType = tin.Length == Lenght12 ? Constants.Entity : Constants.Individ;

            return rez;
        }

        private bool IsValidStruct(string tin, Result rez)
        {
            var result = Regex.IsMatch(tin, Pattern);
            
            // Holder's birth date
            if (result)
            {
                var year = string.Empty;
                var month = string.Empty;
                var day = string.Empty;

                // The date starts right after the letters: offset 3 for 12 characters, offset 4
                // for 13.
                var holderBorn = tin.Substring(tin.Length == Lenght12 ? 3 : 4, 6);
                if (holderBorn.Length == 6)
                {
                    year = holderBorn.Substring(0, 2);
                    month = holderBorn.Substring(2, 2);
                    day = holderBorn.Substring(4, 2);

                    // The calendar of CurrentCulture decides which century the two-digit year
                    // lands in. An impossible value such as month 13 or day 32 makes the parse
                    // fail.
                    var success = DateTime.TryParseExact(
                        year + month + day,
                        "yyMMdd",
                        CultureInfo.CurrentCulture, DateTimeStyles.None, out DateTime date);

                    if (success)
                    {
                        rez.BornDate = date.ToString("dd.MM.yyyy");
                    }

                    // A failed parse turns an otherwise matching TIN into INVALID_PATTERN.
                    result &= success;
                }
            }

            return result;
        }
    }
}
