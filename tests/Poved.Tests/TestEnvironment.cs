using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel.Configuration;
using System.Threading;
using System.Windows.Forms;
using FssGateway;
using RENBERIO.Poved;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Poved.Tests
{
    /// <summary>
    /// Certificates made by GostCertTool, the gateway stand-in on a free port, the endpoints pointed at it, the
    /// sender certificate in the part's settings; and a driver for MainForm and its message boxes under Mono.
    /// </summary>
    internal static class TestEnvironment
    {
        public const string SenderSerial = "0A1B2C3D4E5F6071";
        public const string TestGateSerial = "52621A0338538ABB89A141E45FE30C23";
        public const string ProdGateSerial = "1904D8738260F72DB1779646DC55DEAB";

        public static readonly int Port;

        static TestEnvironment()
        {
            // the tool runs apart: Mono keeps a store's certificates cached in the process that first read it
            MakeCertificate("sender \"Тестовый отправитель\" " + SenderSerial);
            MakeCertificate("gateway " + TestGateSerial);
            MakeCertificate("gateway " + ProdGateSerial);
            X509Store store = new X509Store(StoreName.AddressBook, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadOnly);
            var gatewayCerts = new[] { TestGateSerial, ProdGateSerial }
                .Select(s => store.Certificates.Find(X509FindType.FindBySerialNumber, s, false)[0]).ToList();
            Port = FreePort();
            new GatewayServer(Port, gatewayCerts).Start();
            PointEndpoints(Port);
            LocalSettings.Instance.OkvedSenderCert = SenderSerial;
        }

        private static void MakeCertificate(string arguments)
        {
            string tool = Path.Combine(Path.GetDirectoryName(new Uri(typeof(TestEnvironment).Assembly.CodeBase).LocalPath), "GostCertTool.exe");
            using (Process process = Process.Start(new ProcessStartInfo("mono", "\"" + tool + "\" " + arguments) { UseShellExecute = false }))
            {
                process.WaitForExit();
                Assert.Equal(0, process.ExitCode);
            }
        }

        public static void Init()
        {
        }

        public static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Writes the port into both client endpoints of the configuration already loaded (Mono leaves it writable).
        /// </summary>
        public static void PointEndpoints(int port)
        {
            ClientSection client = (ClientSection)ConfigurationManager.GetSection("system.serviceModel/client");
            foreach (ChannelEndpointElement endpoint in client.Endpoints)
            {
                endpoint.Address = new UriBuilder(endpoint.Address) { Port = port }.Uri;
            }
        }

        public static T Field<T>(object owner, string name, Type type = null)
        {
            return (T)(type ?? owner.GetType()).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        public static object Call(object form, string name, params object[] args)
        {
            MethodInfo method = form.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic);
            return method.Invoke(form, args.Length == 0 && method.GetParameters().Length == 2 ? new object[] { null, EventArgs.Empty } : args);
        }

        /// <summary>
        /// Runs a call of the COM class on an STA thread. A timer on that thread runs act once on the shown
        /// MainForm, records and answers every message box, and saves through the save dialog to saveAs.
        /// Returns the message box texts.
        /// </summary>
        public static List<string> RunUi(Action call, Action<MainForm> act, DialogResult answer = DialogResult.OK,
            string saveAs = null)
        {
            Init();
            var messages = new List<string>();
            Exception error = null;
            Thread thread = new Thread(() =>
            {
                bool acted = false;
                System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 200 };
                timer.Tick += (s, e) =>
                {
                    foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                    {
                        if (form is MainForm main)
                        {
                            if (!acted && main.Visible)
                            {
                                acted = true;
                                main.BeginInvoke((Action)(() =>
                                {
                                    act(main);
                                    main.Close();
                                }));
                            }
                        }
                        else if (form.GetType().Name == "MessageBoxForm" && form.Visible && form.DialogResult == DialogResult.None)
                        {
                            messages.Add(Field<string>(form, "msgbox_text"));
                            form.DialogResult = answer;
                        }
                        else if (saveAs != null && form.Visible)
                        {
                            FileDialog dialog = Field<SaveFileDialog>(Application.OpenForms.OfType<MainForm>().First(), "saveFileDialog");
                            Field<ComboBox>(dialog, "fileNameComboBox", typeof(FileDialog)).Text = saveAs;
                            Field<Button>(dialog, "openSaveButton", typeof(FileDialog)).PerformClick();
                            saveAs = null;
                        }
                    }
                };
                timer.Start();
                try
                {
                    call();
                }
                catch (Exception ex)
                {
                    error = ex;
                }
                timer.Dispose();
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            Assert.True(thread.Join(TimeSpan.FromMinutes(2)), "the window did not close");
            Assert.Null(error);
            return messages;
        }
    }
}
