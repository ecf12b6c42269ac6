// Stand-in for the Diadoc SDK's DiadocApi client: it does the Diadoc service's part itself, over a local data
// folder that the "url" parameter names (a path or a file: URI). This file: the data folder, seeded from
// diadoc-seed.xml on first use, sign-in (login and password, or certificate with an encrypted token) and users.
// Not the maker's code.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml;
using Diadoc.Api.Cryptography;
using Diadoc.Api.Proto;

namespace Diadoc.Api
{
    public partial class DiadocApi
    {
        internal const string DataFileName = "diadoc-data.xml";

        internal readonly string ClientId;
        internal readonly string DataFolder;
        internal readonly WinApiCrypt Crypt;

        public DiadocApi(string apiClientId, string url, WinApiCrypt crypt)
        {
            ClientId = apiClientId;
            Crypt = crypt;
            DataFolder = url.StartsWith("file:", StringComparison.OrdinalIgnoreCase) ? new Uri(url).LocalPath : url;
            Directory.CreateDirectory(DataFolder);
            string dataFile = Path.Combine(DataFolder, DataFileName);
            if (!File.Exists(dataFile))
            {
                using (Stream seed = typeof(DiadocApi).Assembly.GetManifestResourceStream("Diadoc.Api.diadoc-seed.xml"))
                using (FileStream file = File.Create(dataFile))
                {
                    seed.CopyTo(file);
                }
            }
        }

        /// <summary>The service's data: users, organizations, counteragent relations, sessions.</summary>
        internal XmlDocument LoadData()
        {
            var data = new XmlDocument();
            data.Load(Path.Combine(DataFolder, DataFileName));
            return data;
        }

        internal void SaveData(XmlDocument data)
        {
            data.Save(Path.Combine(DataFolder, DataFileName));
        }

        /// <summary>The first element of this name whose attribute has this value, or null.</summary>
        internal static XmlElement Find(XmlDocument data, string name, string attribute, string value)
        {
            foreach (XmlElement e in data.DocumentElement.GetElementsByTagName(name))
            {
                if (e.GetAttribute(attribute) == value)
                {
                    return e;
                }
            }
            return null;
        }

        /// <summary>The user of a session token; throws as the service's 401 when the token is unknown.</summary>
        internal XmlElement CheckToken(XmlDocument data, string authToken)
        {
            XmlElement session = Find(data, "session", "token", authToken ?? "");
            XmlElement user = session == null ? null : Find(data, "user", "login", session.GetAttribute("login"));
            if (user == null)
            {
                throw new UnauthorizedAccessException("Диадок: неверный токен авторизации (401)");
            }
            return user;
        }

        /// <summary>Whether the user works in the organization.</summary>
        private static bool WorksIn(XmlElement user, string orgId)
        {
            return Array.IndexOf(user.GetAttribute("orgs").Split(' '), orgId) >= 0;
        }

        /// <summary>Throws as the service's 403 when the user does not work in the organization.</summary>
        internal static void CheckMember(XmlElement user, string orgId)
        {
            if (!WorksIn(user, orgId))
            {
                throw new UnauthorizedAccessException("Диадок: нет доступа к организации " + orgId + " (403)");
            }
        }

        private string NewSession(XmlDocument data, XmlElement user, byte[] certificate)
        {
            string token = Guid.NewGuid().ToString("N");
            XmlElement session = data.CreateElement("session");
            session.SetAttribute("token", token);
            session.SetAttribute("login", user.GetAttribute("login"));
            if (certificate != null)
            {
                session.SetAttribute("certificate", Convert.ToBase64String(certificate));
            }
            data.DocumentElement.AppendChild(session);
            SaveData(data);
            return token;
        }

        /// <summary>Sign-in by login and password; a wrong pair throws.</summary>
        public string Authenticate(string login, string password, string key, string id)
        {
            XmlDocument data = LoadData();
            XmlElement user = Find(data, "user", "login", login ?? "");
            if (user == null || user.GetAttribute("password") != password)
            {
                throw new UnauthorizedAccessException("Диадок: неверный логин или пароль (401)");
            }
            return NewSession(data, user, null);
        }

        /// <summary>Sign-in by the certificate with this thumbprint, whose private key is in the store.</summary>
        public string Authenticate(string thumbprint, bool useLocalSystemStorage)
        {
            return Authenticate(Crypt.GetCertificateWithPrivateKey(thumbprint, useLocalSystemStorage).RawData, useLocalSystemStorage);
        }

        /// <summary>Sign-in by certificate: the service gives a token encrypted for it, the crypt decrypts it.</summary>
        public string Authenticate(byte[] certificateBytes, bool useLocalSystemStorage)
        {
            byte[] encryptedToken = EncryptedTokenFor(certificateBytes);
            return Encoding.UTF8.GetString(Crypt.Decrypt(encryptedToken, useLocalSystemStorage));
        }

        /// <summary>The service's side of certificate sign-in: a new session token for the certificate's user,
        /// as CMS enveloped data that only the certificate's private key opens.</summary>
        private byte[] EncryptedTokenFor(byte[] certificateBytes)
        {
            var cert = new X509Certificate2(certificateBytes);
            if (DateTime.Now < cert.NotBefore || DateTime.Now > cert.NotAfter)
            {
                throw new CryptographicException("Диадок: срок действия сертификата истёк или не наступил");
            }
            XmlDocument data = LoadData();
            XmlElement user = Find(data, "user", "certificate", cert.GetNameInfo(X509NameType.SimpleName, false));
            if (user == null)
            {
                throw new UnauthorizedAccessException("Диадок: сертификат не зарегистрирован (401)");
            }
            var cms = new EnvelopedCms(new ContentInfo(Encoding.UTF8.GetBytes(NewSession(data, user, certificateBytes))));
            cms.Encrypt(new CmsRecipient(cert));
            return cms.Encode();
        }

        private static User ToUser(XmlElement e)
        {
            return new User
            {
                LastName = e.GetAttribute("lastName"),
                FirstName = e.GetAttribute("firstName"),
                MiddleName = e.GetAttribute("middleName"),
            };
        }

        public User GetMyUser(string authToken)
        {
            return ToUser(CheckToken(LoadData(), authToken));
        }

        /// <summary>The users who work in the organization.</summary>
        public ReadonlyList GetOrganizationUsers(string authToken, string orgId)
        {
            XmlDocument data = LoadData();
            CheckMember(CheckToken(data, authToken), orgId);
            var users = new System.Collections.Generic.List<User>();
            foreach (XmlElement e in data.DocumentElement.GetElementsByTagName("user"))
            {
                if (WorksIn(e, orgId))
                {
                    users.Add(ToUser(e));
                }
            }
            return new ReadonlyList(users);
        }
    }
}
