using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using RENBERIO.Poved;
using Xunit;
using static Poved.Tests.TestEnvironment;

namespace Poved.Tests
{
    public class JobTests
    {
        private const string RegNumber = "7701234567";

        private static string SendDocument()
        {
            Init();
            var result = new OkvedConfirmService().SendOkvedConfirm(File.ReadAllBytes("poved.xml"), "2025 год",
                RegNumber, false, SenderSerial, TestGateSerial);
            Assert.True(result.Success, result.Error);
            return result.TransportId;
        }

        [Fact]
        public void Send_ThroughTestGateway_ShowsTransportMessageAndFillsOuts()
        {
            int state = 0;
            string message = null, requestId = null, gate = null;
            var messages = RunUi(
                () => new PovedComClient().Send("2025 год", RegNumber, Path.GetFullPath("poved.xml"),
                    out state, out message, out requestId, out gate),
                form =>
                {
                    Field<ComboBox>(form, "cbFssGate").SelectedIndex = 1;
                    Call(form, "btnSend_Click");
                });

            Assert.StartsWith("Отчет отправлен на шлюз СФР/ФСС.", Assert.Single(messages));
            Assert.Equal(0, state);
            Assert.Equal(string.Empty, message);
            Assert.Equal("docs-test.fss.ru", gate);
            Assert.False(string.IsNullOrWhiteSpace(requestId));
        }

        [Fact]
        public void Receive_ShowsStatusAndProtocol_ChangeToUnknownOrEmptyIdGivesMessages()
        {
            string requestId = SendDocument();
            int state = -1;
            string status = null, message = null, outId = null, gate = null, statusText = null, protocol = null,
                protocolAfterUnknownId = null;
            bool resultPageShown = false;
            var messages = RunUi(
                () => new PovedComClient().Receive(requestId, "docs-test.fss.ru", RegNumber,
                    out state, out status, out message, out outId, out gate),
                form =>
                {
                    resultPageShown = Field<TabPage>(form, "tabResult").Visible;
                    statusText = Field<Label>(form, "tedStatusLong").Text;
                    protocol = Field<RichTextBox>(form, "logBox").Text;
                    Call(form, "btnChange_Click");
                    Field<TextBox>(form, "tedSrvId").Text = "00000000-0000-0000-0000-000000000000";
                    Call(form, "btnChange_Click");
                    Call(form, "btnSend_Click");
                    protocolAfterUnknownId = Field<RichTextBox>(form, "logBox").Text;
                    Field<TextBox>(form, "tedSrvId").Text = " ";
                    Call(form, "btnSend_Click");
                });

            Assert.True(resultPageShown, "the result page is shown as the window opens");
            Assert.Equal("Заявление исполнено: ОВЭД подтвержден", statusText);
            Assert.Contains("Идентификатор запроса: " + requestId, protocol);
            Assert.Contains("VALID_SIGNATURE электронная подпись Заявления действительна", protocol);
            Assert.Equal(2, messages.Count);
            Assert.Contains("(00000000-0000-0000-0000-000000000000) не найдено результата обработки документа", messages[0]);
            Assert.Equal("Не указан идентификатор запроса, присвоенный в СФР/ФСС.", messages[1]);
            Assert.Equal(string.Empty, protocolAfterUnknownId);
            // the outs are those of the last request made, the unknown id
            Assert.Equal(-1, state);
            Assert.Equal("00000000-0000-0000-0000-000000000000", outId);
            Assert.Equal("docs-test.fss.ru", gate);
        }

        [Fact]
        public void Receive_SaveProtocol_WritesItToTheChosenFile()
        {
            string requestId = SendDocument();
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
            string protocol = null;
            RunUi(
                () => new PovedComClient().Receive(requestId, "docs-test.fss.ru", RegNumber,
                    out int state, out string status, out string message, out string outId, out string gate),
                form =>
                {
                    protocol = Field<RichTextBox>(form, "logBox").Text;
                    Call(form, "btnSaveLog_Click");
                },
                saveAs: file);

            Assert.Contains("Статус обработки запроса: Сообщение успешно обработано", protocol);
            Assert.Equal(protocol, File.ReadAllText(file));
            File.Delete(file);
        }

        [Fact]
        public void DownloadCertificates_PromptOnLoadAndButton_WithoutNetworkEndInCouldNotDownloadMessage()
        {
            Init();
            X509Store store = new X509Store(StoreName.AddressBook, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadWrite);
            X509Certificate2 prodCert = store.Certificates.Find(X509FindType.FindBySerialNumber, ProdGateSerial, false)[0];
            store.Remove(prodCert);
            try
            {
                var messages = RunUi(
                    () => new PovedComClient().Send("2025 год", RegNumber, "poved.xml",
                        out int state, out string message, out string requestId, out string gate),
                    form => Call(form, "btnDownloadFssCert_Click"),
                    DialogResult.Yes);

                const string couldNot = "Не удалось скачать сертификат с сайта СФР/ФСС (https://lk-test.fss.ru/sfr_certs_2024/sfr_sert_test.cer). Проверьте подключение к интернету.";
                Assert.Equal(3, messages.Count);
                Assert.StartsWith("У Вас отсутствует сертификат уполномоченного лица СФР/ФСС", messages[0]);
                Assert.Equal(new[] { couldNot, couldNot }, messages.Skip(1));
            }
            finally
            {
                store.Add(prodCert);
                store.Close();
            }
        }

        [Fact]
        public void PingShowsTheMessage_TestNamesThePart()
        {
            var client = new PovedComClient();
            var messages = RunUi(() => client.Ping("Проверка связи"), null);

            Assert.Equal(new[] { "Проверка связи" }, messages);
            Assert.StartsWith("Подтверждение ОВЭД ", client.Test());
        }
    }
}
