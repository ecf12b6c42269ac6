using System;
using MisaRo.Lib.Classes;
using System.Runtime.InteropServices;
using System.Linq;

namespace MisaRo.Lib.Checkers
{
    /// <summary>
    /// Проверка TIN Эквадора.
    /// </summary>
    public class EcuadorCheck : ICheck
    {
        /// <summary>
        /// Entity or Individual coefficients
        /// </summary>
        private int[] _EntityCoefs = new[] { 3, 2, 7, 6, 5, 4, 3, 2 };
        /// <summary>
        /// Foreign Enterprise or nonadmitted Global Business Company coefficients
        /// </summary>
        private int[] _ForeignCoefs = new[] { 4, 3, 2, 7, 6, 5, 4, 3, 2 };
        /// <summary>
        /// Individual coefficients
        /// </summary>
        private int[] _IndividCoefs = new[] { 2, 1, 2, 1, 2, 1, 2, 1, 2 };

        /// <summary>
        /// Проверка.
        /// </summary>
        /// <param name="tin"></param>
        /// <returns></returns>
        public Result Validate(string tin)
        {
            //https://www.oecd.org/tax/automatic-exchange/crs-implementation-and-assistance/tax-identification-numbers/Ecuador-TIN.pdf
            var res = new Result { AlgorithmSource = "http://www.oecd.org/tax/automatic-exchange/crs-implementation-and-assistance/tax-identification-numbers/Ecuador-TIN.pdf" };

            // Separators and punctuation are stripped before any check, so "1790012345-001" is
            // measured as its 13 digits.
            tin = Check.RemoveChars(tin, " !\"#$%&'()*+,-./:;<=>?@[\\]^_`{|}~¦№¤"); //Чистим от лишних символов
            //длина
            if (tin.Length != 13)
            {
                res.Status = Result.StatusCode.INVALID_LENGTH;
                return res;
            }
            // Steps counts the checks passed; StepStatus in the COM entry point reads it to tell
            // "not reached" from "passed".
            res.Steps++;

            //структура
            if (!IsValidStruct(tin))
            {
                res.Status = Result.StatusCode.INVALID_PATTERN;
                return res;
            }
            // Steps is not raised after the check-digit test, so a valid TIN ends with Steps at 2.
            res.Steps++;

            //синтаксис
            if (!IsValidSyntax(tin, res))
            {
                res.Status = Result.StatusCode.INVALID_SYNTAX;
                return res;
            }

            // Status is set only here on success; the object initializer leaves it at its default.
            res.Status = Result.StatusCode.VALID;

            return res;
        }

        /// <summary>
        /// Проверяет только структуру TIN.
        /// </summary>
        /// <param name="tin"></param>
        /// <returns></returns>
        private bool IsValidStruct(string tin)
        {
            //Структура ЭКВАДОРа
            //first part - first 2 digits - should be in range 1 - 30 (valid code for Province) or equal 00 (Resident living abroad)
            //second part - third digit - is always one of 6 - Entity, 9 - Foreign Enterprise and any number from 0 to 5 for Individual Residents
            //third part - 4-9 digits. For Entity and Foreign it is any number. For Individual it should be in range 1-999.
            //fourth part - 10 digits is a checkSum
            //fifth part - 11 to 13 digits equals 001 (unique number for Main Branch) or any number from 0 to 999 for Sales Branch

            int regionCodesRange;
            // A failed parse leaves the region code at 0; the digit test below rejects such
            // non-digit prefixes.
            int.TryParse(tin.Substring(0, 2), out regionCodesRange);
            // Region codes 0 to 30 pass, and the third digit is 0-6 or 9.
            return tin.All(c => Char.IsDigit(c)) && (regionCodesRange >= 0 && regionCodesRange < 31)
                && tin[2] != '7' && tin[2] != '8';
        }

        /// <summary>
        /// Проверяет только синтаксис TIN.
        /// </summary>
        /// <param name="tin"></param>
        /// <param name="rez"></param>
        /// <returns></returns>
        private bool IsValidSyntax(string tin, Result rez)
        {
            // The third digit picks the weighting scheme; every digit other than 6 and 9 goes to
            // the individual branch.
            switch (tin[2])
            {
                case '6':
                    //Entity
                    rez.TaxPayerType = Constants.Entity;
                    // Eight weights are applied to the first eight digits, and the result is
                    // compared with the ninth digit (index 8).
                    var entityRemainder = Check.ModuleN(tin, _EntityCoefs, 11);
                    return (entityRemainder == int.Parse(tin[8].ToString()));
                case '9':
                    //Foreign Enterprise or nonadmitted Global Business Company
                    var foreignRemainder = Check.ModuleN(tin, _ForeignCoefs, 11);
                    // This branch sets no TaxPayerType, so the type comparison in the COM entry
                    // point stays "0" for such TINs.
                    return foreignRemainder == int.Parse(tin[9].ToString());
                default:
                    //Individual Resident
                    rez.TaxPayerType = Constants.Individ;
                    int sum = 0;
                    for (int i = 0; i < _IndividCoefs.Length; i++)
                    {
                        // Weights alternate 2,1 over the first nine digits; a product above 9 has
                        // 9 subtracted, which equals the sum of its two digits (7*2=14 gives 5).
                        var res = int.Parse(tin[i].ToString()) * _IndividCoefs[i];
                        if (res > 9)
                            sum = sum + (res - 9);
                        else
                            sum = sum + res;
                    }

                    // The check digit brings the sum up to the next multiple of ten, e.g. sum 23
                    // gives 7 and sum 30 gives 0.
                    var IndividRemainder = (10 - (sum % 10)) % 10;
                    return IndividRemainder == int.Parse(tin[9].ToString());
            }
        } //isValidSyntax
    }//class
}
