/*
 * Registry of country checkers keyed by OksmCode, plus counts and sorted name lists built from it.
 * Each Realisation entry pairs a code and a Russian country name with a NonTin flag and the bound
 * Validate method of one checker instance. Invoking handling with a TIN returns that checker's
 * Result. The static properties below read Realisations and NotYetInformation.Countries each time
 * they are evaluated, so later changes to either collection show up in them.
 */
using System.Collections.Generic;
using System.Linq;
using MisaRo.Lib.Checkers;
using DradeRio.Lib.Checkers.Africa;
using DradeRio.Lib.Checkers.Asia;
using DradeRio.Lib.Checkers.NorthAmerica;
using RENBERIO.MisaRoWebApi.Lib.DradeRio.Lib.Checkers.Africa;
using RENBERIO.MisaRoWebApi.Lib.DradeRio.Lib.Checkers.Asia;
using RENBERIO.MisaRoWebApi.Lib.DradeRio.Lib.Checkers.Europe;
using RENBERIO.MisaRoWebApi.Lib.DradeRio.Lib.Checkers.NorthAmerica;
using RENBERIO.MisaRoWebApi.Lib.DradeRio.Lib.Checkers.SouthAmerica;

namespace MisaRo.Lib.Classes
{
    /// <summary>
    /// One supported country: its code, display name, whether it issues TINs, and the checker to
    /// run.
    /// </summary>
    public class Realisation
    {
        /// <summary>
        /// Three-digit string with leading zeros kept, e.g. "020"; a numeric type would lose them.
        /// </summary>
        public string OksmCode { get; set; }
        /// <summary>
        /// Russian country name; it is the sort key and the text returned by the name lists below.
        /// </summary>
        public string Info { get; set; }
        /// <summary>
        /// Non for countries whose TINs are checked, NotProvide for those that issue none. The
        /// counts below split the list on these two values.
        /// </summary>
        public CodeNonTin NonTin { get; set; }
        /// <summary>
        /// Bound method of a checker instance that takes the TIN string and returns a Result. Each
        /// entry holds its own checker object, and each checker shown builds a new Result per call.
        /// </summary>
        public Handling handling { get; set; }

