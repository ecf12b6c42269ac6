/*
 * String codes that checkers write into Result: payer type 1 is entity and 2 individual; gender 1
 * is male and 2 female.
 */
namespace MisaRo.Lib.Classes
{
    public class Constants
    {
        public const string Individ = "2";
        public const string Entity = "1";

        public const string Male = "1";
        public const string Female = "2";

        public const string A2Z = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
    }
}
