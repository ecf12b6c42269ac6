/*
 * Exposes TIN validation to COM clients. Each call turns the country, given as three digits or as
 * a two- or three-letter code, into one country code and finds the first checker in
 * Realisation.Realisations with that OksmCode. It runs the checker's handling delegate on the TIN
 * and translates the returned Result into an integer, a set of string flags and a Russian message.
 * CheckTin and CheckTinExt take the same path, and CheckTinExt also returns the Result's
 * AlgorithmSource. No state is kept between calls, and StepStatus maps the Result's Steps counter
 * and Status onto the per-step flags.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using MisaRo.Lib.Classes;
using DradeRio.Lib.Classes;

namespace DradeRio.Lib
{
    /// <summary>
    /// The fixed Guid keeps the COM class identity stable between builds, and
    /// ClassInterfaceType.None means no class interface is generated, so clients call these methods
    /// through the IB2TinChekerLib interface.
    /// </summary>
    [Guid("067F241D-9701-4BA3-9005-487643878EF6"), ClassInterface(ClassInterfaceType.None), ComVisible(true)]
    public class DradeRioCom : IB2TinChekerLib
    {
        /// <summary>
        /// Returns 0 when the country is unknown or unsupported, or when an exception occurs.
        /// Returns 1 when the checker reports VALID and 2 for any other status. The string flags
        /// use "0" for not checked, "1" for a match or a passed step and "2" for a mismatch or a
        /// failed step, and outMsg carries the text shown to the user.
        /// </summary>
        public int CheckTin(string country, string tin, string taxPayerType, string gender, string bornDate, out string outMsg, out string outStep1, out string outStep2, out string outStep3, out string outCheckType, out string outCheckGender, out string outCheckDate)
        {
            // Every out value is assigned first, so the early returns and the catch block leave
            // each one with a defined default.
            outMsg = string.Empty;
            outStep1 = "0";
            outStep2 = "0";
            outStep3 = "0";
            outCheckType = "0";
            outCheckGender = "0";
            outCheckDate = "0";

            var res = 0;

            try
            {
                // A null TIN becomes empty so that the checker and the NotProvideTin test below
                // always receive a string.
                if (tin == null)
                {
                    tin = string.Empty;
                }


                // Three digits are used as the code as they are, three letters go through the
                // alpha-3 lookup and two letters through the alpha-2 lookup. A character cannot be
                // both a digit and a letter, so at most one branch sets the code. A null country
                // throws on Length and ends in the catch block with result 0.
                string countryCode = null;

                if (country.Length == 3)
                {
                    if (country.All(a => Char.IsDigit(a)))
                    {
                        countryCode = country;
                    }
                }

                if (country.Length == 3)
                {
                    if (country.All(a => Char.IsLetter(a)))
                    {
                        countryCode = Oksm.GetCodeByAlpa3(country);
                    }
                }

                if (country.Length == 2)
                {
                    if (country.All(a => Char.IsLetter(a)))
                    {
                        countryCode = Oksm.GetCodeByAlpa2(country);
                    }
                }

                // Other lengths, mixed characters or a failed lookup leave the code null or blank,
                // which gives result 0 and the country-code error message.
                if (String.IsNullOrWhiteSpace(countryCode))
                {
                    outMsg = "Некорректно указана страна. Проверьте правильность указанного кода страны";
                    return 0;
                }

                // Without a checker for the code, NotYetInformation decides between the "no
                // published information" and "not implemented" messages, and both return 0.
                var realisation = Realisation.Realisations.FirstOrDefault(f => f.OksmCode == countryCode);
                if (realisation == null)
                {
                    if (NotYetInformation.Countries.Any(a => a.Key == countryCode))
                    {
                        outMsg = "Для указанной страны нет опубликованной информации по проверке TIN";
                    }
                    else
                    {
                        outMsg = "Для указанной страны проверка TIN не реализована";
                    }
                    return 0;
                }
                // An exception thrown by the checker ends in the catch block, which sets result 0.
                var checkRes = realisation.handling(tin);

                // Length, pattern and syntax failures all map to 2; only VALID maps to 1.
                res = checkRes.Status == Result.StatusCode.VALID ? 1 : 2;

                // Example: a ten-digit TIN given to a checker that accepts only 8, 9 or 12 digits
                // returns INVALID_LENGTH with Steps 0. That gives outStep1 "2", outStep2 "0" and
                // outStep3 "0".
                outStep1 = StepStatus(0, checkRes);
                outStep2 = StepStatus(1, checkRes);
                outStep3 = StepStatus(2, checkRes);

                //Check type
                if (!string.IsNullOrEmpty(taxPayerType) && !string.IsNullOrEmpty(checkRes.TaxPayerType))
                {
                    // Each cross-check runs only when both the caller's value and the checker's
                    // value are non-empty, and it compares them as exact, case-sensitive strings.
                    // A checker that never sets TaxPayerType leaves this flag at "0".
                    outCheckType = (taxPayerType == checkRes.TaxPayerType) ? "1" : "2";
                }

                //Check gender
                if (!string.IsNullOrEmpty(gender) && !string.IsNullOrEmpty(checkRes.Gender))
                {
                    // Gender follows the same rule, and it stays "0" for any checker that does not
                    // fill Gender.
                    outCheckGender = (gender == checkRes.Gender) ? "1" : "2";
                }

                //Check date
                if (!string.IsNullOrEmpty(bornDate) && !string.IsNullOrEmpty(checkRes.BornDate))
                {
                    // Dates are compared as text, so a date written in a format other than the
                    // checker's BornDate counts as a mismatch.
                    outCheckDate = (bornDate == checkRes.BornDate) ? "1" : "2";
                }

                // When a checker flags NotProvideTin and a non-empty TIN was given, this message
                // is set. Because outMsg is then non-empty, the status switch below is skipped,
                // while res keeps its status-based value.
                if (!string.IsNullOrEmpty(tin) && checkRes.NotProvideTin)
                {
                    outMsg = "Юрисдикция не предоставляет TIN";
                }

                // The status text is chosen only when no earlier message was set. A status not
                // listed in the switch leaves outMsg empty.
                if (String.IsNullOrEmpty(outMsg))
                {
                    switch (checkRes.Status)
                    {
                        case Result.StatusCode.VALID:
                            outMsg = "Корректный TIN";
                            // Mismatch notes are collected only for a VALID TIN, and each flag
                            // equal to "2" adds its note. Example: a type mismatch plus a gender
                            // mismatch give the valid-TIN text followed by both notes in
                            // parentheses, separated by a comma.
                            string msgCheckTaxPayerAndGender = string.Empty;
                            if (outCheckType == "2")
                            {
                                if(!string.IsNullOrWhiteSpace(msgCheckTaxPayerAndGender))
                                {
                                    msgCheckTaxPayerAndGender += ", ";
                                }
                                msgCheckTaxPayerAndGender += "не совпадает с указанным типом налогоплательщика";
                            }
                            if (outCheckGender == "2")
                            {
                                if (!string.IsNullOrWhiteSpace(msgCheckTaxPayerAndGender))
                                {
                                    msgCheckTaxPayerAndGender += ", ";
                                }
                                msgCheckTaxPayerAndGender += "не совпадает с указанным полом физлица";
                            }

                            if (outCheckDate == "2")
                            {
                                if (!string.IsNullOrWhiteSpace(msgCheckTaxPayerAndGender))
                                {
                                    msgCheckTaxPayerAndGender += ", ";
                                }
                                msgCheckTaxPayerAndGender += "нe совпадает с указанной датой рождения/создания";
                            }

                            // Nothing is appended when all cross-checks matched or were skipped.
                            if (!string.IsNullOrWhiteSpace(msgCheckTaxPayerAndGender))
                            {
                                outMsg += string.Format(" ({0})", msgCheckTaxPayerAndGender);
                            }
                            break;
                        case Result.StatusCode.INVALID_LENGTH:
                            outMsg = "Неверная длина TIN";
                            break;
                        case Result.StatusCode.INVALID_PATTERN:
                            outMsg = "Неверная структура TIN";
                            break;
                        case Result.StatusCode.INVALID_SYNTAX:
                            outMsg = "Неверная контрольная сумма в TIN";
                            break;
                    }
                }
            }
            catch(Exception e)
            {
                // Any exception becomes result 0 with its message. Out values assigned before the
                // throw, such as the step flags, keep those values.
                outMsg = $"Непредвиденная ошибка: {e.Message}";
                res = 0;
            }

            return res;
        }

        /// <summary>
        /// Same flow as CheckTin. outSource also returns the checker's AlgorithmSource and stays
        /// empty when the call returns before a checker runs.
        /// </summary>
        public int CheckTinExt(string country, string tin, string taxPayerType, string gender, string bornDate, out string outMsg, out string outStep1, out string outStep2, out string outStep3, out string outCheckType, out string outCheckGender, out string outCheckDate, out string outSource)
        {
            outMsg = string.Empty;
            outStep1 = "0";
            outStep2 = "0";
            outStep3 = "0";
            outCheckType = "0";
            outCheckGender = "0";
            outCheckDate = "0";
            outSource = string.Empty;

            var res = 0;

            try
            {
                if (tin == null)
                {
                    tin = string.Empty;
                }


                string countryCode = null;

                if (country.Length == 3)
                {
                    if (country.All(a => Char.IsDigit(a)))
                    {
                        countryCode = country;
                    }
                }

                if (country.Length == 3)
                {
                    if (country.All(a => Char.IsLetter(a)))
                    {
                        countryCode = Oksm.GetCodeByAlpa3(country);
                    }
                }

                if (country.Length == 2)
                {
                    if (country.All(a => Char.IsLetter(a)))
                    {
                        countryCode = Oksm.GetCodeByAlpa2(country);
                    }
                }

                if (String.IsNullOrWhiteSpace(countryCode))
                {
                    outMsg = "Некорректно указана страна. Проверьте правильность указанного кода страны";
                    return 0;
                }

                var realisation = Realisation.Realisations.FirstOrDefault(f => f.OksmCode == countryCode);
                if (realisation == null)
                {
                    if(NotYetInformation.Countries.Any(a => a.Key == countryCode))
                    {
                        outMsg = "Для указанной страны нет опубликованной информации по проверке TIN";
                    }
                    else
                    {
                        outMsg = "Для указанной страны проверка TIN не реализована";
                    }
                    return 0;
                }
                var checkRes = realisation.handling(tin);

                res = checkRes.Status == Result.StatusCode.VALID ? 1 : 2;

                outStep1 = StepStatus(0, checkRes);
                outStep2 = StepStatus(1, checkRes);
                outStep3 = StepStatus(2, checkRes);
                // A checker that does not set AlgorithmSource passes its default through
                // unchanged.
                outSource = checkRes.AlgorithmSource;

                //Check type
                if (!string.IsNullOrEmpty(taxPayerType) && !string.IsNullOrEmpty(checkRes.TaxPayerType))
                {
                    outCheckType = (taxPayerType == checkRes.TaxPayerType) ? "1" : "2";
                }

                //Check gender
                if (!string.IsNullOrEmpty(gender) && !string.IsNullOrEmpty(checkRes.Gender))
                {
                    outCheckGender = (gender == checkRes.Gender) ? "1" : "2";
                }

                //Check date
                if (!string.IsNullOrEmpty(bornDate) && !string.IsNullOrEmpty(checkRes.BornDate))
                {
                    outCheckDate = (bornDate == checkRes.BornDate) ? "1" : "2";
                }

                if (!string.IsNullOrEmpty(tin) && checkRes.NotProvideTin)
                {
                    outMsg = "Юрисдикция не предоставляет TIN";
                }

                if (String.IsNullOrEmpty(outMsg))
                {
                    switch (checkRes.Status)
                    {
                        case Result.StatusCode.VALID:
                            outMsg = "Корректный TIN";
                            string msgCheckTaxPayerAndGender = string.Empty;
                            if (outCheckType == "2")
                            {
                                if (!string.IsNullOrWhiteSpace(msgCheckTaxPayerAndGender))
                                {
                                    msgCheckTaxPayerAndGender += ", ";
                                }
                                msgCheckTaxPayerAndGender += "не совпадает с указанным типом налогоплательщика";
                            }
                            if (outCheckGender == "2")
                            {
                                if (!string.IsNullOrWhiteSpace(msgCheckTaxPayerAndGender))
                                {
                                    msgCheckTaxPayerAndGender += ", ";
                                }
                                msgCheckTaxPayerAndGender += "не совпадает с указанным полом физлица";
                            }

                            if (outCheckDate == "2")
                            {
                                if (!string.IsNullOrWhiteSpace(msgCheckTaxPayerAndGender))
                                {
                                    msgCheckTaxPayerAndGender += ", ";
                                }
                                msgCheckTaxPayerAndGender += "нe совпадает с указанной датой рождения/создания";
                            }

                            if (!string.IsNullOrWhiteSpace(msgCheckTaxPayerAndGender))
                            {
                                outMsg += string.Format(" ({0})", msgCheckTaxPayerAndGender);
                            }
                            break;
                        case Result.StatusCode.INVALID_LENGTH:
                            outMsg = "Неверная длина TIN";
                            break;
                        case Result.StatusCode.INVALID_PATTERN:
                            outMsg = "Неверная структура TIN";
                            break;
                        case Result.StatusCode.INVALID_SYNTAX:
                            outMsg = "Неверная контрольная сумма в TIN";
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                outMsg = $"Непредвиденная ошибка: {e.Message}";
                res = 0;
            }

            return res;
        }

        /// <summary>
        /// Статус шага
        /// </summary>
        /// <param name="step"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        private string StepStatus(int step, Result result)
        {
            // Maps one step to "0" for not reached, "1" for passed or "2" for failed. Step 0 is
            // the length check, which always runs, so it is never "0". A step index outside 0 to 2
            // returns "0".
            string str = "0";

            if(step == 0)
            {
                str = (result.Status == Result.StatusCode.INVALID_LENGTH) ? "2" : "1";
            }
            else if(step == 1)
            {
                // Steps counts the checks a checker passed before stopping, so with Steps 0 the
                // structure check was never reached. For a checker that increments Steps only
                // after the length check, step 2 stays "0" even for a valid TIN.
                str = result.Steps < 1 ? "0" : result.Status == Result.StatusCode.INVALID_PATTERN ? "2" : "1";
            }
            else if (step == 2)
            {
                // Example: a checker that passes length and structure and then fails the checksum
                // has Steps 2 and INVALID_SYNTAX, which gives "1", "1" and "2".
                str = result.Steps < 2 ? "0" :  result.Status == Result.StatusCode.INVALID_SYNTAX ? "2" : "1";
            }

            return str;
        }
    }
}
