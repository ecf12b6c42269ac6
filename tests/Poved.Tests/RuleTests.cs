using System;
using System.Configuration;
using System.IO;
using System.Linq;
using RENBERIO.Poved;
using RENBERIO.Poved.OkvedConfirm;
using Xunit;
using static Poved.Tests.TestEnvironment;

namespace Poved.Tests
{
    public class RuleTests
    {
        private static GetResultByIdRequestResult Result(enumRequestStatus status, params enumOKVEDStatus[] claimStatuses)
        {
            return new GetResultByIdRequestResult
            {
                Success = true,
                Response = new getResultByIdResponse
                {
                    getResultByIdResponse1 = new requestResultInfo
                    {
                        requestId = "42",
                        requestStatus = status,
                        crDate = new DateTime(2025, 3, 4, 5, 6, 7),
                        processingResult = new processingResultInfo
                        {
                            results = new[] { new resultMessage { code = "0", message = "valid_signature ЭП действительна" } },
                            claimStatusInfo = claimStatuses.Select(s => new claimStatusRecord
                            {
                                createDate = new DateTime(2025, 3, 5),
                                status = s,
                                reason = s == enumOKVEDStatus.REJECTED ? "Нет кода" : null
                            }).ToArray()
                        }
                    }
                }
            };
        }

        [Theory]
        [InlineData(enumRequestStatus.PROCESSING, new enumOKVEDStatus[0], 103, "PROCESSING")]
        [InlineData(enumRequestStatus.PROCESSED, new[] { enumOKVEDStatus.REGISTERED, enumOKVEDStatus.REJECTED },
            123, "REJECTED")]
        public void FssStatus_IsTheLastClaimStatus_ElseTheRequestStatus(enumRequestStatus status, enumOKVEDStatus[] claims,
            int expected, string expectedRaw)
        {
            var result = Result(status, claims);

            Assert.Equal(expected, (int)result.GetFssStatus());
            Assert.Equal(expectedRaw, result.GetRawFssStatus());
        }

        [Fact]
        public void ToString_ListsRequestResultsAndClaimHistory()
        {
            string text = Result(enumRequestStatus.PROCESSED, enumOKVEDStatus.REGISTERED, enumOKVEDStatus.REJECTED).ToString();

            Assert.Equal(string.Join(Environment.NewLine,
                "Идентификатор запроса: 42",
                "Статус обработки запроса: Сообщение успешно обработано",
                "Дата отправки запроса: 04.03.2025 05:06:07",
                "",
                "Перечень сообщений по результату обработки запроса:",
                "",
                "    0  -  VALID_SIGNATURE электронная подпись Заявления действительна",
                "",
                "История смены статусов заявления:",
                "",
                "    Дата: 05.03.2025 00:00:00",
                "    Статус: Заявление зарегистрировано в СФР/ФСС",
                "",
                "    Дата: 05.03.2025 00:00:00",
                "    Статус: Заявление отклонено: ОВЭД не подтвержден",
                "    Причина отклонения заявления: Нет кода",
                "",
                ""), text);
            Assert.Equal(string.Empty, new GetResultByIdRequestResult().ToString());
        }

        [Theory]
        [InlineData(enumRequestStatus.REGISTERED, 101)]
        [InlineData(enumRequestStatus.READY_TO_PROCESS, 102)]
        [InlineData(enumRequestStatus.PROCESSING, 103)]
        [InlineData(enumRequestStatus.PROCESSED, 104)]
        [InlineData(enumRequestStatus.PROCESSING_ERROR, 105)]
        [InlineData(enumRequestStatus.NOTFOUND, 106)]
        public void ConvertRequestStatusEnum_FollowsEnumOrder(enumRequestStatus status, int expected)
        {
            Assert.Equal(expected, (int)OkvedConfirmService.ConvertRequestStatusEnum(status));
        }