        /// <summary>
        /// Built when the Realisation type is first used, creating every checker at that moment.
        /// The initial list has 71 entries, 6 of them NotProvide, and no code repeats. The order
        /// here does not affect the properties below, because the name lists are sorted. The
        /// property and the list are both public and writable, so counts reflect whatever the list
        /// holds when read.
        /// </summary>
        public static List<Realisation> Realisations { get; set; } = new List<Realisation>()
        {
            new Realisation {OksmCode = "020", Info = "Андорра", NonTin = CodeNonTin.Non, handling = new AndorraCheck().Validate},
            new Realisation {OksmCode = "032", Info = "Аргентина", NonTin = CodeNonTin.Non, handling = new ArgentinaCheck().Validate},
            new Realisation {OksmCode = "533", Info = "Аруба", NonTin = CodeNonTin.Non, handling = new ArubaCheck().Validate},
            new Realisation {OksmCode = "036", Info = "Австралия", NonTin = CodeNonTin.Non, handling = new AustraliaCheck().Validate},
            new Realisation {OksmCode = "040", Info = "Австрия", NonTin = CodeNonTin.Non, handling = new AustriaCheck().Validate},
            new Realisation {OksmCode = "031", Info = "Азербайджан", NonTin = CodeNonTin.Non, handling = new AzerbaijanCheck().Validate},
            new Realisation {OksmCode = "048", Info = "Бахрейн", NonTin = CodeNonTin.NotProvide, handling = new BahrainCheck().Validate},
            new Realisation {OksmCode = "056", Info = "Бельгия", NonTin = CodeNonTin.Non, handling = new BelgiumCheck().Validate},
            new Realisation {OksmCode = "084", Info = "Белиз", NonTin = CodeNonTin.Non, handling = new BelizeCheck().Validate},
            new Realisation {OksmCode = "076", Info = "Бразилия", NonTin = CodeNonTin.Non, handling = new BrazilCheck().Validate},
            new Realisation {OksmCode = "096", Info = "Бруней-Даруссалам", NonTin = CodeNonTin.Non, handling = new BruneiCheck().Validate},
            new Realisation {OksmCode = "100", Info = "Болгария", NonTin = CodeNonTin.Non, handling = new BulgariaCheck().Validate},
            new Realisation {OksmCode = "136", Info = "Острова Кайман", NonTin = CodeNonTin.NotProvide, handling = new CaymanIslandsCheck().Validate},
            new Realisation {OksmCode = "152", Info = "Чили", NonTin = CodeNonTin.Non, handling = new ChileCheck().Validate},
            new Realisation {OksmCode = "156", Info = "Китай", NonTin = CodeNonTin.Non, handling = new ChinaCheck().Validate},
            new Realisation {OksmCode = "170", Info = "Колумбия", NonTin = CodeNonTin.Non, handling = new ColombiaCheck().Validate},
            new Realisation {OksmCode = "184", Info = "Острова Кука", NonTin = CodeNonTin.Non, handling = new CookIslandsCheck().Validate},
            new Realisation {OksmCode = "188", Info = "Коста-Рика", NonTin = CodeNonTin.Non, handling = new CostaRicaCheck().Validate},
            new Realisation {OksmCode = "191", Info = "Хорватия", NonTin = CodeNonTin.Non, handling = new CroatiaCheck().Validate},
            new Realisation {OksmCode = "531", Info = "Кюрасао", NonTin = CodeNonTin.Non, handling = new CuracaoCheck().Validate},
            new Realisation {OksmCode = "196", Info = "Кипр", NonTin = CodeNonTin.Non, handling = new CyprusCheck().Validate},
            new Realisation {OksmCode = "203", Info = "Чехия", NonTin = CodeNonTin.Non, handling = new CzechCheck().Validate},
            new Realisation {OksmCode = "208", Info = "Дания", NonTin = CodeNonTin.Non, handling = new DenmarkCheck().Validate},
            new Realisation {OksmCode = "218", Info = "Эквадор", NonTin = CodeNonTin.Non, handling = new EcuadorCheck().Validate},
            new Realisation {OksmCode = "233", Info = "Эстония", NonTin = CodeNonTin.Non, handling = new EstoniaCheck().Validate},
            new Realisation {OksmCode = "234", Info = "Фарерские острова", NonTin = CodeNonTin.Non, handling = new FaroeCheck().Validate},
            new Realisation {OksmCode = "246", Info = "Финляндия", NonTin = CodeNonTin.Non, handling = new FinlandCheck().Validate},
            new Realisation {OksmCode = "250", Info = "Франция", NonTin = CodeNonTin.Non, handling = new FranceCheck().Validate},
            new Realisation {OksmCode = "268", Info = "Грузия", NonTin = CodeNonTin.Non, handling = new GeorgiaCheck().Validate},
            new Realisation {OksmCode = "276", Info = "Германия", NonTin = CodeNonTin.Non, handling = new GermanyCheck().Validate},
            new Realisation {OksmCode = "304", Info = "Гренландия", NonTin = CodeNonTin.Non, handling = new GreenlandCheck().Validate},
            new Realisation {OksmCode = "344", Info = "Гонконг", NonTin = CodeNonTin.Non, handling = new HongKongCheck().Validate},
            new Realisation {OksmCode = "356", Info = "Индия", NonTin = CodeNonTin.Non, handling = new IndiaCheck().Validate},
            new Realisation {OksmCode = "360", Info = "Индонезия", NonTin = CodeNonTin.Non, handling = new IndonesiaCheck().Validate},
            new Realisation {OksmCode = "376", Info = "Израиль", NonTin = CodeNonTin.Non, handling = new IsraelCheck().Validate},
            new Realisation {OksmCode = "392", Info = "Япония", NonTin = CodeNonTin.Non, handling = new JapanCheck().Validate},
            new Realisation {OksmCode = "410", Info = "Корея, Республика", NonTin = CodeNonTin.Non, handling = new KoreaCheck().Validate},
            new Realisation {OksmCode = "414", Info = "Кувейт", NonTin = CodeNonTin.Non, handling = new KuwaitCheck().Validate},
            new Realisation {OksmCode = "584", Info = "Маршалловы Острова", NonTin = CodeNonTin.Non, handling = new MarshallIslandsCheck().Validate},
            new Realisation {OksmCode = "480", Info = "Маврикий", NonTin = CodeNonTin.Non, handling = new MauritiusCheck().Validate},
            new Realisation {OksmCode = "484", Info = "Мексика", NonTin = CodeNonTin.Non, handling = new MexicoCheck().Validate},
            new Realisation {OksmCode = "520", Info = "Науру", NonTin = CodeNonTin.Non, handling = new NauruCheck().Validate},
            new Realisation {OksmCode = "554", Info = "Новая Зеландия", NonTin = CodeNonTin.Non, handling = new NewZealandCheck().Validate},
            new Realisation {OksmCode = "662", Info = "Сент-Люсия", NonTin = CodeNonTin.Non, handling = new SaintLuciaCheck().Validate},
            new Realisation {OksmCode = "882", Info = "Самоа", NonTin = CodeNonTin.Non, handling = new SamoaCheck().Validate},
            new Realisation {OksmCode = "690", Info = "Сейшелы", NonTin = CodeNonTin.Non, handling = new SeychellesCheck().Validate},
            new Realisation {OksmCode = "710", Info = "Южная Африка", NonTin = CodeNonTin.Non, handling = new SouthAfricaCheck().Validate},
            new Realisation {OksmCode = "780", Info = "Тринидад и Тобаго", NonTin = CodeNonTin.Non, handling = new TrinidadTobagoCheck().Validate},
            new Realisation {OksmCode = "796", Info = "Острова Теркс и Кайкос", NonTin = CodeNonTin.NotProvide, handling = new TurksCaicosCheck().Validate},
            new Realisation {OksmCode = "858", Info = "Уругвай", NonTin = CodeNonTin.Non, handling = new UruguayCheck().Validate},
            new Realisation {OksmCode = "840", Info = "Соединенные Штаты", NonTin = CodeNonTin.Non, handling = new UsaCheck().Validate},
            new Realisation {OksmCode = "548", Info = "Вануату", NonTin = CodeNonTin.Non, handling = new VanuatuCheck().Validate},
            new Realisation {OksmCode = "404", Info = "Кения", NonTin = CodeNonTin.Non, handling = new KenyaCheck().Validate},
            new Realisation {OksmCode = "566", Info = "Нигерия", NonTin = CodeNonTin.Non, handling = new NigeriaCheck().Validate},
            new Realisation {OksmCode = "634", Info = "Катар", NonTin = CodeNonTin.Non, handling = new QatarCheck().Validate},
            new Realisation {OksmCode = "028", Info = "Антигуа и Барбуда", NonTin = CodeNonTin.Non, handling = new AntiguaAndBarbudaCheck().Validate},
            new Realisation {OksmCode = "388", Info = "Ямайка", NonTin = CodeNonTin.Non, handling = new JamaicaCheck().Validate},
            new Realisation {OksmCode = "591", Info = "Панама", NonTin = CodeNonTin.Non, handling = new PanamaCheck().Validate},
            new Realisation {OksmCode = "534", Info = "Сен-Мартен (нидерландская часть)", NonTin = CodeNonTin.Non, handling = new SintMaartenCheck().Validate},
            new Realisation {OksmCode = "288", Info = "Гана", NonTin = CodeNonTin.Non, handling = new GhanaCheck().Validate},
            new Realisation {OksmCode = "462", Info = "Мальдивы", NonTin = CodeNonTin.Non, handling = new MaldivesCheck().Validate},
            new Realisation {OksmCode = "512", Info = "Оман", NonTin = CodeNonTin.Non, handling = new OmanCheck().Validate},
            new Realisation {OksmCode = "492", Info = "Монако", NonTin = CodeNonTin.NotProvide, handling = new MonacoCheck().Validate},
            new Realisation {OksmCode = "660", Info = "Ангилья", NonTin = CodeNonTin.Non, handling = new AnguillaCheck().Validate},
            new Realisation {OksmCode = "052", Info = "Барбадос", NonTin = CodeNonTin.Non, handling = new BarbadosCheck().Validate},
            new Realisation {OksmCode = "092", Info = "Виргинские острова, Британские", NonTin = CodeNonTin.NotProvide, handling = new BritishVirginIslandsCheck().Validate},
            new Realisation {OksmCode = "212", Info = "Доминика", NonTin = CodeNonTin.Non, handling = new DominicaCheck().Validate},
            new Realisation {OksmCode = "500", Info = "Монтсеррат", NonTin = CodeNonTin.NotProvide, handling = new MontserratCheck().Validate},
            new Realisation {OksmCode = "659", Info = "Сент-Китс и Невис", NonTin = CodeNonTin.Non, handling = new SaintKittsAndNevis().Validate},
            new Realisation {OksmCode = "308", Info = "Гренада", NonTin = CodeNonTin.Non, handling = new GrenadaCheck().Validate},
            new Realisation {OksmCode = "604", Info = "Перу", NonTin = CodeNonTin.Non, handling = new PeruCheck().Validate},
        };

