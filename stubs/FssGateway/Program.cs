// Stand-in for the SFR/FSS gateway: console start of GatewayServer.
// FssGateway.exe <port> <gateway certificate serial> [<serial>...]; the certificates are taken from the current
// user's store AddressBook, their keys from the GostCryptography stand-in's key folder.
using System;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Threading;

namespace FssGateway
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("FssGateway.exe <port> <gateway certificate serial> [<serial>...]");
                return 1;
            }
            X509Store store = new X509Store(StoreName.AddressBook, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadOnly);
            X509Certificate2[] certs = args.Skip(1)
                .SelectMany(serial => store.Certificates.Find(X509FindType.FindBySerialNumber, serial, false).Cast<X509Certificate2>())
                .ToArray();
            store.Close();
            if (certs.Length == 0)
            {
                Console.Error.WriteLine("No gateway certificate with these serials in the store AddressBook.");
                return 1;
            }
            using (GatewayServer server = new GatewayServer(int.Parse(args[0]), certs))
            {
                server.Start();
                Console.WriteLine("SFR/FSS gateway stand-in on http://127.0.0.1:{0}/ ({1} certificate(s))", args[0], certs.Length);
                Thread.Sleep(Timeout.Infinite);
            }
            return 0;
        }
    }
}
