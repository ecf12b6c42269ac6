/*
 * Outcome of one Validate call: a StatusCode plus optional facts the checker derived, such as
 * payer type, gender and birth date, along with the source document link.
 */
namespace MisaRo.Lib.Classes
{
    public class Result
    {
        public enum StatusCode
        {
            INVALID_LENGTH,
            INVALID_PATTERN,
            INVALID_SYNTAX,
            VALID
        }

        public string TaxPayerType { get; set; }
        public string Gender { get; set; }
        public string BornDate { get; set; }
        public string AlgorithmSource { get; set; }
        public int Steps { get; set; }
        public string StructHint { get; set; }
        public bool NotProvideTin { get; set; }
        public StatusCode Status { get; set; }
    }
}
