using System.Linq;
using System.Text.RegularExpressions;
using MisaRo.Lib.Classes;

namespace MisaRo.Lib.Checkers
{
    /// <summary>
    ///     Проверка формата TIN для Brunei
    /// </summary>
    public class BruneiCheck : ICheck
    {
        //P(Регистрационный номер индивидуального предпринимателя) + 8(цифры)
        private const string _pattern9 = @"^P\d{8}$";

        //RC(Регистрационный номер компании) + 8(цифры)
        private const string _pattern10 = @"^RC\d{8}$";

        //RFC(Регистрационный № финансовой компании) + 8(цифры)
        private const string _pattern11 = @"^RFC\d{8}$";

        /// <summary>
        /// Punctuation is removed first so the 8 to 11 range applies to letters and digits only.
        /// </summary>
        public Result Validate(string tin)
        {
            var rez = new Result {AlgorithmSource = "http://www.oecd.org/tax/automatic-exchange/crs-implementation-and-assistance/tax-identification-numbers/Brunei-darussalam-TIN%20.pdf"};

            //для теста
            tin = Check.RemoveChars(tin, " !\"#$%&'()*+,-./:;<=>?@[\\]^_`{|}~¦№¤");

            // Only lengths 8 to 11 reach IsValidStruct, and each of them has its own case there.
            if (tin.Length < 8 || tin.Length > 11)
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

            rez.Status = Result.StatusCode.VALID;
            return rez;
        }

        /// <summary>
        /// Length selects the format: 8 digits is the old individual number, 9 is P plus 8 digits,
        /// 10 is RC plus 8, and 11 is RFC plus 8. Each case assigns the type before matching, so
        /// the type is filled even when the match fails.
        /// </summary>
        private bool IsValidStruct(string tin, Result rez)
        {
            var result = false;

            switch (tin.Length)
            {
                case 8:
                    rez.TaxPayerType = Constants.Individ;
                    // старый брунейский номер идентификационного номера - состоит из 8 цифр
                    result = tin.All(c => char.IsDigit(c));

                    break;
                case 9:
                    // The P-prefixed sole-proprietor number is reported as an entity.
                    rez.TaxPayerType = Constants.Entity;
                    // Регистрационный номер индивидуального предпринимателя - это буква P, за которой следуют 8 цифр
                    result = Regex.IsMatch(tin, _pattern9);

                    break;

                case 10:
                    rez.TaxPayerType = Constants.Entity;
                    // Регистрационный номер компании - это буквы RC, за которыми следуют 8 цифр
                    result = Regex.IsMatch(tin, _pattern10);

                    break;

                case 11:
                    rez.TaxPayerType = Constants.Entity;
                    //Регистрационный номер финансовой компании - это буквы RFC, за которыми следуют 8 цифр
                    result = Regex.IsMatch(tin, _pattern11);

                    break;
            }

            return result;
        }
    }
}
