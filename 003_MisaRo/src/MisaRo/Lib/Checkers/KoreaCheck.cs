/*
 * Validates a Korean TIN of 10 or 13 characters, using the value from RemoveChars called with
 * spaces and punctuation. Ten characters form an entity number checked against digit ranges.
 * Thirteen form an individual number: the seventh digit gives century and gender and the first six
 * give the birth date, all written to the Result. Validate maps the outcome to INVALID_LENGTH,
 * INVALID_PATTERN or VALID.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using MisaRo.Lib.Classes;

namespace MisaRo.Lib.Checkers
{
    public class KoreaCheck : ICheck
    {
        private const string PatternE = @"^\d{3}\d{2}\d{5}$";
        private const string PatternI = @"^\d{6}\d{7}$";

        public Result Validate(string tin)
        {
            var rez = new Result {AlgorithmSource = "https://www.oecd.org/content/dam/oecd/en/topics/policy-issue-focus/aeoi/korea-tin.pdf"};

            // для теста
            var tinClear = Check.RemoveChars(tin, " !\"#$%&'()*+,-./:;<=>?@[\\]^_`{|}~¦№¤");

            if (tinClear.Length != 10 && tinClear.Length != 13)
            {
                rez.Status = Result.StatusCode.INVALID_LENGTH;
                return rez;
            }

            rez.Steps++;

            if (!IsValidStruct(tin, tinClear, rez))
            {
                rez.Status = Result.StatusCode.INVALID_PATTERN;
                return rez;
            }

            rez.Status = Result.StatusCode.VALID;
            return rez;
        }

        private bool IsValidStruct(string tin, string tinClear, Result rez)
        {
            var result = false;

            if (tinClear.Length == 10)
            {
                // All-digits is tested first and && stops early, so int.Parse never sees a
                // non-digit. Then digits 1-3 must be at least 101, digits 4-5 at least 01 and
                // digits 6-9 at least 0001. Example: 1012300010 gives 101, 23 and 0001, so it
                // passes.
                result = tinClear.All(c => char.IsDigit(c))
                         && int.Parse(tinClear.Substring(0, 3)) >= 101
                         && int.Parse(tinClear.Substring(3, 2)) >= 1
                         && int.Parse(tinClear.Substring(5, 4)) >= 1
                         && Regex.IsMatch(tinClear, PatternE);

                if (result) rez.TaxPayerType = Constants.Entity;
            }
            else if (tinClear.Length == 13)
            {
                var century = string.Empty;
                // 1 and 2 mean the 1900s, 3 and 4 the 2000s; 1 and 3 are male, 2 and 4 female. Any
                // other digit leaves century empty and the result false.
                switch (tinClear[6])
                {
                    case '1':
                        century = "19";
                        rez.Gender = Constants.Male;
                        break;
                    case '2':
                        century = "19";
                        rez.Gender = Constants.Female;
                        break;
                    case '3':
                        century = "20";
                        rez.Gender = Constants.Male;
                        break;
                    case '4':
                        century = "20";
                        rez.Gender = Constants.Female;
                        break;
                }

                if (!string.IsNullOrEmpty(century))
                {
                    // Appends the two-digit year, e.g. 8501151234567 has seventh digit 1, so
                    // century becomes 1985.
                    century = century + tinClear.Substring(0, 2);

                    var month = tinClear.Substring(2, 2);

                    // Rebuilds the date as ddMMyyyy, e.g. 15011985. Impossible dates such as 31
                    // February fail to parse and make the number invalid.
                    var bornDateParsed =
                        DateTime.TryParseExact(tinClear.Substring(4, 2) + month + century, "ddMMyyyy",
                            System.Globalization.CultureInfo.CurrentCulture, System.Globalization.DateTimeStyles.None, out var d);

                    if (bornDateParsed)
                    {
                        // Stored as dd.MM.yyyy, e.g. 15.01.1985.
                        rez.BornDate = d.ToString("dd.MM.yyyy");
                    }

                    // Gender was already set above, even if the date or the pattern fails here.
                    result = bornDateParsed && Regex.IsMatch(tinClear, PatternI);

                    if (result) rez.TaxPayerType = Constants.Individ;
                }
            }

            return result;
        }
    }
}
