// Stand-in for the Diadoc SDK's document list types (Diadoc.Api.Proto.Documents): the documents of a box with the
// metadata of their type, the print form and the zip results. Written from the callers; not the maker's code.
using System;
using System.Collections.Generic;
using System.IO;

namespace Diadoc.Api.Proto.Documents
{
    public enum DocumentType
    {
        Nonformalized,
        Invoice,
        InvoiceRevision,
        InvoiceCorrection,
        InvoiceCorrectionRevision,
        TrustConnectionRequest,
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
        UniversalCorrectionDocumentRevision
    }

    /// <summary>Where a document stands, as the box that reads it sees it.</summary>
    public enum DocumentStatus
    {
        OutboundNoRecipientSignatureRequest,
        OutboundWaitingForRecipientSignature,
        OutboundWithRecipientSignature,
        OutboundRecipientSignatureRequestRejected,
        OutboundNotFinished,
        OutboundFinished,
        InboundNoRecipientSignatureRequest,
        InboundWaitingForRecipientSignature,
        InboundWithRecipientSignature,
        InboundRecipientSignatureRequestRejected,
        InboundNotFinished,
        InboundFinished
    }

    public enum RevocationStatus
    {
        RevocationStatusNone,
        RevocationIsRequestedByMe,
        RequestsMyRevocation
    }

    public class StatusMetadata
    {
        public DocumentStatus Status { get; set; }
    }

    public class TotalMetadata : StatusMetadata
    {
        public string Total { get; set; }
    }

    public class InvoiceMetadata : TotalMetadata
    {
        public int AmendmentFlags { get; set; }
    }

    public class InvoiceCorrectionMetadata : StatusMetadata
    {
        public string TotalInc { get; set; }
        public int AmendmentFlags { get; set; }
    }

    public class DocumentStatusMetadata
    {
        public DocumentStatus DocumentStatus { get; set; }
    }

    public class SupplementaryAgreementMetadata : DocumentStatusMetadata
    {
        public string Total { get; set; }
    }

    public class UniversalTransferDocumentMetadata : SupplementaryAgreementMetadata
    {
        public int AmendmentFlags { get; set; }
        /// <summary>The function the document names for itself: СЧФ, СЧФДОП or ДОП.</summary>
        public string DocumentFunction { get; set; }
    }

    public class UniversalCorrectionDocumentMetadata : DocumentStatusMetadata
    {
        public string TotalInc { get; set; }
        public int AmendmentFlags { get; set; }
        public string DocumentFunction { get; set; }
    }

    public class Document
    {
        public string MessageId { get; set; }
        public string EntityId { get; set; }
        public string IndexKey { get; set; }
        public string CounteragentBoxId { get; set; }
        public string DepartmentId { get; set; }
        public DocumentType DocumentType { get; set; }
        public string FileName { get; set; }
        public string DocumentDate { get; set; }
        public string DocumentNumber { get; set; }
        public DateTime DeliveryTimestamp { get; set; }
        public bool IsTest { get; set; }
        public bool IsDeleted { get; set; }
        public RevocationStatus RevocationStatus { get; set; }

        // One of these is set: the one named after the document's type.
        public StatusMetadata NonformalizedDocumentMetadata { get; set; }
        public StatusMetadata TrustConnectionRequestMetadata { get; set; }
        public StatusMetadata PriceListMetadata { get; set; }
        public StatusMetadata PriceListAgreementMetadata { get; set; }
        public StatusMetadata CertificateRegistryMetadata { get; set; }
        public StatusMetadata ContractMetadata { get; set; }
        public StatusMetadata ServiceDetailsMetadata { get; set; }
        public TotalMetadata Torg12Metadata { get; set; }
        public TotalMetadata AcceptanceCertificateMetadata { get; set; }
        public TotalMetadata ProformaInvoiceMetadata { get; set; }
        public TotalMetadata XmlTorg12Metadata { get; set; }
        public TotalMetadata XmlAcceptanceCertificateMetadata { get; set; }
        public TotalMetadata Torg13Metadata { get; set; }
        public InvoiceMetadata InvoiceMetadata { get; set; }
        public InvoiceMetadata InvoiceRevisionMetadata { get; set; }
        public InvoiceCorrectionMetadata InvoiceCorrectionMetadata { get; set; }
        public InvoiceCorrectionMetadata InvoiceCorrectionRevisionMetadata { get; set; }
        public DocumentStatusMetadata ReconciliationActMetadata { get; set; }
        public SupplementaryAgreementMetadata SupplementaryAgreementMetadata { get; set; }
        public UniversalTransferDocumentMetadata UniversalTransferDocumentMetadata { get; set; }
        public UniversalTransferDocumentMetadata UniversalTransferDocumentRevisionMetadata { get; set; }
        public UniversalCorrectionDocumentMetadata UniversalCorrectionDocumentMetadata { get; set; }
        public UniversalCorrectionDocumentMetadata UniversalCorrectionDocumentRevisionMetadata { get; set; }
    }

    public class DocumentList
    {
        public List<Document> Documents = new List<Document>();
    }

    public class PrintFormContent
    {
        internal byte[] Bytes;
        public string ContentType { get; set; }

        public void SaveToFile(string path)
        {
            File.WriteAllBytes(path, Bytes);
        }
    }

    public class PrintFormResult
    {
        /// <summary>Null while the form is not ready; then RetryAfter tells the seconds to wait.</summary>
        public PrintFormContent Content { get; set; }
        public int RetryAfter { get; set; }
    }

    public interface IDocumentZipGenerationResult
    {
        string ZipFileNameOnShelf { get; }
        int RetryAfter { get; }
    }

    internal class DocumentZipGenerationResult : IDocumentZipGenerationResult
    {
        public string ZipFileNameOnShelf { get; set; }
        public int RetryAfter { get; set; }
    }
}
