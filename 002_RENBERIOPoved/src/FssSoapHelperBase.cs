using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using GostCryptography.Base;
using GostCryptography.Gost_28147_89;
using GostCryptography.Xml;

namespace RENBERIO.Poved
{
    /// <summary>
    /// Вспомогательный класс для формирования тела сообщения.
    /// </summary>
    internal abstract class FssSoapHelperBase
    {
        /// <summary>
        /// Уникальное пространство имен для
        /// элементов xml schema, устанавливающих для ключей симметричного шифрования
        /// алгоритм шифрования ГОСТ 28149‑89 и ключ обмена ГОСТ Р 34.10‑2001
        /// </summary>
        private const string XmlEncGostKeyTransportUrl =
            "urn:ietf:params:xml:ns:cpxmlsec:algorithms:transport-gost2001";

        /// <summary>
        /// Класс с информацией о пространствах имен используемых в документе запроса.
        /// </summary>
        public class XmlNs
        {
            /// <summary>
            /// Пространство имен сообщений в формате SOAP.
            /// </summary>
            public const string Soapenv = "http://schemas.xmlsoap.org/soap/envelope/";

            /// <summary>
            /// Пространство имен для элементов в соответствии с WS-Security 2004.
            /// </summary>
            public const string Wsse =
                "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd";

            /// <summary>
            /// Пространство имен для ЭП в формате XMLDsig.
            /// </summary>
            public const string Ds = "http://www.w3.org/2000/09/xmldsig#";

            /// <summary>
            /// Пространство имен для схемы схемы данных.
            /// </summary>
            public const string Xsd = "http://www.w3.org/2001/XMLSchema";

            /// <summary>
            /// Пространство имен для схемы шифрованных данных.
            /// </summary>
            public const string Xsi = "http://www.w3.org/2001/XMLSchema-instance";

            /// <summary>
            /// Пространство имен для элементов в соответствии с WS-Security utility.
            /// </summary>
            public const string Wsu =
                "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd";

            /// <summary>
            /// Пространство имен для файлов-вложений.
            /// </summary>
            public const string Eln = "http://ru/ibs/fss/ln/ws/FileOperationsLn.wsdl";

            /// <summary>
            /// Пространство имен для схемы шифрования.
            /// </summary>
            public const string Xenc = "http://www.w3.org/2001/04/xmlenc#";

            /// <summary>
            /// Пространство имен для схемы схемы данных.
            /// </summary>
            public const string Sch = "http://gost34.ibs.ru/WrapperService/Schema";

            /// <summary>
            /// Пространство имен для схемы ОВЭД.
            /// </summary>
            public const string Oc = "http://ws.fss.ru/services/okvedconfirm";
        }


        /// <summary>
        /// Устанавливает значение атрибута KeyReference.
        /// </summary>
        public abstract string SignKeyReferenceUriTemplate { get; }

        /// <summary>
        /// Получить Actor для элемента подписи.
        /// </summary>
        /// <param name="fssRegNumber">Регистрационный номер в ФСС получателя.</param>
        protected abstract string GetSecurityActor(string fssRegNumber);

        /// <summary>
        /// Получить ссылку на подписываемый элемент.
        /// </summary>
        /// <param name="fssRegNumber">Регистрационный номер в ФСС получателя.</param>
        protected abstract string GetDataReferenceUri(string fssRegNumber);

        /// <summary>
        /// Загрузить шаблон зашифрованного запроса из ресурса.
        /// </summary>
        protected abstract XmlDocument GetEncryptedRequestTemplate();

        /// <summary>
        /// Найти элемент, имеющий указанный атрибут wsu:Id.
        /// </summary>
        private static XmlElement GetSmevIdElement(XmlDocument document, string idValue)
        {
            // Looks up by wsu:Id rather than a plain Id attribute, so reference URIs pointing into
            // the WS-Security header resolve. Returns the first match, or null when no element has
            // that id.
            var namespaceManager = new XmlNamespaceManager(document.NameTable);
            namespaceManager.AddNamespace("wsu", XmlNs.Wsu);
            return document.SelectSingleNode("//*[@wsu:Id='" + idValue + "']", namespaceManager) as XmlElement;
        }

        /// <summary>
        /// Получить алгоритм подписи документа.
        /// </summary>
        private static string GetSignatureMethod(X509Certificate2 certificate)
        {
            // The certificate must carry a GOST key; any other key type fails this cast with
            // InvalidCastException. The signature algorithm URI follows the key type.
            using (GostAsymmetricAlgorithm algorithm = (GostAsymmetricAlgorithm)certificate.GetPublicKeyAlgorithm())
            {
                return algorithm.SignatureAlgorithm;
            }
        }

