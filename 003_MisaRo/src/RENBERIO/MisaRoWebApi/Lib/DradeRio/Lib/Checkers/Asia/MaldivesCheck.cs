/*
 * Validates a Maldives TIN. After a minimum-length test it upper-cases the text and requires seven
 * digits, a three-letter code from a fixed list and three or more digits. Steps reaches 1 once the
 * length passes, and no checksum is computed.
 */
using MisaRo.Lib.Checkers;
using MisaRo.Lib.Classes;
using System;

namespace RENBERIO.MisaRoWebApi.Lib.DradeRio.Lib.Checkers.Asia
{
    /// <summary>
    /// Проверка TIN Maldives 
    /// </summary>
    public class MaldivesCheck : Check, ICheck
    {
        private const int MinLength = 13;

        /// <summary>
        /// The minimum of 13 is 7 digits, 3 letters and the shortest 3-digit tail. The pattern
        /// would reject shorter text as well, but the length test makes such input report a length
        /// error instead of a structure error.
        /// </summary>
        private const string Pattern = @"^\d{7}(ATF|BIT|IIT|PIT|CIT|EWT|NWT|BPT|GRT|GST|GST|GST|RMT)\d{3,}$";

        /// <summary>
        /// Проверка.
        /// </summary>
        /// <param name="tin"></param>
        /// <returns></returns>
        public Result Validate(string tin)
        {
            var rez = new Result { AlgorithmSource = "https://www.oecd.org/content/dam/oecd/en/topics/policy-issue-focus/aeoi/maldives-tin.pdf" };

            //длина
            if (String.IsNullOrEmpty(tin) || tin.Length < MinLength)
            {
                rez.Status = Result.StatusCode.INVALID_LENGTH;
                return rez;
            }
            rez.Steps++;

            //структура
            if (!IsValidStruct(tin.ToUpper()))
            {
                rez.Status = Result.StatusCode.INVALID_PATTERN;
                return rez;
            }
            rez.Status = Result.StatusCode.VALID;

            return rez;
        }

        /// <summary>
        /// Проверяет только структуру TIN.
        /// </summary>
        /// <param name="tin"></param>
        /// <returns></returns>
        private bool IsValidStruct(string tin)
        {
            return IsFollowPattern(tin, Pattern);
        }
    }
}
