using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml;
using Xunit;

namespace CytaBex.Tests
{
    /// <summary>
    /// Sign-in, organizations and counteragents, run as the calling program runs CytaBex.exe, over a data folder
    /// that the Diadoc stand-in seeds from stubs/Diadoc.Api/diadoc-seed.xml.
    /// </summary>
    public class AuthAndOrganizationsTests
    {
        const string Romashka = "11111111-0000-4000-8000-000000000001";
        const string Vasilek = "11111111-0000-4000-8000-000000000003";
        const string Lutik = "11111111-0000-4000-8000-000000000004";
        const string Kolokolchikov = "11111111-0000-4000-8000-000000000005";

        readonly string data = CytaBexRun.NewDataFolder();

        XmlDocument Run(params string[] nameValues)
        {
            string text = CytaBexRun.Run(new[] { "client_id", "test", "url", data }.Concat(nameValues).ToArray());
            Assert.NotNull(text);
            var doc = new XmlDocument();
            doc.LoadXml(text);
            return doc;
        }

        string Token()
        {
            return Run("oper_id", "auth_loginpassw", "login", "ivanov@romashka.test", "password", "Romashka-2024")
                .SelectSingleNode("//AUTHTOKEN").InnerText;
        }

        static string[] Values(XmlDocument doc, string name)
        {
            return doc.SelectNodes("/RECORDS/RECORD/" + name).Cast<XmlNode>().Select(n => n.InnerText.Trim()).ToArray();
        }

        /// <summary>Counteragents of ООО "Ромашка" as "orgId=status".</summary>
        string[] Counteragents(string token)
        {
            XmlDocument doc = Run("oper_id", "get_counter_agents", "token_auth", token, "org_id", Romashka, "hwnd_busy", "");
            return Values(doc, "ORGID").Zip(Values(doc, "STATUS"), (id, status) => id + "=" + status).ToArray();
        }

