/*
 * Validates a United States TIN. After Check.RemoveChars strips a punctuation set, nine characters
 * must remain, and the raw input's layout then decides the kind of number. NN-NNNNNNN is an EIN
 * whose prefix must not be in an excluded list. NNN-NN-NNNN is an SSN whose first group must not
 * be 000 or 666. 9NN-NN-NNNN is an ITIN. The entity or individual type is set to match.
 */
using System.Linq;
using System.Text.RegularExpressions;
using MisaRo.Lib.Classes;

namespace MisaRo.Lib.Checkers
{
    public class UsaCheck : Check, ICheck
    {
        private const string _patternIndivid = @"^\d{3}-\d{2}-\d{4}$";
        private const string _patternEntity = @"^\d{2}-\d{7}$";
        private const string _patternItin = @"^9\d{2}-\d{2}-\d{4}$";

        public Result Validate(string tin)
        {
            var rez = new Result
            {
                AlgorithmSource = "http://www.oecd.org/tax/automatic-exchange/crs-implementation-and-assistance/tax-identification-numbers/United-States-TIN.pdf"
            };

            // No signs or code designations
            var tinClear = RemoveChars(tin, " !\"#$%&'()*+,-./:;<=>?@[\\]^_`{|}~¦№¤");

            // The number presented must contain nine digits
            if (tinClear.Length != 9)
            {
                rez.Status = Result.StatusCode.INVALID_LENGTH;
                return rez;
            }

            rez.Steps++;

            if (!IsFollowStructure(tin, tinClear, rez))
            {
                rez.Status = Result.StatusCode.INVALID_PATTERN;
                return rez;
            }

            rez.Status = Result.StatusCode.VALID;
            return rez;
        }

        private bool IsFollowStructure(string tin, string clearTin, Result rez)
        {
            bool result = false;
            if (clearTin.Length == 9)
            {
                // This all-digits result is what gets returned when the raw input fits none of the
                // three layouts. So a bare 123456789 is VALID with no taxpayer type.
                result = clearTin.All(c => char.IsDigit(c));

                // Validation rules for EIN ############################## 
                if (Regex.IsMatch(tin, _patternEntity))
                {
                    // The alternatives are all two characters long, so they match only as whole
                    // prefixes. Thus 07-1234567 and 49-1234567 are rejected, while 12-3456789
                    // becomes an entity.
                    if (Regex.IsMatch(tin.Substring(0, 2), @"0[7-9]|1[7-9]|2[8-9]|7[8-9]|9[6-7]|49|69|70|89"))
                    {
                        result = false;
                    }
                    else
                    {
                        rez.TaxPayerType = Constants.Entity;
                        result = true;
                    }
                }

                // Validation rules for SSN #############################
                else if (Regex.IsMatch(tin, _patternIndivid))
                {
                    // For 666-12-3456 or 000-12-3456 the TIN is INVALID_PATTERN; any other first
                    // group with this layout is recorded as an individual.
                    if (tin.Substring(0, 3) == "000" || tin.Substring(0, 3) == "666")
                    {
                        result = false;
                    }
                    else
                    {
                        rez.TaxPayerType = Constants.Individ;
                        result = true;
                    }
                }

                // Validation rules for ITIN #############################
                else if (Regex.IsMatch(tin, _patternItin))
                {
                    rez.TaxPayerType = Constants.Individ;
                    result = true;
                }
            }
            return result;
        }
    }
}
