/*
 * Validates a Marshall Islands TIN after removing dashes. An 8-digit number starting with 04 is an
 * individual's, and a 7-digit number ending in 04 is an entity's. Status starts VALID and becomes
 * INVALID_LENGTH or INVALID_PATTERN on failure.
 */
using MisaRo.Lib.Classes;

namespace MisaRo.Lib.Checkers
{
    public class MarshallIslandsCheck : Check, ICheck
    {
        private int[] Lenght = new int[] { 7 , 8 };
        /// <summary>
        /// This pattern is eight characters, so it applies only to length 8, while the entity
        /// pattern is seven characters. For example, 04123456 is an individual and 1234504 is an
        /// entity.
        /// </summary>
        private const string PatternIndi = "^04\\d{6}$";
        private const string PatternEnti = "^\\d{5}04$";

        public Result Validate(string tin)
        {
            var rez = new Result { AlgorithmSource = "https://www.oecd.org/tax/automatic-exchange/crs-implementation-and-assistance/tax-identification-numbers/Marshall-Islands-TIN.pdf", Status = Result.StatusCode.VALID };

            tin = RemoveChars(tin, "-");
            
            if (!IsFollowLength(tin, Lenght))
            {
                rez.Status = Result.StatusCode.INVALID_LENGTH;
                return rez;
            }

            rez.Steps++;
            
            if (IsFollowPattern(tin, PatternIndi))
            {
                rez.TaxPayerType = Constants.Individ;
            }
            else if (IsFollowPattern(tin, PatternEnti))
            {
                rez.TaxPayerType = Constants.Entity;
            }           
            else
            {
                // No early return is needed because nothing else follows.
                rez.Status = Result.StatusCode.INVALID_PATTERN;
            }

            return rez;
        }
    }
}