        /// <summary>
        /// Version of the assembly that contains this code, read from its metadata and returned as
        /// a dotted string.
        /// </summary>
        public static string LibVersion => System.Reflection.Assembly.GetExecutingAssembly().GetName().Version
            .ToString();

        /// <summary>
        /// Realisations is filled by its initializer above with every checker of the library. The
        /// total adds implemented countries and those with no information yet.
        /// </summary>
        public static int TotalCountries => Realisations.Count + NotYetInformation.Countries.Count;

        /// <summary>
        /// Entries whose country issues a TIN; with the initial list this is 71 - 6 = 65.
        /// </summary>
        public static int TinProvide => Realisations.Count(r => r.NonTin == CodeNonTin.Non);

        /// <summary>
        /// Names sorted by the default string comparer, which is culture-sensitive, so the Cyrillic
        /// order follows the current culture.
        /// </summary>
        public static List<string> TinProvideCountries => Realisations.Where(r => r.NonTin == CodeNonTin.Non)
            .OrderBy(r => r.Info).Select(r => r.Info).ToList();

        /// <summary>
        /// Initially 6: Bahrain, Cayman Islands, Turks and Caicos, Monaco, British Virgin Islands
        /// and Montserrat.
        /// </summary>
        public static int TinNotProvideCount => Realisations.Count(r => r.NonTin == CodeNonTin.NotProvide);