        /// <summary>
        /// Получить алгоритм хеширования документа.
        /// </summary>
        private static string GetDigestMethod(X509Certificate2 certificate)
        {
            // The digest is the one paired with the certificate's key, so DigestMethod and
            // SignatureMethod always belong to the same key type.
            using (GostAsymmetricAlgorithm algorithm = (GostAsymmetricAlgorithm)certificate.GetPublicKeyAlgorithm())
            using (GostHashAlgorithm hashAlgorithm = algorithm.CreateHashAlgorithm())
            {
                return hashAlgorithm.AlgorithmName;
            }
        }

        /// <summary>
        /// Загрузить шаблон SOAP сообщения из ресурса.
        /// </summary>
        protected static XmlDocument LoadTemplateFromResource(string resourceName)
        {
            // The name is the full manifest name of a resource embedded in this assembly.
            using (Stream resourceStream = Assembly.GetAssembly(typeof(FssSoapHelperBase))
                .GetManifestResourceStream(resourceName))
            {
                if (resourceStream != null)
                    using (StreamReader reader = new StreamReader(resourceStream))
                    {
                        XmlDocument templateContent = new XmlDocument();
                        templateContent.LoadXml(reader.ReadToEnd());
                        return templateContent;
                    }
            }

            // Reached when the resource is not found, so callers must check for null.
            return null;
        }

        /// <summary>
        /// Выполнить подпись запроса.
        /// </summary>
        /// <param name="smevRequest">Запрос для подписания.</param>
        /// <param name="certificate">Сертификат подписанта.</param>
        /// <param name="fssRegNumber">Регистрационный номер в ФСС получателя.</param>
        protected virtual void Sign(XmlDocument smevRequest, X509Certificate2 certificate, string fssRegNumber)
        {
            //подписываем запрос
            GostSignedXml signedXml = new GostSignedXml(smevRequest)
            {
                GetIdElementHandler = GetSmevIdElement
            };
            signedXml.SetSigningCertificate(certificate);

            // The key is referenced through wsse:SecurityTokenReference rather than by embedding
            // the certificate here; the certificate itself goes into BinarySecurityToken below.
            KeyInfo keyInfo = new KeyInfo();
            // установка параметров ключей подписи
            XmlElement keyIdentifierElement =
                smevRequest.CreateElement("wsse", "Reference", XmlNs.Wsse);
            // Format item {0} of the template receives fssRegNumber.
            keyIdentifierElement.SetAttribute("URI", string.Format(SignKeyReferenceUriTemplate, fssRegNumber));
            keyIdentifierElement.SetAttribute("ValueType",
                "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-x509-token-profile-1.0#X509v3");

            XmlElement securityTokenReferenceElement =
                smevRequest.CreateElement("wsse", "SecurityTokenReference", XmlNs.Wsse);
            securityTokenReferenceElement.AppendChild(keyIdentifierElement);
            keyInfo.AddClause(new KeyInfoNode(securityTokenReferenceElement));
            signedXml.KeyInfo = keyInfo;

            // установка параметров подписи
            Reference reference = new Reference();
            // Only the element named by this URI is digested. Anything written to the document
            // after ComputeSignature must lie outside it, or the digest no longer matches.
            reference.Uri = GetDataReferenceUri(fssRegNumber);
            reference.DigestMethod = GetDigestMethod(certificate);
            // Exclusive canonicalization keeps the digest independent of namespace declarations
            // inherited from the envelope around the signed element.
            XmlDsigExcC14NTransform exclusiveTransform = new XmlDsigExcC14NTransform();
            reference.AddTransform(exclusiveTransform);
            signedXml.AddReference(reference);
            // алгоритмы канонизации и подписи
            signedXml.SignedInfo.CanonicalizationMethod = "http://www.w3.org/2001/10/xml-exc-c14n#";
            signedXml.SignedInfo.SignatureMethod = GetSignatureMethod(certificate);
            // вычисляем подпись
            signedXml.ComputeSignature();

            // вставляем значения сформированной подписи в сообщение
            XmlElement signElement = signedXml.GetXml();
            // файл запроса
            XmlAttributeCollection attributes = smevRequest.GetElementsByTagName("Security", XmlNs.Wsse)[0]
                .Attributes;
            // Only parts of the computed signature are copied into the template. The template must
            // already hold wsse:Security with a soapenv:actor attribute, wsse:BinarySecurityToken
            // with wsu:Id, and ds:Signature with SignatureValue and KeyInfo. Each lookup takes
            // index 0 and throws when its element is absent.
            if (attributes != null)
                attributes["soapenv:actor"].Value =
                    GetSecurityActor(fssRegNumber);
            // файл запроса
            attributes = smevRequest.GetElementsByTagName("BinarySecurityToken", XmlNs.Wsse)[0].Attributes;
            // The token's wsu:Id gets the same value as the Security actor.
            if (attributes != null)
                attributes["Id", XmlNs.Wsu].Value =
                    GetSecurityActor(fssRegNumber);
            // файл запроса
            smevRequest.GetElementsByTagName("BinarySecurityToken", XmlNs.Wsse)[0]
                        .InnerText =
                Convert.ToBase64String(certificate.RawData);
            // секция подписи
            smevRequest.GetElementsByTagName("Signature", XmlNs.Ds)[0]
                        .PrependChild(smevRequest.ImportNode(signElement.GetElementsByTagName("SignedInfo")[0],
                                                                                    true));
            // значение сформированной подписи
            smevRequest.GetElementsByTagName("SignatureValue", XmlNs.Ds)[0].InnerText =
                signElement.GetElementsByTagName("SignatureValue")[0].InnerText;

            // информация об ассоциированных с подписью ключах
            smevRequest.GetElementsByTagName("KeyInfo", XmlNs.Ds)[0].
                                    PrependChild(smevRequest.ImportNode(signElement.
                                        GetElementsByTagName("SecurityTokenReference", XmlNs.Wsse)[0], true));
        }
                                    
