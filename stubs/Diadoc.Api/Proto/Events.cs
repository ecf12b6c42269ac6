// Stand-in for the Diadoc SDK's message types (Diadoc.Api.Proto.Events): the messages and patches that the caller
// posts, the messages and entities that it reads back. Written from the callers; not the maker's code.
using System.Collections.Generic;

namespace Diadoc.Api.Proto.Events
{
    /// <summary>What an entity of a message is: a document of one type, or a part the docflow adds to one.</summary>
    public enum AttachmentType
    {
        Nonformalized,
        Invoice,
        InvoiceRevision,
        InvoiceCorrection,
        InvoiceCorrectionRevision,
        Torg12,
        AcceptanceCertificate,
        ProformaInvoice,
        XmlTorg12,
        XmlAcceptanceCertificate,
        PriceList,
        PriceListAgreement,
        CertificateRegistry,
        ReconciliationAct,
        Contract,
        Torg13,
        ServiceDetails,
        SupplementaryAgreement,
        UniversalTransferDocument,
        UniversalTransferDocumentRevision,
        UniversalCorrectionDocument,
        UniversalCorrectionDocumentRevision,
        InvoiceConfirmation,
        InvoiceReceipt,
        SignatureRequestRejection,
        XmlTorg12BuyerTitle,
        XmlAcceptanceCertificateBuyerTitle,
        UniversalTransferDocumentBuyerTitle,
        RevocationRequest,
        Signature
    }

    public enum EntityType
    {
        Attachment,
        Signature
    }

    public class Entity
    {
        public string EntityId { get; set; }
        public string ParentEntityId { get; set; }
        public EntityType EntityType { get; set; }
        public AttachmentType AttachmentType { get; set; }
        public string FileName { get; set; }
    }

    public class Message
    {
        public string MessageId { get; set; }
        public List<Entity> Entities = new List<Entity>();
    }

    public class SignedContent
    {
        public byte[] Content { get; set; }
        public byte[] Signature { get; set; }
        public string NameOnShelf { get; set; }
    }

    public class DocumentId
    {
        internal readonly string MessageId;
        internal readonly string EntityId;

        public DocumentId(string messageId, string entityId)
        {
            MessageId = messageId;
            EntityId = entityId;
        }
    }

    /// <summary>Common part of the documents that a message carries.</summary>
    public abstract class DocumentAttachment
    {
        public string Comment { get; set; }
        public SignedContent SignedContent { get; set; }
        internal readonly List<DocumentId> InitialDocumentIds = new List<DocumentId>();
    }

    public class XmlDocumentAttachment : DocumentAttachment
    {
        public bool NeedReceipt { get; set; }

        public void AddInitialDocumentId(DocumentId id)
        {
            InitialDocumentIds.Add(id);
        }
    }

    public abstract class FileDocumentAttachment : DocumentAttachment
    {
        public string FileName { get; set; }
        public string DocumentDate { get; set; }
        public string DocumentNumber { get; set; }
    }

    public class NonformalizedAttachment : FileDocumentAttachment
    {
        public bool NeedRecipientSignature { get; set; }
        public string CustomDocumentId { get; set; }
    }

    public class BasicDocumentAttachment : FileDocumentAttachment
    {
        public string Total { get; set; }
        public string Vat { get; set; }
        public bool NeedReceipt { get; set; }
        public string Grounds { get; set; }
    }

    public class AcceptanceCertificateAttachment : FileDocumentAttachment
    {
        public string Total { get; set; }
        public string Vat { get; set; }
        public bool NeedReceipt { get; set; }
    }

    public class PriceListAttachment : FileDocumentAttachment
    {
        public string ContractDocumentDate { get; set; }
        public string ContractDocumentNumber { get; set; }
        public bool NeedReceipt { get; set; }
    }

    public class ReconciliationActAttachment : FileDocumentAttachment
    {
        public bool NeedReceipt { get; set; }
        public string CustomDocumentId { get; set; }
    }

    public class ContractAttachment : FileDocumentAttachment
    {
        public string ContractPrice { get; set; }
        public string ContractType { get; set; }
    }

    public class Torg13Attachment : FileDocumentAttachment
    {
        public string Total { get; set; }
        public bool NeedReceipt { get; set; }
    }

    public class SupplementaryAgreementAttachment : FileDocumentAttachment
    {
        public string Total { get; set; }
        public string ContractNumber { get; set; }
        public string ContractDate { get; set; }
        public string ContractType { get; set; }
        public bool NeedReceipt { get; set; }
    }

    public class MessageToPost
    {
        public string FromBoxId { get; set; }
        public string ToBoxId { get; set; }
        public string FromDepartmentId { get; set; }
        public string ToDepartmentId { get; set; }

        /// <summary>The documents in the order added, each with the type it is posted as.</summary>
        internal readonly List<KeyValuePair<AttachmentType, DocumentAttachment>> Documents =
            new List<KeyValuePair<AttachmentType, DocumentAttachment>>();

