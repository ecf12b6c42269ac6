// Stand-in for the Diadoc SDK's document calls, with the Diadoc service's part done here over the store of
// DiadocApi.DocumentStore.cs: posting messages and patches, reading messages and document lists, the generated
// XML files, print forms, zips and the shelf. Written from the callers; not the maker's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;
using Diadoc.Api.Proto;
using Diadoc.Api.Proto.Documents;
using Diadoc.Api.Proto.Events;
using Diadoc.Api.Proto.Invoicing;

namespace Diadoc.Api
{
    public partial class DiadocApi
    {
        private const string HeadDepartmentId = "00000000-0000-0000-0000-000000000000";

        public Message PostMessage(string authToken, MessageToPost messageToPost)
        {
            if (messageToPost.Documents.Count == 0)
            {
                throw new ArgumentException("В сообщении нет документов");
            }
            CheckBox(authToken, messageToPost.FromBoxId);
            GetBox(messageToPost.ToBoxId);
            StoredMessage m = new StoredMessage
            {
                MessageId = Guid.NewGuid().ToString(),
                FromBoxId = messageToPost.FromBoxId,
                ToBoxId = messageToPost.ToBoxId,
                FromDepartmentId = messageToPost.FromDepartmentId,
                ToDepartmentId = messageToPost.ToDepartmentId,
                Timestamp = DateTime.Now,
            };
            foreach (KeyValuePair<AttachmentType, DocumentAttachment> d in messageToPost.Documents)
            {
                foreach (DocumentId initial in d.Value.InitialDocumentIds)
                {
                    FindEntity(LoadMessage(m.FromBoxId, initial.MessageId), initial.EntityId, m.FromBoxId);
                }
                FileDocumentAttachment f = d.Value as FileDocumentAttachment;
                StoredEntity e = AddEntity(m, d.Key, null, d.Value.SignedContent, m.FromBoxId, f == null ? null : f.FileName);
                e.Comment = d.Value.Comment;
                if (f != null)
                {
                    e.DocumentDate = f.DocumentDate;
                    e.DocumentNumber = f.DocumentNumber;
                    e.Total = (string)Property(f, "Total");
                    e.Vat = (string)Property(f, "Vat");
                    e.NeedRecipientSignature = true.Equals(Property(f, "NeedReceipt")) || true.Equals(Property(f, "NeedRecipientSignature"));
                }
                else if (d.Value is XmlDocumentAttachment)
                {
                    ReadFormalized(e);
                }
                if (IsInvoice(e))
                {
                    AddInvoiceConfirmation(m, e, m.FromBoxId);
                }
            }
            SaveMessage(m);
            return ToMessage(m, m.FromBoxId, null);
        }

        private static object Property(object o, string name)
        {
            System.Reflection.PropertyInfo p = o.GetType().GetProperty(name);
            return p == null ? null : p.GetValue(o, null);
        }

        /// <summary>
        /// A formalized (XML) document: the service reads its number, date, total and function from the file, and
        /// tells an invoice or UTD from its correction (СвКСчФ) and revision (ИспрСчФ, ИспрКСчФ).
        /// </summary>
        private static void ReadFormalized(StoredEntity e)
        {
            XmlDocument xml = ReadXml(e.Content);
            if (xml == null)
            {
                throw new ArgumentException("Формализованный документ должен быть XML-файлом");
            }
            e.DocumentNumber = Attr(xml, "НомерСчФ", "НомерКСчФ", "НомерДок") ?? "";
            e.DocumentDate = Attr(xml, "ДатаСчФ", "ДатаКСчФ", "ДатаДок") ?? "";
            e.Total = Attr(xml, "СтТовУчНалВсего", "СумИтог") ?? "";
            e.DocumentFunction = Attr(xml, "Функция");
            string type = e.AttachmentType.ToString();
            if (type == "Invoice" || type == "UniversalTransferDocument")
            {
                if (xml.SelectSingleNode("//СвКСчФ") != null)
                {
                    type = type == "Invoice" ? "InvoiceCorrection" : "UniversalCorrectionDocument";
                }
                if (xml.SelectSingleNode("//ИспрСчФ|//ИспрКСчФ") != null)
                {
                    type += "Revision";
                }
                e.AttachmentType = (AttachmentType)Enum.Parse(typeof(AttachmentType), type);
            }
            // A seller's title waits for the buyer's: XmlTorg12, XmlAcceptanceCertificate, a UTD with ДОП, a UCD with ДИС.
            e.NeedRecipientSignature = type.StartsWith("Xml") || Regex.IsMatch(e.DocumentFunction ?? "", "(ДОП|ДИС)$");
        }

