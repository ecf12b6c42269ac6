using System;
using System.Linq;
using DradeRio.Lib;
using MisaRo.Lib.Checkers;
using MisaRo.Lib.Classes;
using Xunit;

namespace MisaRo.Tests
{
    public class DradeRioComTests
    {
        // Valid by GermanyCheck's own rule: the digit 5 appears twice in the first ten, check digit 4.
        private const string GermanTin = "65254138974";

        private static string[] Call(string country, string tin, string type = null, string gender = null, string date = null)
        {
            int res = new DradeRioCom().CheckTin(country, tin, type, gender, date, out string msg, out string s1, out string s2,
                out string s3, out string cType, out string cGender, out string cDate);
            return new[] { res.ToString(), msg, s1 + s2 + s3, cType + cGender + cDate };
        }

        [Theory]
        [InlineData("DE")]
        [InlineData("DEU")]
        [InlineData("276")]
        public void CheckTin_ResolvesTheCountryFromEachCodeForm(string country)
        {
            Assert.Equal(new[] { "1", "Корректный TIN", "111", "000" }, Call(country, GermanTin));
        }

        [Theory]
        [InlineData("XX", "123", "0", "Некорректно указана страна. Проверьте правильность указанного кода страны")]
        [InlineData("de", "123", "0", "Некорректно указана страна. Проверьте правильность указанного кода страны")]
        [InlineData("D1", "123", "0", "Некорректно указана страна. Проверьте правильность указанного кода страны")]
        [InlineData("RU", "123", "0", "Для указанной страны проверка TIN не реализована")]
        [InlineData("NU", "123", "0", "Для указанной страны нет опубликованной информации по проверке TIN")]
        [InlineData("KY", "123", "2", "Юрисдикция не предоставляет TIN")]
        [InlineData("KY", "", "1", "Корректный TIN")]
        [InlineData("GL", "3102991234", "0", "Непредвиденная ошибка: ")]
        [InlineData(null, "123", "0", "Непредвиденная ошибка: ")]
        public void CheckTin_ErrorPaths(string country, string tin, string res, string msg)
        {
            var r = Call(country, tin);
            Assert.Equal(res, r[0]);
            Assert.StartsWith(msg, r[1]);
        }

        [Theory]
        [InlineData("123", "2", "Неверная длина TIN", "200")]
        [InlineData("01234567890", "2", "Неверная структура TIN", "120")]
        [InlineData("65254138975", "2", "Неверная контрольная сумма в TIN", "112")]
        [InlineData("6525/4138 974", "1", "Корректный TIN", "111")]
        [InlineData("11213456783", "1", "Корректный TIN", "111")]
        [InlineData("11234567890", "1", "Корректный TIN", "111")]
        [InlineData("11233456784", "2", "Неверная контрольная сумма в TIN", "112")]
        public void CheckTin_ReportsTheStepStatuses(string tin, string res, string msg, string steps)
        {
            Assert.Equal(new[] { res, msg, steps, "000" }, Call("DE", tin));
        }

        [Theory]
        [InlineData("AU", "51 824 753 556", "1")]
        [InlineData("FR", "1000000000983", "2")]
        [InlineData("EC", "0012345674001", "1")]
        public void CheckTin_AppliesTheCountryRule(string country, string tin, string res)
        {
            Assert.Equal(res, Call(country, tin)[0]);
        }

        // A 9-digit birth number is of a person born before 1954, a 10-digit one with year 00-53 of one born in 2000-2053.
        [Theory]
        [InlineData("520101123", "1", "01.01.1952")]
        [InlineData("0552011234", "2", "01.02.2005")]
        public void CheckTin_CzechBirthNumberGivesTheCentury(string tin, string gender, string date)
        {
            Assert.Equal("111", Call("CZ", tin, "2", gender, date)[3]);
        }

        // 6552011234: a Czech birth number of a woman (month 52) born 01.02.1965.
        [Theory]
        [InlineData("2", "2", "01.02.1965", "111", "Корректный TIN")]
        [InlineData("2", "1", "", "120", "Корректный TIN (не совпадает с указанным полом физлица)")]
        [InlineData("1", "1", "02.02.1965", "222", "Корректный TIN (не совпадает с указанным типом налогоплательщика, не совпадает с указанным полом физлица, нe совпадает с указанной датой рождения/создания)")]
        public void CheckTin_ComparesTypeGenderAndDate(string type, string gender, string date, string checks, string msg)
        {
            Assert.Equal(new[] { "1", msg, "110", checks }, Call("CZ", "6552011234", type, gender, date));
        }

