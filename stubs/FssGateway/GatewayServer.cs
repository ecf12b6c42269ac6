// Stand-in for the SFR/FSS document exchange gateway, okvedconfirm service (confirmation of the main economic
// activity): a SOAP 1.1 server on 127.0.0.1 (HttpListener). It decrypts each request with the gateway
// certificate's key (GostCryptography stand-in), checks the sender's signature, and answers confirmOkved (registers
// the claim under a new request id) and getResultById (request status, processing results and claim status history
// computed from the claim; a SOAP fault for an id it never gave). Every reply is encrypted for the sender's
// certificate taken from the request. Claims are kept in memory only. Not the gateway's code.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Threading;
using System.Xml;
using GostCryptography.Base;
using GostCryptography.Gost_28147_89;
using GostCryptography.Xml;

namespace FssGateway
{
    public class GatewayServer : IDisposable
    {
        private const string Soapenv = "http://schemas.xmlsoap.org/soap/envelope/";
        private const string Wsse = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd";
        private const string Wsu = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd";
        private const string Ds = "http://www.w3.org/2000/09/xmldsig#";
        private const string Xenc = "http://www.w3.org/2001/04/xmlenc#";
        private const string Oc = "http://ws.fss.ru/services/okvedconfirm";
        private const string FaultNs = "http://www.fss.ru/integration/types/fault/v01";

        /// <summary>
        /// A registered claim and what the gateway made of it.
        /// </summary>
        private class Claim
        {
            public DateTime CrDate;
            public bool SignatureValid;
            public XmlElement Document;
        }

        private readonly HttpListener _listener = new HttpListener();
        private readonly List<X509Certificate2> _gatewayCerts;
        private readonly ConcurrentDictionary<string, Claim> _claims = new ConcurrentDictionary<string, Claim>();

