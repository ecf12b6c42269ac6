using System;
using System.Text;
using DradeRio.Lib;
using MisaRo.Lib.Classes;

namespace MisaRoExample
{
    /// <summary>
    /// Does the calling program's part: MisaRoExample.exe country tin [taxPayerType [gender [bornDate]]].
    /// </summary>
    internal class Program
    {
        private static int Main(string[] args)
        {
            Console.OutputEncoding = new UTF8Encoding(false);
            if (args.Length < 2)
            {
                Console.WriteLine("Usage: MisaRoExample.exe country tin [taxPayerType [gender [bornDate]]]");
                return 1;
            }

            string type = args.Length > 2 ? args[2] : null;
            string gender = args.Length > 3 ? args[3] : null;
            string date = args.Length > 4 ? args[4] : null;

            IB2TinChekerLib lib = new DradeRioCom();
            int res = lib.CheckTin(args[0], args[1], type, gender, date, out string msg, out string step1, out string step2,
                out string step3, out string checkType, out string checkGender, out string checkDate);
            Console.WriteLine("CheckTin: {0}", res);
            Print(msg, step1, step2, step3, checkType, checkGender, checkDate);

            res = new DradeRioCom().CheckTinExt(args[0], args[1], type, gender, date, out msg, out step1, out step2,
                out step3, out checkType, out checkGender, out checkDate, out string source);
            Console.WriteLine("CheckTinExt: {0}", res);
            Print(msg, step1, step2, step3, checkType, checkGender, checkDate);
            Console.WriteLine("  outSource: {0}", source);

            Console.WriteLine("LibVersion: {0}", Realisation.LibVersion);
            Console.WriteLine("TotalCountries: {0}", Realisation.TotalCountries);
            Console.WriteLine("TinProvide: {0}", Realisation.TinProvide);
            Console.WriteLine("TinProvideCountries: {0}", string.Join(", ", Realisation.TinProvideCountries));
            Console.WriteLine("TinNotProvideCount: {0}", Realisation.TinNotProvideCount);
            Console.WriteLine("TinNotProvideCountries: {0}", string.Join(", ", Realisation.TinNotProvideCountries));
            Console.WriteLine("NotYetInformationCount: {0}", Realisation.NotYetInformationCount);
            Console.WriteLine("NotYetInformationCountries: {0}", string.Join(", ", Realisation.NotYetInformationCountries));
            return 0;
        }

        private static void Print(string msg, string step1, string step2, string step3, string checkType, string checkGender, string checkDate)
        {
            Console.WriteLine("  outMsg: {0}", msg);
            Console.WriteLine("  outStep1: {0}, outStep2: {1}, outStep3: {2}", step1, step2, step3);
            Console.WriteLine("  outCheckType: {0}, outCheckGender: {1}, outCheckDate: {2}", checkType, checkGender, checkDate);
        }
    }
}