        /// <summary>Puts the test certificate (with its private key) into Mono's store, as the README says.</summary>
        static void MakeTestCertificate()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "stubs/Diadoc.Api/make-test-cert.sh")))
            {
                dir = Path.GetDirectoryName(dir.TrimEnd('/'));
            }
            using (var p = Process.Start(new ProcessStartInfo("bash", "stubs/Diadoc.Api/make-test-cert.sh") { WorkingDirectory = dir, UseShellExecute = false }))
            {
                p.WaitForExit();
            }
        }

        [Fact]
        public void AuthLoginPassword_GivesTokenAndUserNames()
        {
            XmlDocument doc = Run("oper_id", "auth_loginpassw", "login", "ivanov@romashka.test", "password", "Romashka-2024");
            Assert.Matches("^[0-9a-f]{32}$", Values(doc, "AUTHTOKEN").Single());
            Assert.Equal(new[] { "Иванов", "Иван", "Иванович" },
                new[] { Values(doc, "LASTNAME")[0], Values(doc, "FIRSTNAME")[0], Values(doc, "MIDLLENAME")[0] });
        }

        [Fact]
        public void PersonalCertificatesAndAuthSert_CertificateSignInOpensMyOrganizations()
        {
            MakeTestCertificate();
            XmlNode cert = Run("oper_id", "get_personal_certificates").SelectSingleNode("/RECORDS/RECORD[INN='7701234567']");
            Assert.Equal("true", cert["ISDIADOC"].InnerText);
            Assert.Contains("CN=Иванов Иван Иванович", cert["SUBJECT"].InnerText);

            string token = Values(Run("oper_id", "auth_sert", "thumbprint", cert["THUMBPRINT"].InnerText), "AUTHTOKEN").Single();
            Assert.Equal(new[] { Romashka, "11111111-0000-4000-8000-000000000002" },
                Values(Run("oper_id", "get_my_organizations", "token_auth", token), "ORGID"));
        }

        [Fact]
        public void GetMyOrganizations_ListsTheUsersOrganizationsWithBoxes()
        {
            XmlDocument doc = Run("oper_id", "get_my_organizations", "token_auth", Token());
            Assert.Equal(new[] { "7701234567", "7702345678" }, Values(doc, "INN"));
            Assert.Equal(new[] { "ООО \"Ромашка\"", "ООО \"Ромашка-Сервис\"" }, Values(doc, "NAME"));
            Assert.Equal(Romashka + "@diadoc.test", Values(doc, "BOXSID")[0]);
        }

        [Fact]
        public void GetDepartaments_GivesOrganizationThenItsDepartments()
        {
            XmlDocument doc = Run("oper_id", "get_departaments", "token_auth", Token(), "org_id", Romashka);
            Assert.Equal(new[] { Romashka, "22222222-0000-4000-8000-000000000011", "22222222-0000-4000-8000-000000000012" }, Values(doc, "ID"));
            Assert.Equal(new[] { "", "00000000-0000-0000-0000-000000000000", "22222222-0000-4000-8000-000000000011" }, Values(doc, "IDPARENT"));
            Assert.Equal("141700 , 50, , Лихачёвский пр-д, Долгопрудный, 4, ,", Values(doc, "ADDRESS")[1]);
        }

        [Fact]
        public void GetMyOrganizationsAndDepartaments_GivesEachOrganizationFollowedByItsDepartments()
        {
            XmlDocument doc = Run("oper_id", "get_my_organizations_and_departaments", "token_auth", Token());
            Assert.Equal(new[] { "", "22222222-0000-4000-8000-000000000011", "22222222-0000-4000-8000-000000000012", "" }, Values(doc, "DEPID"));
            Assert.Equal(new[] { Romashka, Romashka, Romashka, "11111111-0000-4000-8000-000000000002" }, Values(doc, "ORGID"));
            Assert.Equal(new[] { "Склад", "СКЛ" }, new[] { Values(doc, "NAME")[1], Values(doc, "CODE")[1] });
        }

        [Fact]
        public void GetMyOrganizationsByInnList_GivesEachOrganizationsRelationToMine()
        {
            XmlDocument doc = Run("oper_id", "get_my_organizations_by_innlist", "token_auth", Token(), "org_id", Romashka,
                "inns", "7803456789;660512345678;5404567890;");
            Assert.Equal(new[] { Vasilek, Kolokolchikov, Lutik }, Values(doc, "ORGID"));
            Assert.Equal(new[] { "IsMyCounteragent", "NotInCounteragentList", "InvitesMe" }, Values(doc, "STATUS"));
        }

        [Fact]
        public void GetOrganizationsByInnList_LeavesOutUnregisteredInns()
        {
            XmlDocument doc = Run("oper_id", "get_organizations_by_innlist", "inns", "7803456789;0000000000;660512345678");
            Assert.Equal(new[] { "7803456789", "660512345678" }, Values(doc, "INN"));
            Assert.Equal(new[] { Vasilek, Kolokolchikov }, Values(doc, "ORGID"));
        }

        [Fact]
        public void GetCounterAgents_GivesSeededRelationsWithStatus()
        {
            Assert.Equal(new[] { Vasilek + "=IsMyCounteragent", Lutik + "=InvitesMe", "11111111-0000-4000-8000-000000000006=IsRejectedByMe" },
                Counteragents(Token()));
        }

        [Theory]
        [InlineData("inn", "660512345678", Kolokolchikov, "IsInvitedByMe")]
        [InlineData("to_org_id", Lutik, Lutik, "IsMyCounteragent")]
        public void AcquireCounteragent_InvitesOrAcceptsAndLaterRunsSeeIt(string by, string value, string orgId, string status)
        {
            string token = Token();
            XmlDocument doc = Run("oper_id", "acquire_counteragent", "token_auth", token, "my_org_id", Romashka, by, value,
                "comment", "Предлагаем работать через Диадок", "my_dep_id", "");
            Assert.Matches("^[0-9a-f-]{36}$", Values(doc, "TASKID").Single());
            Assert.Contains(orgId + "=" + status, Counteragents(token));
        }

        [Fact]
        public void BreakWithCounteragent_LaterRunsSeeItRejected()
        {
            string token = Token();
            XmlDocument doc = Run("oper_id", "break_with_counteragent", "token_auth", token, "my_org_id", Romashka,
                "counteragent_org_id", Vasilek, "comment", "Договор расторгнут");
            Assert.Equal("true", Values(doc, "RESULT").Single());
            Assert.Contains(Vasilek + "=IsRejectedByMe", Counteragents(token));
        }

        [Theory]
        [InlineData("no_such_operation", "Значение команды отсутствует")]
        [InlineData(null, "oper_id")]
        [InlineData("auth_loginpassw", "Ошибка при вводе логина или пароля")]
        [InlineData("auth_sert", "Не удается найти сертификат и закрытый ключ")]
        [InlineData("get_departaments", "нет зарегистрированной организации с ИД='[не выбрана]'")]
        public void ErrorPaths_WriteAnErrorResult(string operId, string expected)
        {
            var nameValues = new[] { "login", "ivanov@romashka.test", "password", "wrong", "thumbprint", "0000", "org_id", "<не выбрана>" };
            XmlDocument doc = Run(operId == null ? nameValues : new[] { "oper_id", operId }.Concat(nameValues).ToArray());
            Assert.Equal("ERROR", doc.DocumentElement.Name);
            Assert.Contains(expected, doc.DocumentElement.OuterXml);
        }
    }
}