        /// <summary>
        /// Зашифровать запрос.
        /// </summary>
        /// <param name="request">Запрос для шифровании.</param>
        /// <param name="encryptCert">Сертификат шифрования.</param>
        /// <param name="myCert">Сертификат расшифрования.</param>
        protected virtual XmlDocument Encrypt(XmlDocument request, X509Certificate2 encryptCert, X509Certificate2 myCert)
        {
            // Works on a copy, so the caller's request document is left unchanged.
            XmlDocument result = new XmlDocument();
            result.LoadXml(request.OuterXml);
            // загружаем шаблон шифрованного запроса
            XmlDocument encryptedNodeTemplate = GetEncryptedRequestTemplate();

            // получаем узел с данными для шифрования
            XmlElement element =
                result.GetElementsByTagName("Envelope", XmlNs.Soapenv)[0] as XmlElement;
            // формируем зашифрованный узел
            EncryptedData encryptedData = new EncryptedData();
            // Type Element means the whole element, not only its content, is replaced when the
            // data is decrypted.
            encryptedData.Type = $"{XmlNs.Xenc}Element";
            encryptedData.KeyInfo = new KeyInfo();
            // определяем алгоритм шифрования и формируем шифрованный ключ
            GostAsymmetricAlgorithm publicKeyAlgorithm =
                (GostAsymmetricAlgorithm)encryptCert.GetPublicKeyAlgorithm();
            // The symmetric algorithm uses the provider type of encryptCert's key, so its session
            // key can be wrapped with that key below.
            using (Gost_28147_89_SymmetricAlgorithm encryptAlgorithm =
                new Gost_28147_89_SymmetricAlgorithm(publicKeyAlgorithm.ProviderType))
            {
                encryptedData.EncryptionMethod =
                    new EncryptionMethod(encryptAlgorithm.AlgorithmName);
                GostEncryptedXml encryptedXml = new GostEncryptedXml();

                if (element != null)
                {
                    // шифруем элемент и формируем узел EncryptedData
                    byte[] encryptedElement = encryptedXml.EncryptData(element, encryptAlgorithm, false);
                    // формируем зашифрованный симмритичный ключ
                    byte[] encryptedSessionKey =
                        GostEncryptedXml.EncryptKey(encryptAlgorithm, publicKeyAlgorithm);
                    // формируем узел EncryptedKey
                    EncryptedKey encryptedKey = new EncryptedKey();
                    // The session key is wrapped with encryptCert's public key, so only the holder
                    // of the matching private key can read the request.
                    encryptedKey.CipherData = new CipherData(encryptedSessionKey);
                    encryptedKey.EncryptionMethod = new EncryptionMethod(XmlEncGostKeyTransportUrl);
                    // This X509Data, carrying myCert, is what later fills the template's
                    // X509Certificate element.
                    encryptedKey.KeyInfo.AddClause(new KeyInfoX509Data(myCert));
                    encryptedData.KeyInfo.AddClause(new KeyInfoEncryptedKey(encryptedKey));
                    encryptedData.CipherData.CipherValue = encryptedElement;
                }
            }

            // заменяем элемент в строке запроса на шифрованные данные
            GostEncryptedXml.ReplaceElement(element, encryptedData, false);

            // заменяем EncryptedData -> CipherValue
            //  результат вызова шифования в шаблоне запроса
            string value = result.GetElementsByTagName("X509Certificate", XmlNs.Ds)[0].InnerText;
            // After the plain envelope is replaced whole, the only X509Certificate in the result
            // is myCert's from the EncryptedKey.
            encryptedNodeTemplate.GetElementsByTagName("X509Certificate", XmlNs.Ds)[0]
                                 .InnerText = value;
            // In the result, the wrapped session key's CipherValue comes before the encrypted
            // envelope's, so index 0 is the key and index 1 the envelope. The template must list
            // its CipherValue elements in the same order.
            value = result.GetElementsByTagName("CipherValue", XmlNs.Xenc)[0].InnerText;
            encryptedNodeTemplate.GetElementsByTagName("CipherValue", XmlNs.Xenc)[0]
                                 .InnerText = value;
            // вставляем зашифрованные вложения
            // файл вложения
            value =
                result.GetElementsByTagName("CipherValue", XmlNs.Xenc)[1].InnerText;
            // зашифрованный тег с файлом вложения
            encryptedNodeTemplate.GetElementsByTagName("CipherValue", XmlNs.Xenc)[1]
                .InnerText = value;

            // Only these three values come from the encryption; everything else in the returned
            // document is the template as loaded.
            return encryptedNodeTemplate;
        }