        public GatewayServer(int port, IEnumerable<X509Certificate2> gatewayCerts)
        {
            _gatewayCerts = gatewayCerts.ToList();
            _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        public void Start()
        {
            _listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            _listener.Close();
        }

        private void Listen()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Handle(context));
            }
        }

        private void Handle(HttpListenerContext context)
        {
            X509Certificate2 senderCert = null;
            string reply;
            bool fault = false;
            try
            {
                string text;
                using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    text = reader.ReadToEnd();
                }
                XmlDocument request = new XmlDocument { PreserveWhitespace = true };
                request.LoadXml(text);
                XmlElement encryptedElement = (XmlElement)request.GetElementsByTagName("EncryptedData", Xenc)[0];
                if (encryptedElement == null)
                {
                    throw new GatewayFault("EncryptionFault", "Запрос не зашифрован.");
                }
                XmlNode senderCertNode = encryptedElement.GetElementsByTagName("X509Certificate", Ds)[0];
                if (senderCertNode != null)
                {
                    senderCert = new X509Certificate2(Convert.FromBase64String(senderCertNode.InnerText));
                }
                XmlDocument envelope = Decrypt(request, encryptedElement);
                bool signatureValid = CheckSignature(envelope);
                XmlElement operation = envelope.GetElementsByTagName("Body", Soapenv)[0].ChildNodes
                    .OfType<XmlElement>().FirstOrDefault();
                switch (operation == null ? string.Empty : operation.LocalName)
                {
                    case "okvedConfirmRequest":
                        reply = ConfirmOkved(operation, signatureValid);
                        break;
                    case "getResultByIdRequest":
                        reply = GetResultById(operation);
                        break;
                    default:
                        throw new GatewayFault("InternalFault", "Операция не поддерживается.");
                }
            }
            catch (GatewayFault ex)
            {
                Console.WriteLine("fault: " + ex.Message);
                fault = true;
                reply = Fault(ex.DetailName, ex.Message);
            }
            catch (Exception ex)
            {
                Console.WriteLine("fault: " + ex);
                fault = true;
                reply = Fault("InternalFault", ex.Message);
            }

            if (senderCert != null)
            {
                reply = Encrypt(reply, senderCert);
            }
            byte[] body = Encoding.UTF8.GetBytes(reply);
            context.Response.StatusCode = fault ? 500 : 200;
            context.Response.ContentType = "text/xml; charset=utf-8";
            context.Response.ContentLength64 = body.Length;
            context.Response.KeepAlive = false;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        /// <summary>
        /// Decrypts the request's envelope with the first gateway key that opens its session key.
        /// </summary>
        private XmlDocument Decrypt(XmlDocument request, XmlElement encryptedElement)
        {
            EncryptedData encryptedData = new EncryptedData();
            encryptedData.LoadXml(encryptedElement);
            EncryptedKey encryptedKey = encryptedData.KeyInfo.OfType<KeyInfoEncryptedKey>()
                .Select(k => k.EncryptedKey).FirstOrDefault();
            if (encryptedKey == null)
            {
                throw new GatewayFault("EncryptionFault", "В запросе нет зашифрованного ключа.");
            }
            GostEncryptedXml encryptedXml = new GostEncryptedXml(request);
            foreach (X509Certificate2 cert in _gatewayCerts)
            {
                byte[] decrypted;
                try
                {
                    SymmetricAlgorithm sessionKey = GostEncryptedXml.DecryptKey(encryptedKey.CipherData.CipherValue,
                        (GostAsymmetricAlgorithm)cert.GetPrivateKeyAlgorithm());
                    decrypted = encryptedXml.DecryptData(encryptedData, sessionKey);
                }
                catch (Exception)
                {
                    continue;
                }
                encryptedXml.ReplaceData(encryptedElement, decrypted);
                XmlDocument envelope = new XmlDocument { PreserveWhitespace = true };
                envelope.LoadXml(request.GetElementsByTagName("Envelope", Soapenv)[1].OuterXml);
                return envelope;
            }
            throw new GatewayFault("EncryptionFault", "Запрос зашифрован не для сертификата шлюза.");
        }

        /// <summary>
        /// Checks the WS-Security signature of the body with the certificate in BinarySecurityToken.
        /// </summary>
        private static bool CheckSignature(XmlDocument envelope)
        {
            try
            {
                XmlElement token = (XmlElement)envelope.GetElementsByTagName("BinarySecurityToken", Wsse)[0];
                XmlElement signature = (XmlElement)envelope.GetElementsByTagName("Signature", Ds)[0];
                X509Certificate2 signer = new X509Certificate2(Convert.FromBase64String(token.InnerText));
                GostSignedXml signedXml = new GostSignedXml(envelope)
                {
                    GetIdElementHandler = (document, id) => document.SelectNodes("//*").OfType<XmlElement>()
                        .FirstOrDefault(e => e.GetAttribute("Id", Wsu) == id)
                };
                signedXml.LoadXml(signature);
                return signedXml.CheckSignature(signer.GetPublicKeyAlgorithm());
            }
            catch (Exception)
            {
                return false;
            }
        }

        private string ConfirmOkved(XmlElement operation, bool signatureValid)
        {
            string requestId = Guid.NewGuid().ToString();
            Console.WriteLine("confirmOkved: claim registered as {0}, signature {1}", requestId, signatureValid ? "valid" : "invalid");
            _claims[requestId] = new Claim
            {
                CrDate = DateTime.Now,
                SignatureValid = signatureValid,
                Document = operation.ChildNodes.OfType<XmlElement>().FirstOrDefault(e => e.LocalName != "systemInfo")
            };
            return Response("okvedConfirmResponse", w => w.WriteElementString("requestId", Oc, requestId));
        }

        private string GetResultById(XmlElement operation)
        {
            string requestId = operation.GetElementsByTagName("requestId", Oc).Cast<XmlNode>()
                .Select(n => n.InnerText).FirstOrDefault();
            Claim claim;
            if (requestId == null || !_claims.TryGetValue(requestId, out claim))
            {
                throw new GatewayFault("OvedBusinessFault", "Запрос с идентификатором " + requestId + " не найден.");
            }

            Console.WriteLine("getResultById: {0}", requestId);
            // Processing results: the signature, then the claim's presence and its OKVED code.
            var results = new List<KeyValuePair<string, string>>();
            results.Add(claim.SignatureValid
                ? new KeyValuePair<string, string>("0", "VALID_SIGNATURE ЭП действительна")
                : new KeyValuePair<string, string>("1", "INVALID_SIGNATURE ЭП недействительна"));
            string okvedCode = claim.Document == null ? null : claim.Document.SelectNodes("//*").OfType<XmlElement>()
                .Where(e => e.LocalName == "ОКВЭД").Select(e => e.GetAttribute("Код")).FirstOrDefault();
            if (claim.Document == null)
            {
                results.Add(new KeyValuePair<string, string>("1", "NO_CLAIM Заявление в запросе не найдено"));
            }
            bool processed = claim.SignatureValid && claim.Document != null;

            return Response("getResultByIdResponse", w =>
            {
                w.WriteElementString("requestId", Oc, requestId);
                w.WriteElementString("requestStatus", Oc, processed ? "PROCESSED" : "PROCESSING_ERROR");
                w.WriteElementString("crDate", Oc, XmlConvert.ToString(claim.CrDate, XmlDateTimeSerializationMode.Local));
                w.WriteStartElement("processingResult", Oc);
                foreach (KeyValuePair<string, string> result in results)
                {
                    w.WriteStartElement("results", Oc);
                    w.WriteElementString("code", Oc, result.Key);
                    w.WriteElementString("message", Oc, result.Value);
                    w.WriteEndElement();
                }
                if (processed)
                {
                    WriteStatus(w, claim.CrDate, "REGISTERED", null);
                    if (string.IsNullOrWhiteSpace(okvedCode))
                    {
                        WriteStatus(w, claim.CrDate, "REJECTED", "В заявлении не указан код ОКВЭД");
                    }
                    else
                    {
                        WriteStatus(w, claim.CrDate, "CONFIRMED", null);
                    }
                }
                w.WriteEndElement();
            });
        }

        private static void WriteStatus(XmlWriter w, DateTime date, string status, string reason)
        {
            w.WriteStartElement("claimStatusInfo", Oc);
            w.WriteElementString("createDate", Oc, XmlConvert.ToString(date, XmlDateTimeSerializationMode.Local));
            w.WriteElementString("status", Oc, status);
            if (reason != null)
            {
                w.WriteElementString("reason", Oc, reason);
            }
            w.WriteEndElement();
        }

        private static string Response(string name, Action<XmlWriter> writeContent)
        {
            return Envelope(w =>
            {
                w.WriteStartElement("oc", name, Oc);
                writeContent(w);
                w.WriteEndElement();
            });
        }

        private static string Fault(string detailName, string message)
        {
            return Envelope(w =>
            {
                w.WriteStartElement("soapenv", "Fault", Soapenv);
                w.WriteElementString("faultcode", "soapenv:Server");
                w.WriteElementString("faultstring", message);
                w.WriteStartElement("detail");
                w.WriteStartElement(detailName, FaultNs);
                w.WriteElementString("message", FaultNs, message);
                w.WriteEndElement();
                w.WriteEndElement();
                w.WriteEndElement();
            });
        }

        private static string Envelope(Action<XmlWriter> writeBody)
        {
            StringBuilder text = new StringBuilder();
            using (XmlWriter w = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                w.WriteStartElement("soapenv", "Envelope", Soapenv);
                w.WriteStartElement("soapenv", "Body", Soapenv);
                writeBody(w);
                w.WriteEndElement();
                w.WriteEndElement();
            }
            return text.ToString();
        }

        /// <summary>
        /// Puts the reply envelope, encrypted for the sender's certificate, into the body of an outer envelope.
        /// </summary>
        private static string Encrypt(string reply, X509Certificate2 senderCert)
        {
            XmlDocument inner = new XmlDocument();
            inner.LoadXml(reply);
            GostAsymmetricAlgorithm publicKey = (GostAsymmetricAlgorithm)senderCert.GetPublicKeyAlgorithm();
            EncryptedData encryptedData = new EncryptedData { Type = EncryptedXml.XmlEncElementUrl };
            using (Gost_28147_89_SymmetricAlgorithm sessionKey = new Gost_28147_89_SymmetricAlgorithm(publicKey.ProviderType))
            {
                encryptedData.EncryptionMethod = new EncryptionMethod(sessionKey.AlgorithmName);
                encryptedData.CipherData.CipherValue = new GostEncryptedXml().EncryptData(inner.DocumentElement, sessionKey, false);
                EncryptedKey encryptedKey = new EncryptedKey
                {
                    CipherData = new CipherData(GostEncryptedXml.EncryptKey(sessionKey, publicKey)),
                    EncryptionMethod = new EncryptionMethod(publicKey.KeyExchangeAlgorithm)
                };
                encryptedKey.KeyInfo.AddClause(new KeyInfoX509Data(senderCert));
                encryptedData.KeyInfo = new KeyInfo();
                encryptedData.KeyInfo.AddClause(new KeyInfoEncryptedKey(encryptedKey));
            }
            XmlDocument outer = new XmlDocument();
            outer.LoadXml(Envelope(w => { }));
            outer.GetElementsByTagName("Body", Soapenv)[0].AppendChild(outer.ImportNode(encryptedData.GetXml(), true));
            return outer.OuterXml;
        }

        private class GatewayFault : Exception
        {
            public GatewayFault(string detailName, string message)
                : base(message)
            {
                DetailName = detailName;
            }

            public string DetailName { get; }
        }
    }
}