        private static Message ToMessage(StoredMessage m, string boxId, string entityId)
        {
            Message message = new Message { MessageId = m.MessageId };
            foreach (StoredEntity e in m.Entities)
            {
                if (Visible(m, e, boxId) && (String.IsNullOrEmpty(entityId) || Chain(m, e).Any(x => x.EntityId == entityId)))
                {
                    message.Entities.Add(new Entity
                    {
                        EntityId = e.EntityId,
                        ParentEntityId = e.ParentEntityId,
                        EntityType = e.EntityType,
                        AttachmentType = e.AttachmentType,
                        FileName = e.FileName,
                    });
                }
            }
            return message;
        }

        /// <summary>The message as the box sees it; with an entity id, only that document and what hangs on it.</summary>
        public Message GetMessage(string authToken, string boxId, string messageId, string entityId, bool withOriginalSignature, bool injectEntityContent)
        {
            CheckBox(authToken, boxId);
            StoredMessage m = LoadMessage(boxId, messageId);
            if (!String.IsNullOrEmpty(entityId))
            {
                FindEntity(m, entityId, boxId);
            }
            return ToMessage(m, boxId, entityId);
        }

        public Message GetMessage(string authToken, string boxId, string messageId, bool withOriginalSignature, bool injectEntityContent)
        {
            return GetMessage(authToken, boxId, messageId, null, withOriginalSignature, injectEntityContent);
        }

        public byte[] GetEntityContent(string authToken, string boxId, string messageId, string entityId)
        {
            CheckBox(authToken, boxId);
            return FindEntity(LoadMessage(boxId, messageId), entityId, boxId).Content;
        }

        public MessagePatch PostMessagePatch(string authToken, MessagePatchToPost patch)
        {
            CheckBox(authToken, patch.BoxId);
            StoredMessage m = LoadMessage(patch.BoxId, patch.MessageId);
            string box = patch.BoxId;
            foreach (DocumentSignature s in patch.Signatures)
            {
                StoredEntity parent = FindEntity(m, s.ParentEntityId, box);
                if (s.Signature == null || s.Signature.Length == 0)
                {
                    throw new ArgumentException("Пустая подпись");
                }
                AddSignature(m, parent, s.Signature, box);
            }
            foreach (ReceiptAttachment r in patch.Receipts)
            {
                StoredEntity parent = FindEntity(m, r.ParentEntityId, box);
                AddEntity(m, AttachmentType.InvoiceReceipt, parent.EntityId, r.SignedContent, box, null);
                // The recipient's first receipt of an invoice gets the service's confirmation of its date.
                if (IsInvoice(parent) && box == m.ToBoxId
                    && !m.Entities.Exists(x => x.AttachmentType == AttachmentType.InvoiceConfirmation && x.ForBoxId == box && x.ParentEntityId == parent.EntityId))
                {
                    AddInvoiceConfirmation(m, parent, box);
                }
            }
            foreach (KeyValuePair<AttachmentType, ReceiptAttachment> p in patch.Parts)
            {
                StoredEntity parent = FindEntity(m, p.Value.ParentEntityId, box);
                if (p.Key == AttachmentType.RevocationRequest)
                {
                    if (m.Entities.Exists(x => x.ParentEntityId == parent.EntityId && x.AttachmentType == p.Key))
                    {
                        throw new InvalidOperationException("Аннулирование документа уже запрошено");
                    }
                }
                else if (box != m.ToBoxId)
                {
                    throw new InvalidOperationException("Ответить на документ (" + p.Key + ") может только его получатель");
                }
                AddEntity(m, p.Key, parent.EntityId, p.Value.SignedContent, box, null);
            }
            SaveMessage(m);
            return new MessagePatch { MessageId = m.MessageId };
        }