        private void Add(AttachmentType type, DocumentAttachment attachment)
        {
            Documents.Add(new KeyValuePair<AttachmentType, DocumentAttachment>(type, attachment));
        }

        public void AddAttachment(NonformalizedAttachment a)
        {
            Add(AttachmentType.Nonformalized, a);
        }

        public void AddInvoice(XmlDocumentAttachment a)
        {
            Add(AttachmentType.Invoice, a);
        }

        public void AddTorg12(BasicDocumentAttachment a)
        {
            Add(AttachmentType.Torg12, a);
        }

        public void AddAcceptanceCertificate(AcceptanceCertificateAttachment a)
        {
            Add(AttachmentType.AcceptanceCertificate, a);
        }

        public void AddProformaInvoice(BasicDocumentAttachment a)
        {
            Add(AttachmentType.ProformaInvoice, a);
        }

        public void AddXmlTorg12SellerTitle(XmlDocumentAttachment a)
        {
            Add(AttachmentType.XmlTorg12, a);
        }

        public void AddXmlAcceptanceCertificateSellerTitle(XmlDocumentAttachment a)
        {
            Add(AttachmentType.XmlAcceptanceCertificate, a);
        }

        public void AddPriceList(PriceListAttachment a)
        {
            Add(AttachmentType.PriceList, a);
        }

        public void AddPriceListAgreement(NonformalizedAttachment a)
        {
            Add(AttachmentType.PriceListAgreement, a);
        }

        public void AddCertificateRegistry(NonformalizedAttachment a)
        {
            Add(AttachmentType.CertificateRegistry, a);
        }

        public void AddReconciliationAct(ReconciliationActAttachment a)
        {
            Add(AttachmentType.ReconciliationAct, a);
        }

        public void AddContract(ContractAttachment a)
        {
            Add(AttachmentType.Contract, a);
        }

        public void AddTorg13(Torg13Attachment a)
        {
            Add(AttachmentType.Torg13, a);
        }

        public void AddSupplementaryAgreement(SupplementaryAgreementAttachment a)
        {
            Add(AttachmentType.SupplementaryAgreement, a);
        }

        public void AddUniversalTransferDocumentSellerTitle(XmlDocumentAttachment a)
        {
            Add(AttachmentType.UniversalTransferDocument, a);
        }

        /// <summary>Takes any object, as a late-bound caller passes it; it must be a basic document attachment.</summary>
        public void AddServiceDetails(object a)
        {
            Add(AttachmentType.ServiceDetails, (BasicDocumentAttachment)a);
        }
    }

    /// <summary>A part posted against a parent entity of a message.</summary>
    public class ReceiptAttachment
    {
        public string ParentEntityId { get; set; }
        public SignedContent SignedContent { get; set; }
    }

    public class RequestedSignatureRejection : ReceiptAttachment
    {
    }

    public class RevocationRequestAttachment : ReceiptAttachment
    {
    }

    public class DocumentSignature
    {
        public string ParentEntityId { get; set; }
        public byte[] Signature { get; set; }
    }

    public class MessagePatchToPost
    {
        public string BoxId { get; set; }
        public string MessageId { get; set; }
        public List<ReceiptAttachment> Receipts = new List<ReceiptAttachment>();
        internal readonly List<DocumentSignature> Signatures = new List<DocumentSignature>();

        /// <summary>The parts other than receipts, each with the type it is posted as.</summary>
        internal readonly List<KeyValuePair<AttachmentType, ReceiptAttachment>> Parts =
            new List<KeyValuePair<AttachmentType, ReceiptAttachment>>();

        public void AddSignature(DocumentSignature s)
        {
            Signatures.Add(s);
        }

        public void AddReceipt(ReceiptAttachment a)
        {
            Receipts.Add(a);
        }

        public void AddRequestedSignatureRejection(RequestedSignatureRejection a)
        {
            Parts.Add(new KeyValuePair<AttachmentType, ReceiptAttachment>(AttachmentType.SignatureRequestRejection, a));
        }

        public void AddXmlTorg12BuyerTitle(ReceiptAttachment a)
        {
            Parts.Add(new KeyValuePair<AttachmentType, ReceiptAttachment>(AttachmentType.XmlTorg12BuyerTitle, a));
        }

        public void AddXmlAcceptanceCertificateBuyerTitle(ReceiptAttachment a)
        {
            Parts.Add(new KeyValuePair<AttachmentType, ReceiptAttachment>(AttachmentType.XmlAcceptanceCertificateBuyerTitle, a));
        }

        public void AddUniversalTransferDocumentBuyerTitle(ReceiptAttachment a)
        {
            Parts.Add(new KeyValuePair<AttachmentType, ReceiptAttachment>(AttachmentType.UniversalTransferDocumentBuyerTitle, a));
        }

        public void AddRevocationRequestAttachment(RevocationRequestAttachment a)
        {
            Parts.Add(new KeyValuePair<AttachmentType, ReceiptAttachment>(AttachmentType.RevocationRequest, a));
        }
    }

    public class MessagePatch
    {
        public string MessageId { get; set; }
    }
}
