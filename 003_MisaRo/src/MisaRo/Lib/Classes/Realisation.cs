using System.Collections.Generic;
using System.Linq;

namespace MisaRo.Lib.Classes
{
    /// <summary>
    /// One registered country checker: its OKSM code, display name, whether a TIN is issued, and
    /// its handler.
    /// </summary>
    public class Realisation
    {
        public string OksmCode { get; set; }
        public string Info { get; set; }
        public CodeNonTin NonTin { get; set; }
        public Handling handling { get; set; }

        public static List<Realisation> Realisations { get; set; }

        public static string LibVersion => System.Reflection.Assembly.GetExecutingAssembly().GetName().Version
            .ToString();

        /// <summary>
        /// Realisations must be assigned before any statistic below is read, or these properties
        /// fail on null. The total adds implemented countries and those with no information yet.
        /// </summary>
        public static int TotalCountries => Realisations.Count + NotYetInformation.Countries.Count;

        public static int TinProvide => Realisations.Count(r => r.NonTin == CodeNonTin.Non);

        /// <summary>
        /// Names are ordered by Info, so the lists come out alphabetical by display name.
        /// </summary>
        public static List<string> TinProvideCountries => Realisations.Where(r => r.NonTin == CodeNonTin.Non)
            .OrderBy(r => r.Info).Select(r => r.Info).ToList();

        public static int TinNotProvideCount => Realisations.Count(r => r.NonTin == CodeNonTin.NotProvide);

        public static List<string> TinNotProvideCountries => Realisations.Where(r => r.NonTin == CodeNonTin.NotProvide)
            .OrderBy(r => r.Info).Select(r => r.Info).ToList();

        public static int NotYetInformationCount => NotYetInformation.Countries.Count;

        public static List<string> NotYetInformationCountries =>
            NotYetInformation.Countries.Values.OrderBy(r => r).ToList();
    }


    /// <summary>
    /// Countries keyed by OKSM code with no format information yet. They count toward
    /// TotalCountries but are not in Realisations.
    /// </summary>
    public class NotYetInformation
    {
        public static Dictionary<string, string> Countries = new Dictionary<string, string>()
        {
            {"570", "Ниуэ"}
        };
    }
}