        /// <summary>
        /// The box's documents, oldest first, 100 a page after the index key. The filter category is
        /// "Type.Direction": a document type or "Any", then "Inbound...", "Outbound..." or anything for both.
        /// The document dates are not filtered on, nor the sort direction read.
        /// </summary>
        public DocumentList GetDocuments(string authToken, string boxId, string filterCategory, string counteragentBoxId,
            DateTime timestampFrom, DateTime timestampTo, string fromDocumentDate, string toDocumentDate,
            string departmentId, bool excludeSubdepartments, string afterIndexKey, string sortDirection)
        {
            CheckBox(authToken, boxId);
            List<Department> departments = GetBox(boxId).Organization.Departments;
            string[] filter = (filterCategory ?? "").Split('.');
            string direction = filter.Length > 1 ? filter[1] : "";
            List<Document> all = new List<Document>();
            foreach (StoredMessage m in LoadMessages())
            {
                bool inbound = m.ToBoxId == boxId;
                if ((!inbound && m.FromBoxId != boxId) || (inbound && direction.StartsWith("Outbound"))
                    || (!inbound && direction.StartsWith("Inbound")))
                {
                    continue;
                }
                string counteragent = inbound ? m.FromBoxId : m.ToBoxId;
                string department = inbound ? m.ToDepartmentId : m.FromDepartmentId;
                department = String.IsNullOrEmpty(department) ? HeadDepartmentId : department;
                if ((!String.IsNullOrEmpty(counteragentBoxId) && counteragent != counteragentBoxId)
                    || m.Timestamp.Date < timestampFrom.Date || m.Timestamp.Date > timestampTo.Date
                    || (!String.IsNullOrEmpty(departmentId) && !InDepartment(department, departmentId, excludeSubdepartments, departments)))
                {
                    continue;
                }
                for (int i = 0; i < m.Entities.Count; i++)
                {
                    StoredEntity e = m.Entities[i];
                    if (IsDocument(e) && (filter[0] == "" || filter[0] == "Any" || filter[0] == e.AttachmentType.ToString()))
                    {
                        Document d = ToDocument(m, e, boxId, inbound);
                        d.IndexKey = m.Timestamp.Ticks.ToString("D19") + i.ToString("D6");
                        d.CounteragentBoxId = counteragent;
                        d.DepartmentId = department;
                        all.Add(d);
                    }
                }
            }
            DocumentList list = new DocumentList();
            list.Documents = all.Where(d => String.IsNullOrEmpty(afterIndexKey) || String.CompareOrdinal(d.IndexKey, afterIndexKey) > 0)
                .OrderBy(d => d.IndexKey, StringComparer.Ordinal).Take(100).ToList();
            return list;
        }

        /// <summary>Whether the department is the one wanted or, unless excluded, one of its subdepartments.</summary>
        private static bool InDepartment(string department, string wanted, bool excludeSubdepartments, List<Department> departments)
        {
            for (string d = department; !String.IsNullOrEmpty(d); d = departments.Find(x => x.DepartmentId == d)?.ParentDepartmentId)
            {
                if (d == wanted)
                {
                    return true;
                }
                if (excludeSubdepartments)
                {
                    break;
                }
            }
            return false;
        }

        private static Document ToDocument(StoredMessage m, StoredEntity e, string boxId, bool inbound)
        {
            Func<Func<StoredEntity, bool>, bool> answered = test => m.Entities.Exists(x => x.ParentEntityId == e.EntityId && test(x));
            string stage;
            if (answered(x => x.AttachmentType == AttachmentType.SignatureRequestRejection))
            {
                stage = "RecipientSignatureRequestRejected";
            }
            else if (answered(x => x.BoxId == m.ToBoxId && (x.EntityType == EntityType.Signature || x.AttachmentType.ToString().EndsWith("BuyerTitle"))))
            {
                stage = "WithRecipientSignature";
            }
            else if (e.NeedRecipientSignature)
            {
                stage = "WaitingForRecipientSignature";
            }
            else if (IsInvoice(e))
            {
                stage = answered(x => x.BoxId == m.ToBoxId && x.AttachmentType == AttachmentType.InvoiceReceipt) ? "Finished" : "NotFinished";
            }
            else
            {
                stage = "NoRecipientSignatureRequest";
            }
            DocumentStatus status = (DocumentStatus)Enum.Parse(typeof(DocumentStatus), (inbound ? "Inbound" : "Outbound") + stage);
            StoredEntity revocation = m.Entities.Find(x => x.ParentEntityId == e.EntityId && x.AttachmentType == AttachmentType.RevocationRequest);

            Document d = new Document
            {
                MessageId = m.MessageId,
                EntityId = e.EntityId,
                DocumentType = (DocumentType)Enum.Parse(typeof(DocumentType), e.AttachmentType.ToString()),
                FileName = e.FileName,
                DocumentDate = e.DocumentDate,
                DocumentNumber = e.DocumentNumber,
                DeliveryTimestamp = m.Timestamp,
                IsDeleted = e.DeletedInBoxes.Contains(boxId),
                RevocationStatus = revocation == null ? RevocationStatus.RevocationStatusNone
                    : revocation.BoxId == boxId ? RevocationStatus.RevocationIsRequestedByMe : RevocationStatus.RequestsMyRevocation,
            };
            // The metadata of the document's own type, with the members that type has.
            System.Reflection.PropertyInfo p = typeof(Document).GetProperty(
                d.DocumentType == DocumentType.Nonformalized ? "NonformalizedDocumentMetadata" : d.DocumentType + "Metadata");
            object metadata = Activator.CreateInstance(p.PropertyType);
            foreach (KeyValuePair<string, object> v in new Dictionary<string, object> {
                { "Status", status }, { "DocumentStatus", status }, { "Total", e.Total ?? "" }, { "TotalInc", e.Total ?? "" },
                { "DocumentFunction", e.DocumentFunction ?? "" } })
            {
                System.Reflection.PropertyInfo member = p.PropertyType.GetProperty(v.Key);
                if (member != null)
                {
                    member.SetValue(metadata, v.Value, null);
                }
            }
            p.SetValue(d, metadata, null);
            return d;
        }