        [Fact]
        public void CheckTin_CzechGenderIsNotCarriedOverFromAnEarlierCall()
        {
            Call("CZ", "6552011234");
            Assert.Equal("1", Call("CZ", "6502011234", null, "1")[3].Substring(1, 1));
        }

        [Theory]
        [InlineData("DE", GermanTin, 1, "https://www.oecd.org/content/dam/oecd/en/topics/policy-issue-focus/aeoi/germany-tin.pdf")]
        [InlineData("XX", GermanTin, 0, "")]
        public void CheckTinExt_AlsoGivesTheAlgorithmSource(string country, string tin, int res, string source)
        {
            Assert.Equal(res, new DradeRioCom().CheckTinExt(country, tin, null, null, null, out string msg, out _, out _, out _,
                out _, out _, out _, out string outSource));
            Assert.Equal(source, outSource);
            Assert.Equal(Call(country, tin)[1], msg);
        }

        [Fact]
        public void Statistics_CountAndListTheRegisteredCountries()
        {
            Assert.Equal("1.0.0.0", Realisation.LibVersion);
            Assert.Equal(72, Realisation.TotalCountries);
            Assert.Equal(65, Realisation.TinProvide);
            Assert.Equal(Realisation.TinProvideCountries.OrderBy(n => n).ToList(), Realisation.TinProvideCountries);
            Assert.Contains("Германия", Realisation.TinProvideCountries);
            Assert.Equal(6, Realisation.TinNotProvideCount);
            Assert.Equal(new[] { "Бахрейн", "Виргинские острова, Британские", "Монако", "Монтсеррат", "Острова Кайман",
                "Острова Теркс и Кайкос" }, Realisation.TinNotProvideCountries);
            Assert.Equal(1, Realisation.NotYetInformationCount);
            Assert.Equal(new[] { "Ниуэ" }, Realisation.NotYetInformationCountries);
        }

        [Fact]
        public void EveryCheckerIsReachedThroughCheckTinByItsCountry()
        {
            var iCheck = typeof(Check).Assembly.GetType("MisaRo.Lib.Checkers.ICheck");
            var checkers = typeof(Check).Assembly.GetTypes().Where(t => iCheck.IsAssignableFrom(t) && t.IsClass).ToList();
            var reached = Realisation.Realisations.Select(r => r.handling.Target.GetType()).ToList();
            Assert.Equal(checkers.OrderBy(t => t.FullName), reached.OrderBy(t => t.FullName));
            foreach (var r in Realisation.Realisations)
            {
                Assert.NotEqual("0", Call(r.OksmCode, "")[0]);
                Assert.Equal(r.NonTin == CodeNonTin.NotProvide, r.handling("").NotProvideTin);
            }
        }

        [Theory]
        [InlineData("12-34 5/6", " -/", "123456")]
        [InlineData("A.B-C", ".-", "ABC")]
        [InlineData("", "-", "")]
        public void Check_RemoveChars_DropsEveryListedCharacter(string tin, string chars, string expected)
        {
            Assert.Equal(expected, Check.RemoveChars(tin, chars));
        }

        [Theory]
        [InlineData("", 0, true)]
        [InlineData(" ", 0, false)]
        [InlineData("123456789", 9, true)]
        [InlineData("12345678", 9, false)]
        public void Check_IsFollowLength_ComparesTheExactLength(string tin, int length, bool expected)
        {
            Assert.Equal(expected, new Check().IsFollowLength(tin, length));
            Assert.Equal(expected, new Check().IsFollowLength(tin, new[] { length, 20 }));
        }

        [Theory]
        [InlineData("123456789", @"\d{9}", true)]
        [InlineData("x123456789", @"\d{9}", true)]
        [InlineData("x123456789", @"^\d{9}$", false)]
        [InlineData("12345678A", @"^\d{9}$", false)]
        public void Check_IsFollowPattern_MatchesThePatternAsWritten(string tin, string pattern, bool expected)
        {
            Assert.Equal(expected, new Check().IsFollowPattern(tin, pattern));
        }
    }
}
