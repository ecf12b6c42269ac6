/*
 * Russian display texts keyed by Result.StatusCode. ErrorMessages describes each final outcome,
 * and Messages names the check stage each status belongs to.
 */
using System.Collections.Generic;
using static MisaRo.Lib.Classes.Result;

namespace MisaRo.Lib.Classes
{
    public class UtilityThings
    {
        /// <summary>
        /// Both dictionaries cover all four StatusCode values, so looking up the Status of any
        /// Result finds a text.
        /// </summary>
        public static Dictionary<StatusCode, string> ErrorMessages = new Dictionary<StatusCode, string>()
        {
            {StatusCode.INVALID_LENGTH, "Ошибка проверки - Неверная длина"},
            {StatusCode.INVALID_PATTERN, "Ошибка проверки - Несоответствие шаблону"},
            {StatusCode.INVALID_SYNTAX, "Ошибка проверки - Ошибочное контрольное значение"},
            {StatusCode.VALID, "Проверка проведена успешно"}
        };

        public static Dictionary<StatusCode, string> Messages = new Dictionary<StatusCode, string>()
        {
            {StatusCode.INVALID_LENGTH, "Проверка длины TIN"},
            {StatusCode.INVALID_PATTERN, "Проверка соответствия шаблону"},
            {StatusCode.INVALID_SYNTAX, "Проверка контрольного значения"},
            {StatusCode.VALID, "Проверка проведена успешно"}
        };
    }
}
