/*
 * Drives one of two flows, chosen by PovedSettings.CommandTypeValue: sending a document to the
 * social fund gateway, or querying the status of an earlier request by its identifier. On load it
 * looks in the AddressBook store for the two expected recipient certificates by serial and offers
 * to download them. It then restores the last sender certificate from LocalSettings and removes
 * the tabs that do not belong to the current mode. Every action goes through DoRefresh, which
 * checks that both certificates are chosen, saves their serials and warns when the recipient
 * certificate does not match the selected gateway, and then calls RefreshStatus. The outcome of
 * each run is written back into the PovedSettings output properties for the caller to read.
 */
using System;
using System.IO;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Security.Cryptography.X509Certificates;
using CryptographyExtensions;
using NLog;
using RENBERIO.Poved.OkvedConfirm;
using System.Linq;

namespace RENBERIO.Poved
{
    internal partial class MainForm : Form
    {
        /// <summary>
        /// Серийный номер тестового сертификата получателя в шлюзе СФР/ФСС.
        /// </summary>
        private readonly string _fssTestCertSerial = ClearHexString("52621a0338538abb89a141e45fe30c23");

        /// <summary>
        /// Серийный номер боевого сертификата получателя в шлюзе СФР/ФСС.
        /// </summary>
        private readonly string _fssProdCertSerial = ClearHexString("1904d8738260f72db1779646dc55deab");

        /// <summary>
        /// Records exceptions from the status request and from saving the log file, using the
        /// current mode caption as the message.
        /// </summary>
        private readonly Logger _logger = LogManager.GetCurrentClassLogger();

        private const string ErrorMsg = "Ошибка при получении сведений о документообороте с СФР/ФСС";

        /// <summary>
        /// Прямая ссылка на актуальный сертификат получателя (тестового шлюза).
        /// </summary>
        private const string FssTestCertUrl = "https://lk-test.fss.ru/sfr_certs_2024/sfr_sert_test.cer";

        /// <summary>
        /// Window title set in MainForm_Load for the current mode and reused as the logger message;
        /// it stays null if the command type matched neither case there.
        /// </summary>
        private string _modeCaption;

        /// <summary>
        /// Прямая ссылка на актуальный сертификат получателя (боевого шлюза).
        /// </summary>
        private const string FssProdCertUrl = "https://lk.fss.ru/sfr_certs_2024/sfr_sert_prod.cer";

        #region Properties

        /// <summary>
        /// Серийный номер выбранного внешнего сертификата
        /// </summary>
        public string SenderCertSerialNumber
        {
            // Compared in DoRefresh against the serial constants, which ClearHexString has already
            // uppercased so they can be compared with this string directly. It is empty when no
            // certificate is held, and ValidateCertificates treats that as a missing certificate.
            get { return SenderCert == null ? string.Empty : SenderCert.GetSerialNumberString(); }
        }

        /// <summary>
        /// Backing field; assign through SenderCert so that the view buttons stay in step with it.
        /// </summary>
        private X509Certificate2 _senderCert;

        /// <summary>
        /// Выбранный внешний сертификат
        /// </summary>
        public X509Certificate2 SenderCert
        {
            get { return _senderCert; }
            set
            {
                _senderCert = value;
                // One property serves both modes, so the view buttons on both tabs are toggled
                // together and enabled only while a certificate is held.
                btnSenderCertView.Enabled = btnSenderCertViewRes.Enabled = _senderCert != null;
            }
        }

        /// <summary>
        /// Backing field; assign through ReceiverCert so that the view buttons stay in step with
        /// it.
        /// </summary>
        private X509Certificate2 _receiverCert;

        /// <summary>
        /// Выбранный внешний сертификат
        /// </summary>
        public X509Certificate2 ReceiverCert
        {
            get { return _receiverCert; }
            set
            {
                _receiverCert = value;
                // Same rule as for the sender: both receiver view buttons are enabled only when a
                // certificate is present.
                btnReceiverCertView.Enabled = btnReceiverCertViewRes.Enabled = _receiverCert != null;
            }
        }

        /// <summary>
        /// Серийный номер выбранного внешнего сертификата
        /// </summary>
        public string ReceiverCertSerialNumber
        {
            // Empty when no recipient certificate is chosen; DoRefresh compares this value with
            // the production or test serial.
            get { return ReceiverCert == null ? string.Empty : ReceiverCert.GetSerialNumberString(); }
        }

