using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;
using Xunit;

namespace CytaBex.Tests
{
    /// <summary>
    /// The document operations, run as the calling program runs CytaBex.exe, on a data folder made from the seed:
    /// ООО "Ромашка" (box A, user ivanov) sends to АО "Василёк" (box B, user petrova). Signing uses the test
    /// certificate of stubs/Diadoc.Api/make-test-cert.sh.
    /// </summary>
    public class DocumentTests
    {
        const string OrgA = "11111111-0000-4000-8000-000000000001", OrgB = "11111111-0000-4000-8000-000000000003";
        const string BoxA = OrgA + "@diadoc.test", BoxB = OrgB + "@diadoc.test";
        const string Store = "22222222-0000-4000-8000-000000000011", Acceptance = "22222222-0000-4000-8000-000000000012";

        readonly string data = CytaBexRun.NewDataFolder();
        readonly string files = Path.Combine(Path.GetTempPath(), "cytabex-files-" + Guid.NewGuid().ToString("N"));
        readonly string tokenA, tokenB, thumbprint;

        public DocumentTests()
        {
            Directory.CreateDirectory(files);
            tokenA = Tag(Run("oper_id", "auth_loginpassw", "login", "ivanov@romashka.test", "password", "Romashka-2024"), "AUTHTOKEN");
            tokenB = Tag(Run("oper_id", "auth_loginpassw", "login", "petrova@vasilek.test", "password", "Vasilek-2024"), "AUTHTOKEN");
            thumbprint = TestThumbprint() ?? MakeTestCertificate();
        }

        static string TestThumbprint()
        {
            var store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadOnly);
            var cert = store.Certificates.Cast<X509Certificate2>().FirstOrDefault(c => c.Subject.Contains("CN=Иванов Иван Иванович"));
            store.Close();
            return cert == null ? null : cert.Thumbprint;
        }

