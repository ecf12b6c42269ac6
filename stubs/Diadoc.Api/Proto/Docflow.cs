// Stand-in for the Diadoc SDK's docflow types (Diadoc.Api.Proto.Docflow): a revocation docflow and the recipient's
// signature in it, as the caller builds them. Written from the callers; not the maker's code.
namespace Diadoc.Api.Proto.Docflow
{
    /// <summary>The caller only creates one; it carries nothing that is read.</summary>
    public class Timestamp
    {
    }

    public class Content
    {
        public byte[] Data { get; set; }
        public int Size { get; set; }
    }

    public class Entity
    {
        public string EntityId { get; set; }
        public Content Content { get; set; }
    }

    public class Signature
    {
        public Entity Entity { get; set; }
        public string SignerBoxId { get; set; }
    }

    public class RecipientSignatureDocflow
    {
        public bool IsFinished { get; set; }
        public Timestamp DeliveryTimestamp { get; set; }
        public Signature RecipientSignature { get; set; }
    }

    public class RevocationDocflow
    {
        public bool IsFinished { get; set; }
        public string InitiatorBoxId { get; set; }
        public bool IsRevocationAccepted { get; set; }
        public bool IsRevocationRejected { get; set; }
        public RecipientSignatureDocflow RecipientSignatureDocflow { get; set; }
    }
}
