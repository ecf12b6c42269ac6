// Stand-in for the Diadoc service's message store: each message with its entities (documents, signatures, receipts,
// titles, rejections, revocation requests, the service's confirmations) is one XML file under DataFolder/messages;
// files put on the shelf are under DataFolder/shelf. Not the maker's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using Diadoc.Api.Proto.Events;
using Diadoc.Api.Proto.Invoicing;

namespace Diadoc.Api
{
    /// <summary>A stored message, as both of its boxes read it.</summary>
    public class StoredMessage
    {
        public string MessageId;
        public string FromBoxId;
        public string ToBoxId;
        public string FromDepartmentId;
        public string ToDepartmentId;
        public DateTime Timestamp;
        public List<StoredEntity> Entities = new List<StoredEntity>();
    }

    /// <summary>A stored entity; the document fields are set on documents only.</summary>
    public class StoredEntity
    {
        public string EntityId;
        public string ParentEntityId;
        public EntityType EntityType;
        public AttachmentType AttachmentType;
        public string FileName;
        public byte[] Content;
        /// <summary>The box that posted it; empty for what the service adds.</summary>
        public string BoxId;
        /// <summary>The only box that sees it (and what hangs on it), or null when both boxes do.</summary>
        public string ForBoxId;
        public string Comment;
        public string DocumentDate;
        public string DocumentNumber;
        public string Total;
        public string Vat;
        public string DocumentFunction;
        public bool NeedRecipientSignature;
        public List<string> DeletedInBoxes = new List<string>();
    }

    public partial class DiadocApi
    {
        private static readonly XmlSerializer MessageSerializer = new XmlSerializer(typeof(StoredMessage));

