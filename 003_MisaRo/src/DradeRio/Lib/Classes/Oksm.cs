/*
 * Loads an embedded XML country table once, in the static constructor, and looks up a country's
 * Code by its two- or three-letter code. Both lookups scan the CountryByOksm elements in the
 * namespace ns and return the Code of the first match, or null when nothing matches.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace DradeRio.Lib.Classes
{
    public class Oksm
    {
        private static readonly XNamespace ns = "http://portal.audit.gov.ru/data";

        public static readonly XDocument OksmRef;

        static Oksm()
        {
            var assembly = Assembly.GetExecutingAssembly();
            var resourceName = "DradeRio.Lib.Xml.oksm.xml";
            // If the resource name is not found, GetManifestResourceStream returns null, the
            // StreamReader constructor throws, and the type fails to initialize.
            using (var stream = assembly.GetManifestResourceStream(resourceName))
            using (var reader = new StreamReader(stream))
                OksmRef = XDocument.Load(reader);
        }

        public static string GetCodeByAlpa2(string alpha2)
        {
            // The comparison is exact and case-sensitive, so "ru" will not match an element
            // holding "RU".
            var rez = OksmRef.Root.Descendants(ns + "CountryByOksm").FirstOrDefault(f => f.Element(ns + "Alpha2")?.Value == alpha2);
            return rez?.Element(ns + "Code")?.Value;
        }
        public static string GetCodeByAlpa3(string alpha3)
        {
            var rez = OksmRef.Root.Descendants(ns + "CountryByOksm").FirstOrDefault(f => f.Element(ns + "Alpha3")?.Value == alpha3);
            return rez?.Element(ns + "Code")?.Value;
        }
    }
}
