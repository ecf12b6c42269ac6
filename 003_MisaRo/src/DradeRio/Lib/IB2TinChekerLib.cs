using System.Runtime.InteropServices;
using System.Dynamic;

namespace DradeRio.Lib
{
    /// <summary>
    /// COM clients bind to this fixed GUID and to the member layout. Changing either, or the order
    /// or signature of CheckTin's parameters, breaks registered callers.
    /// </summary>
    [Guid("20A00AD8-FB9A-4FD8-9639-F43F5CF733AC")]
    [ComVisible(true)]
    public interface IB2TinChekerLib
    {
        /// <summary>
        /// Проверяет корректность указания идентификационного номера налогоплательщика (ИНН) и причины его отсутствия
        /// </summary>
        /// <param name="country">Страна проживания клиента или страна налоговой резиденции юридического лица/образующего юридическое лицо (гражданина)</param>
        /// <param name="tin">ИНН</param>
        /// <param name="taxPayerType">Тип: 1-юр. лицо, 2-физ. лицо, 0-не задано</param>
        /// <param name="gender">Пол: «М», «Ж», None</param>
        /// <param name="bornDate">Дата рождения или дата регистрации</param>
        /// <param name="outMsg">Сообщение об ошибке, пустая строка при Ok</param>
        /// <param name="outStep1">Результат проверки №1</param>
        /// <param name="outStep2">Результат проверки №2, пустая строка при Ok</param>
        /// <param name="outStep3">Результат проверки №3, не оговорен алгоритмом</param>
        /// <param name="outCheckType">Проверена корректность типа, 0 - нет, 1 - да</param>
        /// <param name="outCheckGender">Проверен тренд соответсвия tin-gender, 0 - нет, 1 - да</param>
        /// <param name="outCheckDate">Проверен тренд соответсвия tin-bornDate, 0 - нет, 1 - да</param>
        /// <returns>1 - успешная проверка, 0 - ошибка</returns>
        int CheckTin(string country, string tin, string taxPayerType, string gender, string bornDate, out string outMsg, out string outStep1, out string outStep2, out string outStep3, out string outCheckType, out string outCheckGender, out string outCheckDate);
    }
}