        /// <summary>Marks the document (or, without a document id, every document of the message) deleted in the box.</summary>
        public void Delete(string authToken, string boxId, string messageId, string documentId)
        {
            CheckBox(authToken, boxId);
            StoredMessage m = LoadMessage(boxId, messageId);
            List<StoredEntity> documents = String.IsNullOrEmpty(documentId)
                ? m.Entities.FindAll(IsDocument) : new List<StoredEntity> { FindEntity(m, documentId, boxId) };
            foreach (StoredEntity e in documents)
            {
                if (!e.DeletedInBoxes.Contains(boxId))
                {
                    e.DeletedInBoxes.Add(boxId);
                }
            }
            SaveMessage(m);
        }

        /// <summary>The stored document itself, with the content type its file name tells.</summary>
        public PrintFormResult GeneratePrintForm(string authToken, string boxId, string messageId, string documentId)
        {
            CheckBox(authToken, boxId);
            StoredEntity e = FindEntity(LoadMessage(boxId, messageId), documentId, boxId);
            string contentType;
            switch (Path.GetExtension(e.FileName ?? "").ToLowerInvariant())
            {
                case ".pdf": contentType = "application/pdf"; break;
                case ".xml": contentType = "text/xml"; break;
                case ".txt": contentType = "text/plain"; break;
                case ".htm":
                case ".html": contentType = "text/html"; break;
                default: contentType = "application/octet-stream"; break;
            }
            return new PrintFormResult { Content = new PrintFormContent { Bytes = e.Content, ContentType = contentType } };
        }

