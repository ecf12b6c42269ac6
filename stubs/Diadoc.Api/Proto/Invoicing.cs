// Stand-in for the Diadoc SDK's invoicing types (Diadoc.Api.Proto.Invoicing and .Invoicing.Signers): what the caller
// passes to the Generate*Xml calls, and the generated file. Written from the callers; not the maker's code.
using System.Collections.Generic;
using Diadoc.Api.Proto.Invoicing.Signers;

namespace Diadoc.Api.Proto.Invoicing
{
    public class GeneratedFile
    {
        public string FileName { get; set; }
        public byte[] Content { get; set; }
    }

    public class SignerDetails
    {
        public string Surname { get; set; }
        public string FirstName { get; set; }
        public string Patronymic { get; set; }
        public string JobTitle { get; set; }
        public string Inn { get; set; }
        public string SoleProprietorRegistrationCertificate { get; set; }
    }

    public class Signer
    {
        public string SignerCertificateThumbprint { get; set; }
        public byte[] SignerCertificate { get; set; }
        public SignerDetails SignerDetails { get; set; }
    }

    public class SignatureRejectionInfo
    {
        public string ErrorMessage { get; set; }
        public Signer Signer { get; set; }
    }

    public class RevocationRequestInfo
    {
        public string Comment { get; set; }
        public Signer Signer { get; set; }
    }

    public class Official
    {
        public string Surname { get; set; }
        public string FirstName { get; set; }
        public string Patronymic { get; set; }
        public string JobTitle { get; set; }
    }

    public class Attorney
    {
        public string Date { get; set; }
        public string Number { get; set; }
        public string IssuerOrganizationName { get; set; }
        public Official IssuerPerson { get; set; }
        public string IssuerAdditionalInfo { get; set; }
    }

    public class Torg12BuyerTitleInfo
    {
        public Signer Signer { get; set; }
        public string ShipmentReceiptDate { get; set; }
        public string AdditionalInfo { get; set; }
        public Attorney Attorney { get; set; }
        public Official ReceivedBy { get; set; }
        public Official AcceptedBy { get; set; }
    }

    public class AcceptanceCertificateSignatureInfo
    {
        public string SignatureDate { get; set; }
        public Attorney Attorney { get; set; }
        public Official Official { get; set; }
    }

    public class AcceptanceCertificateBuyerTitleInfo
    {
        public string AdditionalInfo { get; set; }
        public string Complaints { get; set; }
        public Signer Signer { get; set; }
        public AcceptanceCertificateSignatureInfo Signature { get; set; }
    }

    public class Employee
    {
        public string EmployeePosition { get; set; }
        public string EmployeeInfo { get; set; }
        public string EmployeeBase { get; set; }
        public string TransferSurname { get; set; }
        public string TransferFirstName { get; set; }
        public string TransferPatronymic { get; set; }
    }

    public class OtherIssuer
    {
        public string TransferEmployeePosition { get; set; }
        public string TransferEmployeeInfo { get; set; }
        public string TransferEmployeeBase { get; set; }
        public string TransferOrganizationName { get; set; }
        public string TransferOrganizationBase { get; set; }
        public string TransferSurname { get; set; }
        public string TransferFirstName { get; set; }
        public string TransferPatronymic { get; set; }
    }

    /// <summary>Common part of the buyer titles that name their signers with AddSigner.</summary>
    public abstract class BuyerTitleInfo
    {
        public string DocumentCreator { get; set; }
        public string DocumentCreatorBase { get; set; }
        public string OperationContent { get; set; }
        public string AcceptanceDate { get; set; }
        internal List<ExtendedSigner> Signers { get; } = new List<ExtendedSigner>();

        public void AddSigner(ExtendedSigner signer)
        {
            Signers.Add(signer);
        }
    }

    public class TovTorgBuyerTitleInfo : BuyerTitleInfo
    {
        public string OperationCode { get; set; }
        public Employee Employee { get; set; }
        public OtherIssuer OtherIssuer { get; set; }
    }

