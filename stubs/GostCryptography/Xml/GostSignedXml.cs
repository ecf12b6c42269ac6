// Stand-in for GostCryptography's GostSignedXml: System.Security.Cryptography.Xml.SignedXml with the GOST
// R 34.10/34.11-2012 URIs made known to CryptoConfig, and an id lookup the caller can replace. Not the maker's code.
using System;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Xml;
using GostCryptography.Base;

namespace GostCryptography.Xml
{
    public class GostSignedXml : SignedXml
    {
        static GostSignedXml()
        {
            GostHashAlgorithm.Register();
        }

        public GostSignedXml(XmlDocument document)
            : base(document)
        {
        }

        /// <summary>
        /// Finds the element a reference URI names; when null, SignedXml's own lookup is used.
        /// </summary>
        public Func<XmlDocument, string, XmlElement> GetIdElementHandler { get; set; }

        public override XmlElement GetIdElement(XmlDocument document, string idValue)
        {
            return GetIdElementHandler != null ? GetIdElementHandler(document, idValue) : base.GetIdElement(document, idValue);
        }

        /// <summary>
        /// Signs with the certificate's private key (from the key folder for a GOST certificate).
        /// </summary>
        public void SetSigningCertificate(X509Certificate2 certificate)
        {
            SigningKey = certificate.GetPrivateKeyAlgorithm();
        }
    }
}