        /// <summary>
        /// Puts on the shelf a zip of the document with its signatures; with the full docflow, also of everything
        /// that hangs on it (receipts, titles, rejections, revocation requests, confirmations) that the box sees.
        /// </summary>
        public IDocumentZipGenerationResult GenerateDocumentZip(string authToken, string boxId, string messageId, string documentId, bool fullDocflow)
        {
            CheckBox(authToken, boxId);
            StoredMessage m = LoadMessage(boxId, messageId);
            StoredEntity document = FindEntity(m, documentId, boxId);
            MemoryStream ms = new MemoryStream();
            using (ZipArchive zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
            {
                HashSet<string> names = new HashSet<string>();
                foreach (StoredEntity e in m.Entities)
                {
                    bool own = e == document || (e.EntityType == EntityType.Signature && e.ParentEntityId == document.EntityId);
                    if (e.Content != null && Visible(m, e, boxId) && (own || (fullDocflow && Chain(m, e).Contains(document))))
                    {
                        string name = e.FileName;
                        for (int n = 1; !names.Add(name); n++)
                        {
                            name = n + "_" + e.FileName;
                        }
                        using (Stream s = zip.CreateEntry(name).Open())
                        {
                            s.Write(e.Content, 0, e.Content.Length);
                        }
                    }
                }
            }
            return new DocumentZipGenerationResult { ZipFileNameOnShelf = PutOnShelf(ms.ToArray(), ".zip") };
        }

        public string UploadFileToShelf(string authToken, byte[] content)
        {
            CheckToken(LoadData(), authToken);
            return PutOnShelf(content, "");
        }

        public byte[] GetFileFromShelf(string authToken, string nameOnShelf)
        {
            CheckToken(LoadData(), authToken);
            return ReadShelf(nameOnShelf);
        }

        /// <summary>An answer file to a stored entity; a buyer's answer only by the recipient, to a document of its types.</summary>
        private GeneratedFile Generate(string authToken, string kind, string boxId, string messageId, string entityId, object info, bool byRecipient, params string[] types)
        {
            CheckBox(authToken, boxId);
            StoredMessage m = LoadMessage(boxId, messageId);
            StoredEntity e = FindEntity(m, entityId, boxId);
            if (types.Length > 0 && !types.Any(t => e.AttachmentType.ToString().StartsWith(t)))
            {
                throw new InvalidOperationException(kind + ": не подходит к документу типа " + e.AttachmentType);
            }
            if (byRecipient && boxId != m.ToBoxId)
            {
                throw new InvalidOperationException(kind + ": формирует только получатель документа");
            }
            return BuildXml(kind, m, e, info);
        }

        public GeneratedFile GenerateInvoiceDocumentReceiptXml(string authToken, string boxId, string messageId, string attachmentId, Signer signer)
        {
            return Generate(authToken, "InvoiceReceipt", boxId, messageId, attachmentId, signer, false, "Invoice", "Universal");
        }

        public GeneratedFile GenerateSignatureRejectionXml(string authToken, string boxId, string messageId, string attachmentId, SignatureRejectionInfo info)
        {
            return Generate(authToken, "SignatureRejection", boxId, messageId, attachmentId, info, true);
        }

        public GeneratedFile GenerateRevocationRequestXml(string authToken, string boxId, string messageId, string attachmentId, RevocationRequestInfo info)
        {
            return Generate(authToken, "RevocationRequest", boxId, messageId, attachmentId, info, false);
        }

        public GeneratedFile GenerateTorg12XmlForBuyer(string authToken, Torg12BuyerTitleInfo info, string boxId, string sellerTitleMessageId, string sellerTitleAttachmentId)
        {
            return Generate(authToken, "Torg12BuyerTitle", boxId, sellerTitleMessageId, sellerTitleAttachmentId, info, true, "XmlTorg12");
        }

        public GeneratedFile GenerateTovTorg551XmlForBuyer(string authToken, TovTorgBuyerTitleInfo info, string boxId, string sellerTitleMessageId, string sellerTitleAttachmentId, string documentVersion)
        {
            return Generate(authToken, "TovTorgBuyerTitle", boxId, sellerTitleMessageId, sellerTitleAttachmentId, info, true, "XmlTorg12");
        }

        public GeneratedFile GenerateAcceptanceCertificateXmlForBuyer(string authToken, AcceptanceCertificateBuyerTitleInfo info, string boxId, string sellerTitleMessageId, string sellerTitleAttachmentId)
        {
            return Generate(authToken, "AcceptanceCertificateBuyerTitle", boxId, sellerTitleMessageId, sellerTitleAttachmentId, info, true, "XmlAcceptanceCertificate");
        }

        public GeneratedFile GenerateAcceptanceCertificate552XmlForBuyer(string authToken, AcceptanceCertificate552BuyerTitleInfo info, string boxId, string sellerTitleMessageId, string sellerTitleAttachmentId)
        {
            return Generate(authToken, "AcceptanceCertificate552BuyerTitle", boxId, sellerTitleMessageId, sellerTitleAttachmentId, info, true, "XmlAcceptanceCertificate");
        }

        public GeneratedFile GenerateUniversalTransferDocumentXmlForBuyer(string authToken, UniversalTransferDocumentBuyerTitleInfo info, string boxId, string sellerTitleMessageId, string sellerTitleAttachmentId)
        {
            return Generate(authToken, "UniversalTransferDocumentBuyerTitle", boxId, sellerTitleMessageId, sellerTitleAttachmentId, info, true, "UniversalTransferDocument");
        }

        /// <summary>A seller's invoice file in the layout that PostMessage reads (number, date, total, function).</summary>
        public GeneratedFile GenerateInvoiceXml(string authToken, InvoiceInfo info, bool disableValidation)
        {
            CheckToken(LoadData(), authToken);
            string id = "ON_SCHF_" + Guid.NewGuid().ToString("N");
            XElement root = new XElement("Файл", new XAttribute("ИдФайл", id),
                new XElement("Документ", new XAttribute("Функция", "СЧФ"),
                    new XElement("СвСчФакт", new XAttribute("НомерСчФ", info.InvoiceNumber ?? ""),
                        new XAttribute("ДатаСчФ", info.InvoiceDate ?? "")),
                    new XElement("ТаблСчФакт", new XElement("ВсегоОпл",
                        new XAttribute("СтТовУчНалВсего", info.Total ?? ""))),
                    Dump("InvoiceInfo", info)));
            return XmlFile(id, root);
        }
    }
}