        private string Folder(string name)
        {
            string dir = Path.Combine(DataFolder, name);
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>Throws as the service does when the token is unknown or its user does not work in the box's organization.</summary>
        private void CheckBox(string authToken, string boxId)
        {
            CheckMember(CheckToken(LoadData(), authToken), GetBox(boxId).Organization.OrgId);
        }

        private static string SafeName(string name)
        {
            if (String.IsNullOrEmpty(name) || Path.GetFileName(name) != name || name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                throw new ArgumentException("Недопустимый идентификатор: " + name);
            }
            return name;
        }

        private IEnumerable<StoredMessage> LoadMessages()
        {
            foreach (string file in Directory.GetFiles(Folder("messages"), "*.xml"))
            {
                yield return ReadMessage(file);
            }
        }

        private static StoredMessage ReadMessage(string file)
        {
            using (FileStream fs = File.OpenRead(file))
            {
                return (StoredMessage)MessageSerializer.Deserialize(fs);
            }
        }

        /// <summary>The message, which must be one of the box's own (sent or received).</summary>
        private StoredMessage LoadMessage(string boxId, string messageId)
        {
            string file = Path.Combine(Folder("messages"), SafeName(messageId) + ".xml");
            StoredMessage m = File.Exists(file) ? ReadMessage(file) : null;
            if (m == null || (m.FromBoxId != boxId && m.ToBoxId != boxId))
            {
                throw new InvalidOperationException("В ящике " + boxId + " нет сообщения " + messageId);
            }
            return m;
        }

        private void SaveMessage(StoredMessage m)
        {
            string file = Path.Combine(Folder("messages"), SafeName(m.MessageId) + ".xml");
            using (FileStream fs = File.Create(file))
            {
                MessageSerializer.Serialize(fs, m);
            }
        }

        private string PutOnShelf(byte[] content, string extension)
        {
            string name = Guid.NewGuid().ToString("N") + extension;
            File.WriteAllBytes(Path.Combine(Folder("shelf"), name), content);
            return name;
        }

        private byte[] ReadShelf(string name)
        {
            string file = Path.Combine(Folder("shelf"), SafeName(name));
            if (!File.Exists(file))
            {
                throw new FileNotFoundException("На полке нет файла " + name);
            }
            return File.ReadAllBytes(file);
        }

        /// <summary>The entity and its parents, up to the document they hang on.</summary>
        private static IEnumerable<StoredEntity> Chain(StoredMessage m, StoredEntity e)
        {
            for (; e != null; e = m.Entities.Find(x => x.EntityId == e.ParentEntityId))
            {
                yield return e;
            }
        }

        private static bool Visible(StoredMessage m, StoredEntity e, string boxId)
        {
            return Chain(m, e).All(x => x.ForBoxId == null || x.ForBoxId == boxId);
        }

        /// <summary>The entity, which the box must see; throws if there is none.</summary>
        private static StoredEntity FindEntity(StoredMessage m, string entityId, string boxId)
        {
            StoredEntity e = m.Entities.Find(x => x.EntityId == entityId);
            if (e == null || !Visible(m, e, boxId))
            {
                throw new InvalidOperationException("В сообщении " + m.MessageId + " нет сущности '" + entityId + "'");
            }
            return e;
        }

        private static bool IsDocument(StoredEntity e)
        {
            return e.ParentEntityId == null && e.EntityType == EntityType.Attachment
                && Enum.IsDefined(typeof(Proto.Documents.DocumentType), e.AttachmentType.ToString());
        }

        /// <summary>An invoice, or a universal transfer (correction) document whose function includes the invoice
        /// (СЧФ, СЧФДОП; КСЧФ, КСЧФДИС).</summary>
        private static bool IsInvoice(StoredEntity e)
        {
            string type = e.AttachmentType.ToString();
            return IsDocument(e) && (type.StartsWith("Invoice")
                || type.StartsWith("Universal") && (e.DocumentFunction ?? "").Contains("СЧФ"));
        }

        private byte[] ContentOf(SignedContent sc)
        {
            if (sc == null || (sc.Content == null && String.IsNullOrEmpty(sc.NameOnShelf)))
            {
                throw new ArgumentException("Нет содержимого документа");
            }
            return sc.Content ?? ReadShelf(sc.NameOnShelf);
        }

        /// <summary>Checks a detached CMS signature against the content it signs.</summary>
        private static void CheckSignature(byte[] content, byte[] signature)
        {
            try
            {
                SignedCms cms = new SignedCms(new ContentInfo(content), true);
                cms.Decode(signature);
                cms.CheckSignature(true);
            }
            catch (CryptographicException e)
            {
                throw new InvalidOperationException("Подпись не соответствует документу: " + e.Message);
            }
        }

        /// <summary>Adds an entity, with the signature its signed content carries, posted by the box.</summary>
        private StoredEntity AddEntity(StoredMessage m, AttachmentType type, string parentId, SignedContent sc, string boxId, string fileName)
        {
            StoredEntity e = new StoredEntity
            {
                EntityId = Guid.NewGuid().ToString(),
                ParentEntityId = parentId,
                EntityType = EntityType.Attachment,
                AttachmentType = type,
                Content = ContentOf(sc),
                BoxId = boxId,
            };
            e.FileName = fileName ?? (Attr(ReadXml(e.Content), "ИдФайл") ?? type.ToString()) + ".xml";
            m.Entities.Add(e);
            AddSignature(m, e, sc.Signature, boxId);
            return e;
        }

        private static void AddSignature(StoredMessage m, StoredEntity parent, byte[] signature, string boxId)
        {
            if (signature == null || signature.Length == 0)
            {
                return;
            }
            CheckSignature(parent.Content, signature);
            m.Entities.Add(new StoredEntity
            {
                EntityId = Guid.NewGuid().ToString(),
                ParentEntityId = parent.EntityId,
                EntityType = EntityType.Signature,
                AttachmentType = AttachmentType.Signature,
                FileName = parent.FileName + ".sgn",
                Content = signature,
                BoxId = boxId,
            });
        }

        /// <summary>The service's confirmation of an invoice's date, for the box that must answer it with a receipt.</summary>
        private void AddInvoiceConfirmation(StoredMessage m, StoredEntity invoice, string forBoxId)
        {
            GeneratedFile file = BuildXml("InvoiceConfirmation", m, invoice, null);
            m.Entities.Add(new StoredEntity
            {
                EntityId = Guid.NewGuid().ToString(),
                ParentEntityId = invoice.EntityId,
                EntityType = EntityType.Attachment,
                AttachmentType = AttachmentType.InvoiceConfirmation,
                FileName = file.FileName,
                Content = file.Content,
                BoxId = "",
                ForBoxId = forBoxId,
            });
        }

        /// <summary>The content as XML, or null when it is not XML.</summary>
        private static XmlDocument ReadXml(byte[] content)
        {
            try
            {
                XmlDocument xml = new XmlDocument();
                xml.Load(new MemoryStream(content));
                return xml;
            }
            catch (XmlException)
            {
                return null;
            }
        }

        /// <summary>The value of the first attribute found under one of the names.</summary>
        private static string Attr(XmlDocument xml, params string[] names)
        {
            foreach (string name in names)
            {
                XmlNode node = xml == null ? null : xml.SelectSingleNode("//@" + name);
                if (node != null)
                {
                    return node.Value;
                }
            }
            return null;
        }

        /// <summary>An XML file of the service's own layout answering a stored entity, with the info passed in.</summary>
        private static GeneratedFile BuildXml(string kind, StoredMessage m, StoredEntity answered, object info)
        {
            string id = kind + "_" + answered.EntityId + "_" + DateTime.Now.ToString("yyyyMMddHHmmssfff");
            XElement root = new XElement("Файл", new XAttribute("ИдФайл", id), new XAttribute("Вид", kind),
                new XAttribute("ДатаВремя", DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss")),
                new XElement("Документ",
                    new XAttribute("ИдСообщения", m.MessageId),
                    new XAttribute("ИдСущности", answered.EntityId),
                    new XAttribute("Тип", answered.AttachmentType),
                    new XAttribute("ИмяФайла", answered.FileName ?? ""),
                    new XAttribute("Номер", answered.DocumentNumber ?? ""),
                    new XAttribute("Дата", answered.DocumentDate ?? "")));
            if (info != null)
            {
                root.Add(Dump(info.GetType().Name, info));
            }
            return XmlFile(id, root);
        }

        /// <summary>A generated XML file named by its id.</summary>
        private static GeneratedFile XmlFile(string id, XElement root)
        {
            return new GeneratedFile
            {
                FileName = id + ".xml",
                Content = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n" + root),
            };
        }

        /// <summary>An object's set properties as an element: values as attributes, objects and lists as elements.</summary>
        private static XElement Dump(string name, object value)
        {
            XElement e = new XElement(name);
            foreach (System.Reflection.PropertyInfo p in value.GetType().GetProperties(
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
            {
                object v = p.GetValue(value, null);
                if (v == null)
                {
                    continue;
                }
                if (v is byte[])
                {
                    e.SetAttributeValue(p.Name + "Subject", new X509Certificate2((byte[])v).Subject);
                }
                else if (v is string || v.GetType().IsValueType)
                {
                    e.SetAttributeValue(p.Name, v);
                }
                else if (v is System.Collections.IEnumerable)
                {
                    foreach (object item in (System.Collections.IEnumerable)v)
                    {
                        e.Add(Dump(p.Name, item));
                    }
                }
                else
                {
                    e.Add(Dump(p.Name, v));
                }
            }
            return e;
        }
    }
}