        /// <summary>
        /// Выбрана ли боевая конфигурация.
        /// </summary>
        public bool IsProdGate
        {
            get
            {
                // Reads whichever gateway combo belongs to the current mode. Index 0 is the first
                // item added to each combo, which is the production entry, so an index of -1 or 1
                // counts as the test gateway. Any other command type throws.
                switch (PovedSettings.CommandTypeValue)
                {
                    case CommandType.Send:
                        return cbFssGate.SelectedIndex == 0;
                    case CommandType.Receive:
                        return cbFssGateResult.SelectedIndex == 0;
                    default:
                        throw new Exception("Неопределенное значение свойства PovedSettings.CommandTypeValue: " + PovedSettings.CommandTypeValue);
                }
            }
        }
        #endregion

        #region Initialize
        /// <summary>
        /// Only builds the controls. Everything that depends on the mode waits for Load, because it
        /// reads PovedSettings.
        /// </summary>
        public MainForm()
        {
            InitializeComponent();
        }

        private void MainForm_Load(object sender, EventArgs e)
        {
            // Runs before the gateway combo is set below, so that certificates downloaded here can
            // already be found when the combo's handler picks the recipient certificate.
            CheckRecommendedFssCertificates();

            // Получаем идентификатор последнего выбранного сертификата
            string lastSenderCertId = LocalSettings.Instance.OkvedSenderCert;

            if (!string.IsNullOrWhiteSpace(lastSenderCertId))
            {
                // Looks for the saved serial in the personal store without showing a dialog. If
                // nothing matches, SenderCert stays null and validation will complain later.
                SetCertificate(true, false, lastSenderCertId);
            }

            switch (PovedSettings.CommandTypeValue)
            {
                case CommandType.Send:

                    lbHeader.Text = string.Format("Отправка документа ПОВЭД за {0}", PovedSettings.PeriodFullName);
                    btnSend.Text = "Отправить";

                    // Setting Parent to null takes a page out of tabPane, so in Send mode only the
                    // confirmation tab is left.
                    tabResult.Parent = null;
                    tabLog.Parent = null;
                    tabContent.Parent = null;
                    tabPane.SelectedTab = tabConfirm;

                    // Assigning the index raises cbFssGate_SelectedIndexChanged, which sets the
                    // gateway label and loads the recipient certificate for this gateway.
                    cbFssGate.SelectedIndex = 0; // боевой шлюз
                    _modeCaption = "Отправка данных в СФР/ФСС";
                    Text = _modeCaption;
                    break;

                case CommandType.Receive:
                    btnSend.Text = "Обновить";

                    tabPane.SelectedTab = tabResult;
                    tabConfirm.Parent = null;
                    tabContent.Parent = null;
                    _modeCaption = "Сведения о документообороте с СФР/ФСС";
                    Text = _modeCaption;

                    cbFssGateResult.Enabled = false;
                    // Any stored gateway value other than Constants.FssRealGate maps to the test
                    // entry (index 1). The assignment also raises
                    // cbFssGateResult_SelectedIndexChanged, which selects the matching recipient
                    // certificate.
                    cbFssGateResult.SelectedIndex = PovedSettings.FssGate != Constants.FssRealGate ? 1 : 0;
                    // The identifier and gateway stay locked until btnChange unlocks them.
                    tedSrvId.Enabled = false;
                    tedSrvId.Text = PovedSettings.RequestId;
                    meContent.Text = string.Empty;
                    // Queries right away. It relies on both certificates having been restored
                    // above; if either is missing, ValidateCertificates shows its warning while
                    // the form is loading.
                    DoRefresh();
                    break;
            }
            
        }
        #endregion Initialize

        #region Certificates