        public static string Decrypt(string document, X509Certificate2 myCert)
        {
            // Whitespace is kept so that decrypted content is inserted into the text as received.
            XmlDocument envelope = new XmlDocument { PreserveWhitespace = true };
            envelope.LoadXml(document);

            //Находим элемент(ы), которые необходимо расшифровать.
            XmlNamespaceManager namespaceManager = new XmlNamespaceManager(envelope.NameTable);
            namespaceManager.AddNamespace("xenc", XmlNs.Xenc);

            // The decrypted body is itself a SOAP Envelope nested inside the outer one, so the
            // method returns index 1 of the Envelope list. A reply without encrypted data, such as
            // a plain SOAP fault, comes back as it is.
            XmlNodeList encryptedList = envelope.SelectNodes("//xenc:EncryptedData", namespaceManager);
            if (encryptedList.Count == 0)
            {
                return envelope.OuterXml;
            }

            //Создаем класс на основе документа с элементами зашифрованными в ГОСТ 28147-89
            GostEncryptedXml gostEncryptedXml = new GostEncryptedXml(envelope);

            //Расшифровываем каждый элемент.
            foreach (XmlNode nodeEncryptedData in encryptedList)
            {
                // Each EncryptedData element is decrypted with the key found in its own KeyInfo.
                XmlElement encryptedElement = nodeEncryptedData as XmlElement;
                if (encryptedElement != null)
                {
                    EncryptedData encryptedData = new EncryptedData();
                    encryptedData.LoadXml(encryptedElement);

                    // Получаем ключ расшифрования симметричного ключа
                    SymmetricAlgorithm symmetricKey = GetDecryptionKey(encryptedData, myCert);
                    // Decryption stops here when no encrypted key with X509Data is present, or
                    // when myCert's private key is not a GOST key.
                    if (symmetricKey == null)
                    {
                        throw new Exception("Ключ для расшифрования сообщения не найден.");
                    }
                    
                    // Расшифровываем данные
                    byte[] decryptedElement = gostEncryptedXml.DecryptData(encryptedData, symmetricKey);
                    // Заменяем зашифрованные данные расшифрованными
                    gostEncryptedXml.ReplaceData(encryptedElement, decryptedElement);
                }
            }

            // Возвращаем расшифрованный документ
            return envelope.GetElementsByTagName("Envelope", XmlNs.Soapenv)[1].OuterXml;
        }

        /// <summary>
        /// Returns the session key of the first EncryptedKey whose KeyInfo holds X509Data,
        /// unwrapped with myCert's private key. The X509Data content is not compared with myCert.
        /// Returns null when no such key exists or the private key is not GOST.
        /// </summary>
        private static SymmetricAlgorithm GetDecryptionKey(EncryptedData encryptedData, X509Certificate2 myCert)
        {
            IEnumerator enumerator = encryptedData.KeyInfo.GetEnumerator();
            while (enumerator.MoveNext())
            {
                KeyInfoEncryptedKey keyInfoEncryptedKey = enumerator.Current as KeyInfoEncryptedKey;
                if (keyInfoEncryptedKey != null)
                {
                    EncryptedKey encryptedKey = keyInfoEncryptedKey.EncryptedKey;
                    if (encryptedKey != null)
                    {
                        IEnumerator enumeratorInfoData = encryptedKey.KeyInfo.GetEnumerator();

                        while (enumeratorInfoData.MoveNext())
                        {
                            if (enumeratorInfoData.Current is KeyInfoX509Data)
                            {
                                // Reading the private key needs access to it in the certificate
                                // store.
                                GostAsymmetricAlgorithm gostKeyTransport =
                                    myCert.GetPrivateKeyAlgorithm() as GostAsymmetricAlgorithm;
                                if (gostKeyTransport != null)
                                {
                                    return GostEncryptedXml.DecryptKey(
                                        encryptedKey.CipherData.CipherValue,
                                        gostKeyTransport);
                                }
                            }
                        }
                    }
                }
            }

            return null;
        }
    }
}