        [Fact]
        public void Decrypt_ReplyWithoutEncryptedData_ComesBackAsItIs()
        {
            const string fault = "<soapenv:Envelope xmlns:soapenv=\"http://schemas.xmlsoap.org/soap/envelope/\"><soapenv:Body>" +
                "<soapenv:Fault><faultcode>soapenv:Server</faultcode><faultstring>Нет результата</faultstring></soapenv:Fault>" +
                "</soapenv:Body></soapenv:Envelope>";
            Assert.Equal(fault, FssSoapHelperBase.Decrypt(fault, null));
        }

        [Fact]
        public void GetResultById_GatewayUnreachable_ErrorGivesInnerThenOuterMessage()
        {
            Init();
            PointEndpoints(FreePort());
            try
            {
                PovedSettings.CommandTypeValue = CommandType.Receive;
                var result = (GetResultByIdRequestResult)Call(new MainForm(), "DoGetResultByIdRequest", "42", "7701234567",
                    SenderSerial, TestGateSerial);

                Assert.False(result.Success);
                string[] parts = result.Error.Split(new[] { Environment.NewLine + Environment.NewLine }, StringSplitOptions.None);
                Assert.Equal(2, parts.Length);
                Assert.Contains("ConnectFailure", parts[0]);
            }
            finally
            {
                PointEndpoints(Port);
            }
        }

        [Fact]
        public void LocalSettings_SavedValuesReadBackFromTheFile_OtherTextThanBoolReadsFalse()
        {
            var settings = LocalSettings.Instance;
            string receiver = settings.OkvedReceiverCert, path = settings.OkvedWorkFilesPath;
            bool save = settings.OkvedSaveWorkFiles;
            try
            {
                settings.OkvedReceiverCert = TestGateSerial;
                settings.OkvedWorkFilesPath = "/tmp/поведы";
                settings.OkvedSaveWorkFiles = true;
                var file = ConfigurationManager.OpenMappedExeConfiguration(
                    new ExeConfigurationFileMap { ExeConfigFilename = LocalSettings.GetSettingsFilePath() },
                    ConfigurationUserLevel.None).AppSettings.Settings;

                Assert.Equal(TestGateSerial, file["Okved_Receiver_Cert"].Value);
                Assert.Equal("/tmp/поведы", file["OkvedWorkFilesPath"].Value);
                Assert.Equal("True", file["OkvedSaveWorkFiles"].Value);
                Assert.True(settings.OkvedSaveWorkFiles);
                LocalSettings.SetValue("OkvedSaveWorkFiles", "да");
                Assert.False(settings.OkvedSaveWorkFiles);
            }
            finally
            {
                settings.OkvedReceiverCert = receiver;
                settings.OkvedWorkFilesPath = path;
                settings.OkvedSaveWorkFiles = save;
            }
        }

        [Fact]
        public void Send_WithWorkFilesOn_SavesSignedRequestAndDecryptedReply()
        {
            Init();
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            bool save = LocalSettings.Instance.OkvedSaveWorkFiles;
            string path = LocalSettings.Instance.OkvedWorkFilesPath;
            LocalSettings.Instance.OkvedSaveWorkFiles = true;
            LocalSettings.Instance.OkvedWorkFilesPath = folder;
            try
            {
                var result = new OkvedConfirmService().SendOkvedConfirm(File.ReadAllBytes("poved.xml"), "2025 год",
                    "7701234567", false, SenderSerial, TestGateSerial);

                string[] files = Directory.GetFiles(folder);
                Assert.Equal(new[] { "request.xml", "request_encrypted.xml", "response.xml", "response_encrypted.xml" },
                    files.Select(f => Path.GetFileName(f).Substring(20)).OrderBy(f => f));
                string request = File.ReadAllText(files.Single(f => f.EndsWith("_request.xml")));
                Assert.Contains("<ПОВЭД", request);
                Assert.Contains("SignatureValue", request);
                Assert.Contains(result.TransportId, File.ReadAllText(files.Single(f => f.EndsWith("_response.xml"))));
            }
            finally
            {
                LocalSettings.Instance.OkvedSaveWorkFiles = save;
                LocalSettings.Instance.OkvedWorkFilesPath = path;
                Directory.Delete(folder, true);
            }
        }
    }
}