    public class UniversalTransferDocumentBuyerTitleInfo : BuyerTitleInfo
    {
        public string OperationCode { get; set; }
        public Employee Employee { get; set; }
        public OtherIssuer OtherIssuer { get; set; }
    }

    public class AcceptanceCertificate552BuyerTitleInfo : BuyerTitleInfo
    {
        public string OperationType { get; set; }
        public string CreatedThingAcceptDate { get; set; }
        public string CreatedThingInfo { get; set; }
    }

    public class OrganizationInfo
    {
        public string Name { get; set; }
        public string Inn { get; set; }
        public string Kpp { get; set; }
        public Address Address { get; set; }
        public string FnsParticipantId { get; set; }
        public bool IsSoleProprietor { get; set; }
        public string Okpo { get; set; }
        public string Okdp { get; set; }
        public string Okopf { get; set; }
        public string Phone { get; set; }
        public string Fax { get; set; }
        public string BankAccountNumber { get; set; }
        public string BankName { get; set; }
        public string BankId { get; set; }
        public string Department { get; set; }
    }

    public class DiadocOrganizationInfo
    {
        public string BoxId { get; set; }
        public OrganizationInfo OrgInfo { get; set; }
    }

    public class ShipperOrConsignee
    {
        public bool SameAsSellerOrBuyer { get; set; }
        public OrganizationInfo OrgInfo { get; set; }
    }

    public class InvoiceItem
    {
        public string Product { get; set; }
        public string Unit { get; set; }
        public string Quantity { get; set; }
        public string Price { get; set; }
        public string Excise { get; set; }
        public string Vat { get; set; }
        public string SubtotalWithVatExcluded { get; set; }
        public string Subtotal { get; set; }
        public string AdditionalInfo { get; set; }
    }

    public class InvoiceInfo
    {
        public string InvoiceDate { get; set; }
        public string InvoiceNumber { get; set; }
        public string InvoiceRevisionDate { get; set; }
        public string InvoiceRevisionNumber { get; set; }
        public DiadocOrganizationInfo Seller { get; set; }
        public DiadocOrganizationInfo Buyer { get; set; }
        public ShipperOrConsignee Shipper { get; set; }
        public ShipperOrConsignee Consignee { get; set; }
        public Signer Signer { get; set; }
        public string Currency { get; set; }
        public string TotalWithVatExcluded { get; set; }
        public string Vat { get; set; }
        public string Total { get; set; }
        public string AdditionalInfo { get; set; }
    }
}

namespace Diadoc.Api.Proto.Invoicing.Signers
{
    public enum SignerType
    {
        LegalEntity = 1,
        IndividualEntity = 2,
        PhysicalPerson = 3
    }

    public enum SignerPowers
    {
        InvoiceSigner = 0,
        PersonMadeOperation = 1,
        MadeAndSignOperation = 2,
        PersonDocumentedOperation = 3,
        MadeAndResponsibleForOperationAndSignedInvoice = 4,
        ResponsibleForOperationAndSignerForInvoice = 5,
        ChiefAccountant = 6
    }

    public enum SignerStatus
    {
        SellerEmployee = 1,
        InformationCreatorEmployee = 2,
        OtherOrganizationEmployee = 3,
        AuthorizedPerson = 4
    }

    public class ExtendedSignerDetails
    {
        public string Surname { get; set; }
        public string FirstName { get; set; }
        public string Patronymic { get; set; }
        public string JobTitle { get; set; }
        public string Inn { get; set; }
        public string RegistrationCertificate { get; set; }
        public SignerType SignerType { get; set; }
        public string SignerOrganizationName { get; set; }
        public string SignerInfo { get; set; }
        public SignerPowers SignerPowers { get; set; }
        public SignerStatus SignerStatus { get; set; }
        public string SignerPowersBase { get; set; }
        public string SignerOrgPowersBase { get; set; }
    }

    public class ExtendedSigner
    {
        public string BoxId { get; set; }
        public string SignerCertificateThumbprint { get; set; }
        public byte[] SignerCertificate { get; set; }
        public ExtendedSignerDetails SignerDetails { get; set; }
    }
}