        /// <summary>
        /// Same sorting as TinProvideCountries, applied to NotProvide entries.
        /// </summary>
        public static List<string> TinNotProvideCountries => Realisations.Where(r => r.NonTin == CodeNonTin.NotProvide)
            .OrderBy(r => r.Info).Select(r => r.Info).ToList();

        /// <summary>
        /// Countries with no checker yet. It is initially 1, so TotalCountries starts at 71 + 1 =
        /// 72.
        /// </summary>
        public static int NotYetInformationCount => NotYetInformation.Countries.Count;

        /// <summary>
        /// Sorts the names, not the codes, with the same culture-sensitive default comparison.
        /// </summary>
        public static List<string> NotYetInformationCountries =>
            NotYetInformation.Countries.Values.OrderBy(r => r).ToList();
    }


    /// <summary>
    /// Countries that are listed but have no checker; TotalCountries counts them separately from
    /// Realisations.
    /// </summary>
    public class NotYetInformation
    {
        /// <summary>
        /// Code-to-name map using the OksmCode format, initially holding only 570, which is absent
        /// from Realisations. A code placed both here and in Realisations would be counted twice in
        /// TotalCountries. This is a public mutable static field, so any addition changes the
        /// counts at once.
        /// </summary>
        public static Dictionary<string, string> Countries = new Dictionary<string, string>()
        {
            {"570", "Ниуэ"}
        };
    }
}