        /// <summary>
        /// Opens the AddressBook store for writing and searches it for both known serials. Any
        /// exception, including lack of write access, is swallowed, and the check is simply
        /// skipped.
        /// </summary>
        private void CheckRecommendedFssCertificates()
        {
            try
            {
                var store = new X509Store("AddressBook");
                store.Open(OpenFlags.ReadWrite);
                var testCert = store.Certificates.Find(X509FindType.FindBySerialNumber, _fssTestCertSerial, false);
                var prodCert = store.Certificates.Find(X509FindType.FindBySerialNumber, _fssProdCertSerial, false);

                // The prompt appears when either certificate is missing, and accepting it
                // downloads both of them.
                if (testCert.Count == 0 || prodCert.Count == 0)
                {
                    if (MessageBox.Show(
                            "У Вас отсутствует сертификат уполномоченного лица СФР/ФСС или сертифтикат тестового шлюза СФР/ФСС." +
                            Environment.NewLine + "Вы хотите скачать и установить их сейчас?",
                            "Установить сертификат", MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        DownloadCertificates();
                    }
                }

                store.Close();
            }
            // ReSharper disable once EmptyGeneralCatchClause
            catch
            {
                // Если нет прав на запись в хранилище сертификатов, просто пропускаем проверку сертификатов
            }
        }

        /// <summary>
        /// Removes every character that is not a hex digit and uppercases the rest; for example
        /// "ab:12 cd" becomes "AB12CD". It is static because the field initializers call it.
        /// </summary>
        private static string ClearHexString(string sslCertificateSerialNumber)
        {
            var re = new Regex("[^a-fA-F0-9]");
            return re.Replace(sslCertificateSerialNumber, string.Empty).ToUpper();
        }

        /// <summary>
        /// The test certificate is tried first, and the production certificate only if that
        /// succeeds. The success message appears only when both succeed, because each failure has
        /// already been reported by DownloadAndInstallCertificate.
        /// </summary>
        private void DownloadCertificates()
        {
            var prodCertSucceed = false;
            var testCertSucceed = DownloadAndInstallCertificate(FssTestCertUrl);
            if (testCertSucceed)
            {
                prodCertSucceed = DownloadAndInstallCertificate(FssProdCertUrl);
            }

            if (testCertSucceed & prodCertSucceed)
            {
                MessageBox.Show("Сертификаты СФР/ФСС успешно установлены.",
                "Установка сертификатов СФР/ФСС", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Returns false, after showing its own message, when the main certificate cannot be
        /// downloaded, parsed, or added to the AddressBook store. Everything after the store is
        /// closed is optional, so every path from there returns true.
        /// </summary>
        private static bool DownloadAndInstallCertificate(string url)
        {
            byte[] buf = null;
            try
            {
                // Any download exception leaves buf null, and the check below reports it as a
                // connectivity problem.
                buf = new WebClient().DownloadData(url);
            }
            // ReSharper disable once EmptyGeneralCatchClause
            catch{}
            if (buf == null)
            {
                MessageBox.Show(
                    string.Format("Не удалось скачать сертификат с сайта СФР/ФСС ({0}). Проверьте подключение к интернету.", url),
                    "Скачать и установить сертификат СФР/ФСС",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            // An empty certificate object that Import fills; malformed bytes throw and are
            // reported as an import error.
            var addCert = new X509Certificate2();
            try
            {
                addCert.Import(buf);
            }
            catch
            {
                MessageBox.Show(
                    "Ошибка импорта сертификата СФР/ФСС.",
                    "Ошибка",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            // The message text calls this store the "Other People" store; opening it for writing
            // can fail for lack of rights.
            var addressBook = new X509Store("AddressBook");
            try
            {
                addressBook.Open(OpenFlags.ReadWrite);
            }
            catch
            {
                MessageBox.Show(
                    "Ошибка при попытке открыть хранилище сертификатов <Другие пользователи> на запись для установки нового сертификата.",
                    "Ошибка",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);

                return false;
            }

            try
            {
                addressBook.Add(addCert);
            }
            catch
            {
                MessageBox.Show(
                    "Ошибка при попытке добавить сертификат в хранилище сертификатов <Другие пользователи>.",
                    "Ошибка",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            addressBook.Close();

            // Чтобы костыль с кросс-сертификатом получателя справки работал необходимо предварительно добавить в список доверенных сертификат
            // Находим ссылку на дополнительный сертификат
            X509Extension ext = addCert.Extensions["1.3.6.1.5.5.7.1.1"];
            if (ext == null)
            {
                return true;
            }
            // Ссылка - адрес caIssuers (OID 1.3.6.1.5.5.7.48.2, затем тег URI 0x86 и длина адреса);
            // однобайтовая кодировка сохраняет смещения DER, регистр адреса не меняется
            const string caIssuersUri = "\u002B\u0006\u0001\u0005\u0005\u0007\u0030\u0002\u0086";
            // Searches the decoded bytes for the marker; if it is absent there is no usable link,
            // and the result is still true.
            string s = Encoding.GetEncoding("iso-8859-1").GetString(ext.RawData);
             int i = s.IndexOf(caIssuersUri, StringComparison.Ordinal);
             if (i == -1)
             {
                 return true;
             }

             // The byte just before start holds the link length. For example, if the marker is
             // found at i = 12, its 9 characters end at index 20, the length byte sits at index
             // 21, start is 22, and Substring takes as many characters as that byte's value.
             int start = i + caIssuersUri.Length + 1;
             string linkCert = s.Substring(start, s[start - 1]).Trim();

            // Reuses buf for the linked certificate. From this point every failure returns true,
            // so a missing extra certificate never undoes the main install.
            buf = null;
            try
            {
                buf = new WebClient().DownloadData(linkCert);
            }
            // ReSharper disable once EmptyGeneralCatchClause
            catch {}
            if (buf == null)
            {
                return true;
            }
            var addCertLink = new X509Certificate2();
            try
            {
                addCertLink.Import(buf);
            }
            catch
            {
                return true;
            }

            // The downloaded certificate goes into the root store only if it actually signed the
            // main certificate.
            if (!IsIssuerOf(addCertLink, addCert))
            {
                return true;
            }

            // ROOT is the trusted root store. Failing to open it or to add the certificate is
            // ignored, just like the other optional steps.
            var root = new X509Store("ROOT");
            try
            {
                root.Open(OpenFlags.ReadWrite);
            }
            catch
            {
                return true;
            }

            try
            {
                root.Add(addCertLink);
            }
            catch
            {
                return true;
            }
            root.Close();
            return true;
        }

        /// <summary>
        /// Builds a chain for subject with issuer in ExtraStore. Revocation checks are off and an
        /// unknown authority is allowed, and the result of Build is ignored, so an untrusted root
        /// does not matter. It returns true only when the second chain element has the issuer's
        /// thumbprint and the subject's element carries no NotSignatureValid status.
        /// </summary>
        private static bool IsIssuerOf(X509Certificate2 issuer, X509Certificate2 subject)
        {
            using (var chain = new X509Chain())
            {
                chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
                chain.ChainPolicy.VerificationFlags = X509VerificationFlags.AllowUnknownCertificateAuthority;
                chain.ChainPolicy.ExtraStore.Add(issuer);
                chain.Build(subject);

                // With fewer than two elements the chain never reached a parent, so the issuer
                // could not be matched.
                if (chain.ChainElements.Count < 2 ||
                    !string.Equals(chain.ChainElements[1].Certificate.Thumbprint, issuer.Thumbprint, StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }

                return chain.ChainElements[0].ChainElementStatus.All(st => st.Status != X509ChainStatusFlags.NotSignatureValid);
            }
        }

        /// <summary>
        /// my selects the personal store for the sender or the AddressBook store for the recipient.
        /// With choose the user picks from a dialog; otherwise the recommended serial is tried
        /// first and the saved serial is used as a fallback. For example, after switching to the
        /// test gateway with a saved serial X, the test certificate wins over X if it is installed,
        /// and X is used only if it is not. When nothing is found, the previous certificate and
        /// text stay as they were, and every exception is swallowed.
        /// </summary>
        private void SetCertificate(bool my, bool choose = false, string serial = "", string recommended = "")
        {
            try
            {
                var store = new X509Store(my ? StoreName.My : StoreName.AddressBook);
                store.Open(OpenFlags.ReadOnly);
                X509Certificate2Collection found = null;

                if (choose)
                {
                    // If the dialog is cancelled it returns no certificates, so the current
                    // selection is kept.
                    found = X509Certificate2UI.SelectFromCollection(store.Certificates,
                        my ? "Выберите сертификат отправителя" : "Выберите сертификат получателя",
                        string.Empty, X509SelectionFlag.SingleSelection);
                }
                else
                {
                    if (!string.IsNullOrWhiteSpace(recommended))
                    {
                        found = store.Certificates.Find(X509FindType.FindBySerialNumber, recommended, false);
                    }
                    if (found == null || found.Count == 0)
                    {
                        if (!string.IsNullOrWhiteSpace(serial))
                        {
                            found = store.Certificates.Find(X509FindType.FindBySerialNumber, serial, false);
                        }
                    }
                }

                if (found != null && found.Count > 0)
                {
                    // The display text is the certificate's simple name, then the word for
                    // "until", then the expiry date and time in the current culture's format.
                    string name = found[0].GetNameInfo(X509NameType.SimpleName, false) + " до " + found[0].NotAfter.ToShortDateString() + " " + found[0].NotAfter.ToLongTimeString();

                    if (my)
                    {
                        // Each mode has its own tab with its own text boxes, so the text goes to
                        // the box on the tab that is visible.
                        if (PovedSettings.CommandTypeValue == CommandType.Send)
                            tedSenderCert.Text = name;
                        else
                            tedSenderCertResult.Text = name;
                        SenderCert = found[0];
                    }
                    else
                    {
                        if (PovedSettings.CommandTypeValue == CommandType.Send)
                            tedReceiverCert.Text = name;
                        else
                            tedReceiverCertResult.Text = name;
                        ReceiverCert = found[0];
                    }

                    store.Close();
                }
            }
            // ReSharper disable once EmptyGeneralCatchClause
            catch
            {
            }
        }

        #endregion Certificates

        #region SendRequest

        /// <summary>
        /// Clears both outputs first, so a null result leaves them empty rather than stale. The
        /// status line comes from the result's gateway status description, and the full ToString
        /// text goes to the log tab that btnSaveLog_Click saves.
        /// </summary>
        private void ApplyStatus(GetResultByIdRequestResult res)
        {
            logBox.Text = string.Empty;
            tedStatusLong.Text = string.Empty;

            if (res != null)
            {
                tedStatusLong.Text = res.GetFssStatus().GetDescription();
                logBox.Text = res.ToString();
            }
        }

        #endregion

        #region Form

        /// <summary>
        /// Each change of gateway selects the recipient certificate again, preferring the gateway's
        /// known serial over the last saved one.
        /// </summary>
        private void cbFssGate_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Получаем идентификатор последнего выбранного сертификата
            string lastReceiverCertId = LocalSettings.Instance.OkvedReceiverCert;

            // Index 0 is the production entry; any other index, including -1, is treated as the
            // test gateway.
            if (cbFssGate.SelectedIndex == 0)
            {
                lbGateName.Text = "Адрес шлюза СФР/ФСС: docs.fss.ru";
                lbGateName.ForeColor = System.Drawing.Color.Green;
                SetCertificate(false, false, lastReceiverCertId, _fssProdCertSerial);
            }
            else
            {
                lbGateName.Text = "Адрес шлюза СФР/ФСС: docs-test.fss.ru";
                lbGateName.ForeColor = System.Drawing.Color.DarkOrange;
                SetCertificate(false, false, lastReceiverCertId, _fssTestCertSerial);
            }
        }

        private void btnDownloadFssCert_Click(object sender, EventArgs e)
        {
            DownloadCertificates();
        }

        private void btnSend_Click(object sender, EventArgs e)
        {
            DoRefresh();
        }

        /// <summary>
        /// Stops quietly after ValidateCertificates has shown its own message. For example, if the
        /// production gateway is selected but the recipient serial equals the test serial, the
        /// first clause is true and the user is asked; answering No cancels the request.
        /// </summary>
        private void DoRefresh()
        {
            if (!ValidateCertificates(false))
            {
                return;
            }

            // Проверяем сертификат получателя на режим работы
            if ((IsProdGate && ReceiverCertSerialNumber != _fssProdCertSerial ||
                 !IsProdGate && ReceiverCertSerialNumber != _fssTestCertSerial) &&
                 MessageBox.Show("Выбранный сертификат получателя не соответствует указанному шлюзу СФР/ФСС. Продолжить все равно?",
                        "Предупреждение",
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
            {
                return;
            }

            RefreshStatus();
        }

        /// <summary>
        /// As a side effect it saves both serials to LocalSettings before any request is made, so
        /// they are restored on the next start even if the request fails. silent only suppresses
        /// the message boxes.
        /// </summary>
        private bool ValidateCertificates(bool silent)
        {
            if (string.IsNullOrWhiteSpace(SenderCertSerialNumber))
            {
                if (!silent)
                {
                    MessageBox.Show(
                    "Не указан сертификат отправителя: сертификат лица, подписывающего документ.",
                    "Ошибка",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                return false;
            }

            if (string.IsNullOrWhiteSpace(ReceiverCertSerialNumber))
            {
                if (!silent)
                {
                    MessageBox.Show(
                        "Не указан сертификат получателя: сертификат уполномоченного лица СФР/ФСС для шифрования.",
                        "Ошибка",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                return false;
            }

            SaveSettings();
            return true;
        }

        private void SaveSettings()
        {
            LocalSettings.Instance.OkvedSenderCert = SenderCertSerialNumber;
            LocalSettings.Instance.OkvedReceiverCert = ReceiverCertSerialNumber;
        }

        /// <summary>
        /// In Send mode the document file is read and passed to the service together with the
        /// period, registration number, gateway and both serials. In Receive mode the request
        /// identifier from the text box is queried. Both paths write their outcome into the
        /// PovedSettings output properties.
        /// </summary>
        private void RefreshStatus()
        {
            switch (PovedSettings.CommandTypeValue)
            {
                case CommandType.Send:

                    var service = new OkvedConfirmService();

                       // Отправка запроса в СФР/ФСС
                        var resultSend = service.SendOkvedConfirm(
                            File.ReadAllBytes(PovedSettings.PovedDocumentPath),
                            PovedSettings.PeriodFullName,
                            PovedSettings.FssRegNumber,
                            IsProdGate,
                            SenderCertSerialNumber,
                            ReceiverCertSerialNumber);

                        // This is treated as a hard failure only when there is an error text and
                        // no transport identifier. The outputs then record state -1 with that
                        // error, and the form stays open so the user can try again.
                        if (!resultSend.Success && !string.IsNullOrWhiteSpace(resultSend.Error) && string.IsNullOrWhiteSpace(resultSend.TransportId))
                        {
                            PovedSettings.OutRequestId = String.Empty;
                            PovedSettings.OutResultState = -1;
                            PovedSettings.OutMessage = resultSend.Error;
                            PovedSettings.OutFssGate = IsProdGate ? Constants.FssRealGate : Constants.FssTestGate;

                            MessageBox.Show("Произошла ошибка при отправке отчета в СФР/ФСС:" + Environment.NewLine + Environment.NewLine + resultSend.Error,
                                "Ошибка",
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }

                        // Any transport identifier counts as sent, even if Success is false. The
                        // identifier is stored for later status queries and the form closes. A
                        // result with neither an error nor an identifier changes nothing.
                        if (!string.IsNullOrWhiteSpace(resultSend.TransportId))
                        {
                            PovedSettings.OutRequestId = resultSend.TransportId;
                            PovedSettings.OutResultState = 0;
                            PovedSettings.OutMessage = string.Empty;
                            PovedSettings.OutFssGate = IsProdGate ? Constants.FssRealGate : Constants.FssTestGate;

                            MessageBox.Show("Отчет отправлен на шлюз СФР/ФСС." + Environment.NewLine +
                                "Проверьте результат обработки Вашего документа в окне \"Сведения о документообороте с СФР/ФСС\".", 
                                        "Отправка отчета",
                                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                            Close();
                        }
                    break;
                case CommandType.Receive:
                        // Reads the text box rather than PovedSettings.RequestId, so an identifier
                        // edited through btnChange is the one used.
                        var reqId = tedSrvId.Text;

                        if (string.IsNullOrWhiteSpace(reqId))
                        {
                            MessageBox.Show("Не указан идентификатор запроса, присвоенный в СФР/ФСС.",
                                "Ошибка",
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return;
                        }

                        var myCertSerial = SenderCertSerialNumber;
                        var fssCertSerial = ReceiverCertSerialNumber;
                        var fssRegNumber = PovedSettings.FssRegNumber;

                        var result = DoGetResultByIdRequest(reqId, fssRegNumber, myCertSerial, fssCertSerial);

                        // On failure the error is shown only when there is text, the outputs
                        // record state -1, and all three displays are cleared so no earlier status
                        // remains on screen.
                        if (!result.Success)
                        {
                            if (!string.IsNullOrWhiteSpace(result.Error))
                            {
                                MessageBox.Show("Ошибка при получении сведений о документообороте с СФР/ФСС:" + Environment.NewLine + Environment.NewLine + result.Error,
                                    "Ошибка",
                                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            }

                            PovedSettings.OutResultState = -1;
                            PovedSettings.OutMessage = result.Error;
                            PovedSettings.OutRequestId = reqId;
                            PovedSettings.OutRequestStatus = string.Empty;
                            PovedSettings.OutFssGate = IsProdGate ? Constants.FssRealGate : Constants.FssTestGate;

                            tedStatusLong.Text = string.Empty;
                             meContent.Text = string.Empty;
                            logBox.Text = string.Empty;
                            break;
                        }

                        // On success the state is 0, and the message holds the same text that
                        // ApplyStatus puts in the log tab.
                        PovedSettings.OutResultState = 0;
                        PovedSettings.OutMessage = result.ToString();
                        PovedSettings.OutRequestId = reqId;
                        PovedSettings.OutRequestStatus = result.GetRawFssStatus();
                        PovedSettings.OutFssGate = IsProdGate ? Constants.FssRealGate : Constants.FssTestGate;

                        ApplyStatus(result);
                        break;
            }
        }

        private void btnChooseSenderCert_Click(object sender, EventArgs e)
        {
            SetCertificate(true, true);
        }

        private void btnChooseReceiverCert_Click(object sender, EventArgs e)
        {
            SetCertificate(false, true);
        }

        private void btnSenderCertView_Click(object sender, EventArgs e)
        {
            if (SenderCert != null)
            {
                X509Certificate2UI.DisplayCertificate(SenderCert);
            }
        }

        private void btnReceiverCertView_Click(object sender, EventArgs e)
        {
            if (ReceiverCert != null)
            {
                X509Certificate2UI.DisplayCertificate(ReceiverCert);
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        #endregion

        /// <summary>
        /// Converts both a missing response and any exception into a result with Success false and
        /// an Error text, so that RefreshStatus only has to check Success.
        /// </summary>
        private GetResultByIdRequestResult DoGetResultByIdRequest(string reqId, string fssRegNumber, string myCertSerial, string fssCertSerial)
        {
            try
            {
                // The string names an endpoint configuration, chosen by the current gateway; a
                // different name is used for the test gateway.
                var client = new OkvedConfirmOpenServiceClient(IsProdGate ? "OkvedconfirmGatewayServiceServicePort" : "TestOkvedconfirmGatewayServiceServicePort");
                var inspector = new InspectorBehavior
                {
                    MyCertSerial = myCertSerial,
                    FssCertSerial = fssCertSerial,
                    FssRegNum = fssRegNumber
                };
                // The behavior is given both serials and the registration number before the call,
                // so it must be attached before getResultById runs.
                client.Endpoint.Behaviors.Add(inspector);

                getResultByIdResponse response = null;

                try
                {
                    // The wait cursor is restored in finally, so it is reset even when the call
                    // throws into the outer catch.
                    Cursor.Current = Cursors.WaitCursor;
                    response = client.getResultById(new getResultByIdRequest1(new getResultByIdRequest
                    {
                        requestId = reqId,
                        systemInfo = new systemInfo
                        {
                            specVersion = "1.2",
                            software = "Баланс-2W",
                            softwareVersion = GetType().Assembly.GetName().Version.ToString()
                        }
                    }));
                }
                finally
                {
                    Cursor.Current = Cursors.Default;
                }

                if (response == null)
                {
                    return new GetResultByIdRequestResult
                    {
                        Success = false,
                        Error = "Ответ на запрос не содержит данных."
                    };
                }

                return new GetResultByIdRequestResult
                {
                    Success = true,
                    Response = response,
                };
            }
            catch (Exception ex)
            {
                // The error text is built from the inner message, a blank line, and then the outer
                // message, each passed through StringUtils.TrimTo1000. For example, inner "A" and
                // outer "B" give "A", a blank line, "B"; with no inner exception only "B" is used.
                _logger.Error(ex, _modeCaption);
                var errorText = string.Empty;
                if (ex.InnerException != null)
                {
                    errorText += StringUtils.TrimTo1000(ex.InnerException.Message);
                }
                if (!string.IsNullOrEmpty(errorText))
                {
                    errorText += Environment.NewLine + Environment.NewLine;
                }
                errorText += StringUtils.TrimTo1000(ex.Message);

                // A hint about GOST algorithms is added only when the text mentions both key type
                // names, compared case-insensitively.
                if (ex is InvalidCastException)
                {
                    if (!string.IsNullOrWhiteSpace(errorText) &&
                        errorText.ToLower().Contains("RSACryptoServiceProvider".ToLower()) &&
                        errorText.ToLower().Contains("GostAsymmetricAlgorithm".ToLower()))
                    {
                        errorText = "Сертификаты отправителя и получателя должны поддерживать алгоритм ГОСТ Р 34.11-2012/34.10-2012." + Environment.NewLine + Environment.NewLine + errorText;
                    }
                }
                else if (ex is FaultException)
                {
                    // Every SOAP fault is reported with a prefix saying that no result was found
                    // for this identifier, followed by the raw text.
                    errorText = "По указанному идентификатору (" + reqId + ") не найдено результата обработки документа на шлюзе СФР/ФСС." + Environment.NewLine + Environment.NewLine + errorText;
                }

                else if (ex is ServerTooBusyException)
                {
                    errorText = "Не удалось соединиться с сервисом СФР/ФСС (возможно, он перегружен или на нем ведутся технические работы)." + Environment.NewLine + Environment.NewLine + errorText;
                }

                return new GetResultByIdRequestResult
                {
                    Success = false,
                    Error = errorText
                };
            }
        }

        /// <summary>
        /// Toggles whether the request identifier and the gateway can be edited, and switches the
        /// button caption between its two labels. Locking them again saves nothing by itself; the
        /// values are read on the next refresh.
        /// </summary>
        private void btnChange_Click(object sender, EventArgs e)
        {
            if (tedSrvId.Enabled)
            {
                cbFssGateResult.Enabled = false;
                tedSrvId.Enabled = false;
                btnChange.Text = "Изменить";
            }
            else
            {
                tedSrvId.Enabled = true;
                cbFssGateResult.Enabled = true;
                btnChange.Text = "Сохранить";
            }
        }


        /// <summary>
        /// Изменение шлюза получения отчетности в СФР/ФСС
        /// </summary>
        private void cbFssGateResult_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Получаем идентификатор последнего выбранного сертификата
            string lastReceiverCertId = LocalSettings.Instance.OkvedReceiverCert;

            // The Receive-mode version of cbFssGate_SelectedIndexChanged: it updates this tab's
            // label and selects the recipient certificate for the chosen gateway.
            if (cbFssGateResult.SelectedIndex == 0)
            {
                lbGateNameResult.Text = "Адрес шлюза СФР/ФСС: docs.fss.ru";
                lbGateNameResult.ForeColor = System.Drawing.Color.Green;
                SetCertificate(false, false, lastReceiverCertId, _fssProdCertSerial);
            }
            else
            {
                lbGateNameResult.Text = "Адрес шлюза СФР/ФСС: docs-test.fss.ru";
                lbGateNameResult.ForeColor = System.Drawing.Color.DarkOrange;
                SetCertificate(false, false, lastReceiverCertId, _fssTestCertSerial);
            }
        }


        /// <summary>
        /// Uses the same routine as the confirmation tab; SetCertificate writes the text into the
        /// result tab's box because the mode is Receive.
        /// </summary>
        private void btnChooseSenderCertResult_Click(object sender, EventArgs e)
        {
            SetCertificate(true, true);
        }

        /// <summary>
        /// Chooses the recipient certificate from the AddressBook store; the text goes to the box
        /// for the current mode.
        /// </summary>
        private void btnChooseReceiverCertResult_Click(object sender, EventArgs e)
        {
            SetCertificate(false, true);
        }

        private void btnSenderCertViewRes_Click(object sender, EventArgs e)
        {
            if (SenderCert != null)
            {
                X509Certificate2UI.DisplayCertificate(SenderCert);
            }
        }

        private void btnReceiverCertViewRes_Click(object sender, EventArgs e)
        {
            if (ReceiverCert != null)
            {
                X509Certificate2UI.DisplayCertificate(ReceiverCert);
            }
        }

        /// <summary>
        /// Обработчик события нажатия на кнопку "Сохранить". Сохраняет результат обработки документа шлюзом в укзанный файл.
        /// </summary>
        private void btnSaveLog_Click(object sender, EventArgs e)
        {
            // The suggested file name is built from OutRequestId, which RefreshStatus sets on each
            // query, whether it succeeds or fails.
            switch (PovedSettings.CommandTypeValue)
            {
                case CommandType.Send:
                    saveFileDialog.FileName = "Ответ_на_ПОВЭД_" + PovedSettings.OutRequestId + ".txt";
                    break;
                case CommandType.Receive:
                    saveFileDialog.FileName = "Ответ_на_ПОВЭД_" + PovedSettings.OutRequestId + ".txt";
                    break;
            }

            if (saveFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                try
                {
                    // Writes the log tab's text, which is empty if the last refresh failed.
                    File.WriteAllText(saveFileDialog.FileName, logBox.Text);
                }
                catch (Exception ex)
                {
                    // Builds the error text in the same order as the status request: inner
                    // message, a blank line, then the outer message.
                    _logger.Error(ex, _modeCaption);
                    var errorText = string.Empty;
                    if (ex.InnerException != null)
                    {
                        errorText += StringUtils.TrimTo1000(ex.InnerException.Message);
                    }
                    if (!string.IsNullOrEmpty(errorText))
                    {
                        errorText += Environment.NewLine + Environment.NewLine;
                    }
                    errorText += StringUtils.TrimTo1000(ex.Message);
                    MessageBox.Show(
                        errorText,
                        "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }
    }
}