        /// <summary>Runs stubs/Diadoc.Api/make-test-cert.sh, as the README says, when the store lacks the certificate.</summary>
        static string MakeTestCertificate()
        {
            var dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!System.IO.File.Exists(Path.Combine(dir, "stubs/Diadoc.Api/make-test-cert.sh")))
                dir = Path.GetDirectoryName(dir.TrimEnd('/'));
            using (var p = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("bash", "stubs/Diadoc.Api/make-test-cert.sh")
                { WorkingDirectory = dir, UseShellExecute = false }))
                p.WaitForExit();
            return TestThumbprint();
        }

        string Run(params string[] nameValues)
        {
            return CytaBexRun.Run(new[] { "client_id", "test", "url", data, "hwnd_busy", "" }.Concat(nameValues).ToArray());
        }

        /// <summary>Runs with these parameters, the later of a name replacing the earlier.</summary>
        string Run(Dictionary<string, string> defaults, string[] changes)
        {
            var p = new Dictionary<string, string>(defaults);
            for (int i = 0; i < changes.Length; i += 2)
                p[changes[i]] = changes[i + 1];
            return Run(p.SelectMany(kv => new[] { kv.Key, kv.Value }).ToArray());
        }

        string File(string name, string text)
        {
            var path = Path.Combine(files, name);
            System.IO.File.WriteAllText(path, text);
            return path;
        }

        /// <summary>A formalized document of the layout the stand-in reads: number, date, total, function.</summary>
        string Xml(string id, string function = "", string body = "")
        {
            return File(id + ".xml", "<?xml version=\"1.0\" encoding=\"utf-8\"?><Файл ИдФайл=\"" + id + "\"><Документ Функция=\"" + function
                + "\"><СвСчФакт НомерСчФ=\"15\" ДатаСчФ=\"01.12.2026\"/>" + body + "<ТаблСчФакт><ВсегоОпл СтТовУчНалВсего=\"1200.00\"/></ТаблСчФакт></Документ></Файл>");
        }

        static Dictionary<string, string> Doc(string prefix, string suffix, string docType, string file)
        {
            var d = new Dictionary<string, string> { { "doc_type", docType }, { "comment", "к документу" }, { "need_recip_sign", "true" },
                { "doc_date", "10.12.2026" }, { "doc_num", "N-1" }, { "total", "100.50" }, { "file_to_send", file }, { "vat", "20" },
                { "init_doc_message_id", "" }, { "init_doc_entity_id", "" }, { "grounds", "" }, { "cntr_doc_num", "" }, { "cntr_doc_date", "" },
                { "cntr_type", "" }, { "cntr_price", "" }, { "function_type", "" } };
            return d.ToDictionary(kv => prefix + kv.Key + suffix, kv => kv.Value);
        }

        string Send(string docType, string file, params string[] changes)
        {
            var p = Doc("", "", docType, file);
            foreach (var kv in new Dictionary<string, string> { { "oper_id", "send_file" }, { "token_auth", tokenA }, { "from_box_id", BoxA },
                { "to_box_id", BoxB }, { "to_dep_id", "" }, { "from_dep_id", "" }, { "thumbprint", thumbprint } })
                p.Add(kv.Key, kv.Value);
            return Run(p, changes);
        }

        string Documents(bool inbox, params string[] more)
        {
            return Run(new[] { "oper_id", "get_documents", "token_auth", inbox ? tokenB : tokenA, "from_box_id", inbox ? BoxB : BoxA,
                "type_oper", "Any", "contr_agent_box_id", "" }.Concat(more).ToArray());
        }

        /// <summary>Runs a reply of box B to a document of A's with these parameters.</summary>
        string Reply(string operId, string messageId, string entityId, params string[] more)
        {
            return Run(new[] { "oper_id", operId, "token_auth", tokenB, "from_box_id", BoxB, "message_id", messageId, "entity_id", entityId,
                "thumbprint", thumbprint }.Concat(more).ToArray());
        }

        static string Tag(string xml, string name)
        {
            return Tags(xml, name).FirstOrDefault();
        }

        static string[] Tags(string xml, string name)
        {
            Assert.NotNull(xml);
            return Regex.Matches(xml, "<" + name + ">(.*?)</" + name + ">", RegexOptions.Singleline).Cast<Match>().Select(m => m.Groups[1].Value.Trim()).ToArray();
        }

        [Fact]
        public void SendFile_ShowsInGetDocumentsOfBothBoxes()
        {
            var sent = Send("Nonformalized", File("акт сверки.txt", "текст документа"));
            var messageId = Tag(sent, "MESSAGEID");
            Assert.NotNull(messageId);

            var outbox = Documents(false);
            var inbox = Documents(true);
            Assert.Equal(new[] { messageId }, Tags(outbox, "MESSAGEID"));
            Assert.Equal(new[] { messageId }, Tags(inbox, "MESSAGEID"));
            Assert.Equal(Tag(outbox, "ENTITYID"), Tag(inbox, "ENTITYID"));
            Assert.Equal(new[] { "акт сверки.txt", "N-1", "10.12.2026", "Nonformalized" },
                new[] { Tag(inbox, "FILENAME"), Tag(inbox, "DOCNUMBER"), Tag(inbox, "DOCDATE"), Tag(inbox, "DOCTYPE") });
            Assert.Equal("OutboundWaitingForRecipientSignature", Tag(outbox, "STATUS"));
            Assert.Equal("InboundWaitingForRecipientSignature", Tag(inbox, "STATUS"));
            Assert.Equal("АО \"Василёк\"", Tag(outbox, "AGENTNAME"));
            Assert.Equal(BoxA, Tag(inbox, "COUNTERAGENTBOXID"));
            Assert.Empty(Tags(Run("oper_id", "get_documents", "token_auth", tokenA, "from_box_id", BoxA, "type_oper", "Any.Inbound", "contr_agent_box_id", ""), "MESSAGEID"));
            Assert.Empty(Tags(Documents(false, "date_beg", "20200101", "date_end", "20201231"), "MESSAGEID"));
            Assert.Equal(new[] { messageId }, Tags(Documents(false, "date_beg", DateTime.Today.ToString("yyyyMMdd"), "date_end", DateTime.Today.ToString("yyyyMMdd")), "MESSAGEID"));
            Assert.Empty(Tags(Run("oper_id", "get_documents", "token_auth", tokenA, "from_box_id", BoxA, "type_oper", "Any",
                "contr_agent_box_id", "11111111-0000-4000-8000-000000000004@diadoc.test"), "MESSAGEID"));
        }

        [Theory]
        [InlineData("sign_send_docs")]
        [InlineData("get_ini_file")]
        public void SignSendDocs_RecipientSignatureShowsInStatus(string operId)
        {
            Send("Nonformalized", File("a.txt", "первый"));
            Send("Nonformalized", File("b.txt", "второй"));
            var inbox = Documents(true);
            var signed = Reply(operId, string.Join(";", Tags(inbox, "MESSAGEID")), string.Join(";", Tags(inbox, "ENTITYID")));

            Assert.Equal(Tags(inbox, "MESSAGEID")[1], Tag(signed, "MESSAGEID"));
            Assert.Equal(new[] { "OutboundWithRecipientSignature", "OutboundWithRecipientSignature" }, Tags(Documents(false), "STATUS"));
            var message = Run("oper_id", "get_message", "token_auth", tokenA, "from_box_id", BoxA, "message_id", Tag(signed, "MESSAGEID"), "entity_id", "");
            Assert.Equal(new[] { "Nonformalized", "Signature", "Signature" }, Tags(message, "ATTACHMENTTYPE"));
        }

        [Fact]
        public void RejectionAndRevocationRequest_ShowInFollowingReads()
        {
            Send("Nonformalized", File("a.txt", "договор"));
            var inbox = Documents(true);
            string messageId = Tag(inbox, "MESSAGEID"), entityId = Tag(inbox, "ENTITYID");

            var rejected = Reply("requested_signature_rejection", messageId, entityId, "attachment_id", entityId, "error_msg", "Не та редакция");
            Assert.StartsWith("SignatureRejection_", Tag(rejected, "FILENAME"));
            Assert.Equal("OutboundRecipientSignatureRequestRejected", Tag(Documents(false), "STATUS"));

            var revoked = Run("oper_id", "revocation_request", "token_auth", tokenA, "from_box_id", BoxA, "message_id", messageId,
                "attachment_id", entityId, "entity_id", entityId, "error_msg", "Отзываем", "thumbprint", thumbprint);
            Assert.Equal(messageId, Tag(revoked, "MESSAGEID"));
            Assert.Equal("RevocationIsRequestedByMe", Tag(Documents(false), "REVOCATIONSTATUS"));
            Assert.Equal("RequestsMyRevocation", Tag(Documents(true), "REVOCATIONSTATUS"));
            // A second request on the same document is refused.
            Assert.Null(Tag(Run("oper_id", "revocation_request", "token_auth", tokenA, "from_box_id", BoxA, "message_id", messageId,
                "attachment_id", entityId, "entity_id", entityId, "error_msg", "Ещё раз", "thumbprint", thumbprint), "MESSAGEID"));
        }

        [Fact]
        public void Invoice_SellerAndBuyerReceiptsAnswerTheServicesConfirmations()
        {
            var sent = Send("Invoice", Xml("ON_SCHF_1", "СЧФ"));
            string messageId = Tag(sent, "MESSAGEID"), entityId = Tag(sent, "ENTITYID");
            Assert.Equal(messageId, Tag(sent, "MESSAGEID2"));
            Assert.Equal(new[] { "ON_SCHF_1.xml", "15", "01.12.2026", "1200.00", "OutboundNotFinished" },
                new[] { "FILENAME", "DOCNUMBER", "DOCDATE", "SUMMA", "STATUS" }.Select(t => Tag(Documents(false), t)));

            var args = new[] { "oper_id", "invoice_document_receipt", "token_auth", tokenB, "to_box_id", BoxB, "message_id", messageId,
                "entity_id", entityId, "thumbprint", thumbprint };
            var first = Run(args);
            Assert.Null(Tag(first, "FILENAME1"));
            Assert.NotNull(Tag(first, "FILENAME2"));
            Assert.NotNull(Tag(first, "FILENAME3")); // the confirmation that the buyer's receipt brought
            var second = Run(args);
            Assert.Equal(new string[0], new[] { "FILENAME1", "FILENAME3" }.Select(t => Tag(second, t)).Where(v => v != null));
            Assert.Equal("OutboundFinished", Tag(Documents(false), "STATUS"));

            var buyerView = Run("oper_id", "get_message", "token_auth", tokenB, "org_id", OrgB, "message_id", messageId, "entity_id", entityId);
            Assert.Equal(1, Tags(buyerView, "ATTACHMENTTYPE").Count(t => t == "InvoiceConfirmation"));
            Assert.Equal(3, Tags(buyerView, "ATTACHMENTTYPE").Count(t => t == "InvoiceReceipt"));
        }

        [Fact]
        public void UtdInvoiceAndBasic_ReceiptThenBuyerTitle()
        {
            var sent = Send("UniversalTransferDocument", Xml("ON_NSCHFDOPPR_1", "СЧФДОП"), "function_type", "InvoiceBasic");
            Assert.Equal(Tag(sent, "MESSAGEID"), Tag(sent, "MESSAGEID2"));
            Assert.Equal("OutboundWaitingForRecipientSignature", Tag(Documents(false), "STATUS"));
            Assert.Equal("СЧФДОП", Tag(Documents(false), "FUNCTYPE"));

            var title = Reply("sign_send_upd_dop_buyer", Tag(sent, "MESSAGEID"), Tag(sent, "ENTITYID"), BuyerTitle("function_type", "invoice_basic"));
            Assert.Equal(Tag(sent, "MESSAGEID"), Tag(title, "MESSAGEID"));
            Assert.Equal("OutboundWithRecipientSignature", Tag(Documents(false), "STATUS"));
        }

        static string[] BuyerTitle(params string[] more)
        {
            return new[] { "signer_type", "1", "signer_powers", "2", "signer_status", "1", "job", "Директор", "firstname", "Анна",
                "surname", "Петрова", "patronymic", "Сергеевна", "inn", "7803456789", "registration_certificate", "",
                "signer_organization_name", "АО Василёк", "signer_info", "", "signer_powers_base", "Устав", "signer_org_powers_base", "",
                "document_creator", "Петрова А.С.", "osnov", "Устав", "document_creator_base", "Устав", "operation_code", "1",
                "operation_type", "1", "operation_content", "Приняты без претензий", "date_str", "11.12.2026", "accept_date", "11.12.2026",
                "created_thing_acceptdate", "", "created_thinginfo", "", "receipt_date", "11.12.2026", "signature_date", "11.12.2026",
                "inform", "", "pretense", "нет", "cert_job", "Кладовщик", "cert_firstname", "Анна", "cert_surname", "Петрова",
                "cert_patronymic", "Сергеевна" }.Concat(more).ToArray();
        }

        [Theory]
        [InlineData("XmlTorg12", "sign_send_torg12_buyer", "sign_send_act_buyer")]
        [InlineData("XmlTorg12", "sign_send_torg12_buyer_old", "sign_send_act_buyer_old")]
        [InlineData("XmlAcceptanceCertificate", "sign_send_act_buyer", "sign_send_torg12_buyer")]
        [InlineData("XmlAcceptanceCertificate", "sign_send_act_buyer_old", "sign_send_torg12_buyer_old")]
        public void BuyerTitle_SignedForItsOwnDocumentTypeOnly(string docType, string operId, string otherOperId)
        {
            var sent = Send(docType, Xml("ON_" + docType));
            string messageId = Tag(sent, "MESSAGEID"), entityId = Tag(Documents(true), "ENTITYID");

            Assert.Contains("ERROR", Reply(otherOperId, messageId, entityId, BuyerTitle()));
            Assert.Equal("OutboundWaitingForRecipientSignature", Tag(Documents(false), "STATUS"));
            Assert.Equal(messageId, Tag(Reply(operId, messageId, entityId, BuyerTitle()), "MESSAGEID"));
            Assert.Equal("OutboundWithRecipientSignature", Tag(Documents(false), "STATUS"));
            var title = Unzip(messageId, entityId, "true").Single(f => f.Contains("BuyerTitle") && f.EndsWith(".xml"));
            Assert.Contains("Surname=\"Петрова\"", System.IO.File.ReadAllText(title));
        }

        /// <summary>Runs download_file_zip for box A and gives the files of the zip it wrote, by name.</summary>
        string[] Unzip(string messageId, string entityId, string fullDocflow)
        {
            var zip = Path.Combine(files, Guid.NewGuid().ToString("N") + ".zip");
            var result = Run("oper_id", "download_file_zip", "token_auth", tokenA, "from_box_id", BoxA, "message_id", messageId,
                "document_id", entityId, "full_docflow", fullDocflow, "save_to_file", zip);
            Assert.Equal(zip, Tag(result, "SAVETOFILE"));
            ZipFile.ExtractToDirectory(zip, zip + ".d");
            return Directory.GetFiles(zip + ".d").OrderBy(f => f, StringComparer.Ordinal).ToArray();
        }

        [Fact]
        public void SendFile2AndSendPachka_FindTheBoxesOfTheOrganizations()
        {
            var sent = Run(Doc("", "", "Torg12", File("торг12.pdf", "%PDF торг")), new[] { "oper_id", "send_file2", "token_auth", tokenA,
                "org_id", OrgA, "contr_agent_id", OrgB, "to_dep_id", "", "from_dep_id", "", "thumbprint", thumbprint, "need_recip_sign", "false" });
            Assert.NotNull(Tag(sent, "MESSAGEID"));

            var pachka = Doc("", "_0_0", "Nonformalized", File("письмо.txt", "письмо"))
                .Concat(Doc("", "_0_1", "Invoice", Xml("ON_SCHF_2", "СЧФ"))).ToDictionary(kv => kv.Key, kv => kv.Value);
            var result = Run(pachka, new[] { "oper_id", "send_pachka", "token_auth", tokenA, "org_id", OrgA, "contr_agent_count", "1",
                "contr_agent_0", OrgB, "doc_count_agent_0", "2", "thumbprint", thumbprint });
            var inbox = Documents(true);
            Assert.Equal(Tag(result, "MESSAGEID_0"), Tags(inbox, "MESSAGEID")[1]);
            Assert.Equal(Tags(inbox, "ENTITYID").Skip(1), new[] { Tag(result, "ENTITYID_0_0"), Tag(result, "ENTITYID_0_1") });
            Assert.Equal(new[] { "Torg12", "Nonformalized", "Invoice" }, Tags(inbox, "DOCTYPE"));
            Assert.Equal(new[] { "100.50", "", "1200.00" }, Tags(inbox, "SUMMA"));
            // The seller's receipt answered the confirmation; the invoice waits for the buyer's.
            Assert.Equal("InboundNotFinished", Tags(inbox, "STATUS")[2]);
        }

        [Fact]
        public void GetDocuments_PagesBeyondOneHundred()
        {
            var pachka = Enumerable.Range(0, 101).SelectMany(j => Doc("", "_0_" + j, "Nonformalized", File(j + ".txt", "№" + j)))
                .ToDictionary(kv => kv.Key, kv => kv.Value);
            Run(pachka, new[] { "oper_id", "send_pachka", "token_auth", tokenA, "org_id", OrgA, "contr_agent_count", "1",
                "contr_agent_0", OrgB, "doc_count_agent_0", "101", "thumbprint", "" });
            var names = Tags(Documents(true), "FILENAME");
            Assert.Equal(Enumerable.Range(0, 101).Select(j => j + ".txt"), names);
        }

        [Fact]
        public void DeleteDoc_IsDeletedFilterShowsItInTheDeletingBoxOnly()
        {
            Send("Nonformalized", File("a.txt", "оставить"));
            Send("Nonformalized", File("b.txt", "удалить"));
            var outbox = Documents(false);
            var deleted = Run("oper_id", "delete_doc", "token_auth", tokenA, "from_box_id", BoxA, "message_id", Tags(outbox, "MESSAGEID")[1],
                "document_id", Tags(outbox, "ENTITYID")[1]);
            Assert.Equal("TRUE", Tag(deleted, "RESULT"));

            Assert.Equal(new[] { "b.txt" }, Tags(Documents(false, "is_deleted", "true"), "FILENAME"));
            Assert.Equal(new[] { "a.txt" }, Tags(Documents(false, "is_deleted", "false"), "FILENAME"));
            Assert.Equal(new[] { "a.txt", "b.txt" }, Tags(Documents(false), "FILENAME"));
            Assert.Empty(Tags(Documents(true, "is_deleted", "true"), "FILENAME"));
        }

        [Fact]
        public void ViewDocAndDownloadZip_WriteTheStoredDocumentAndItsDocflow()
        {
            var big = new string('я', 300000); // 600 000 bytes: the program puts it on the shelf first
            var sent = Send("Nonformalized", File("отчёт.txt", big));
            string messageId = Tag(sent, "MESSAGEID"), entityId = Tag(Documents(true), "ENTITYID");
            Reply("sign_send_docs", messageId, entityId);
            Run("oper_id", "revocation_request", "token_auth", tokenA, "from_box_id", BoxA, "message_id", messageId, "attachment_id", entityId,
                "entity_id", entityId, "error_msg", "Отзываем", "thumbprint", thumbprint);

            var view = Path.Combine(files, "view.txt");
            var viewed = Run("oper_id", "view_doc", "token_auth", tokenB, "from_box_id", BoxB, "message_id", messageId, "document_id", entityId,
                "save_to_file", view);
            Assert.Equal(new[] { view, "text/plain" }, new[] { Tag(viewed, "SAVETOFILE"), Tag(viewed, "CONTENTTYPE") });
            Assert.Equal(big, System.IO.File.ReadAllText(view));

            var own = new[] { "1_отчёт.txt.sgn", "отчёт.txt", "отчёт.txt.sgn" };
            Assert.Equal(own, Unzip(messageId, entityId, "false").Select(Path.GetFileName));
            var full = Unzip(messageId, entityId, "true").Select(Path.GetFileName).ToArray();
            Assert.Equal(own, full.Where(f => !f.StartsWith("RevocationRequest_")));
            Assert.Equal(2, full.Count(f => f.StartsWith("RevocationRequest_"))); // the request and its signature
        }

        [Fact]
        public void GetDocuments_DepartmentFilterTakesSubdepartmentsAndNamesTheDepartment()
        {
            foreach (var dep in new[] { Store, Acceptance, "" })
                Run(Doc("", "", "Nonformalized", File("to" + dep + ".txt", dep)), new[] { "oper_id", "send_file", "token_auth", tokenB,
                    "from_box_id", BoxB, "to_box_id", BoxA, "to_dep_id", dep, "from_dep_id", "", "thumbprint", "" });

            var store = Documents(false, "dep_id", Store);
            Assert.Equal(new[] { Store, Acceptance }, Tags(store, "DEPID"));
            Assert.Equal(new[] { "СКЛ Склад", "ОП Отдел приёмки" }, Tags(store, "DEPNAME"));
            Assert.Equal(new[] { Acceptance }, Tags(Documents(false, "dep_id", Acceptance), "DEPID"));
            Assert.Equal(3, Tags(Documents(false), "MESSAGEID").Length);
        }
    }
}
