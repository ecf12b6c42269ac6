/*
 * Validates a Peru TIN of 11 digits starting with 10, 15 or 20, and sets the taxpayer type from
 * that prefix.
 */
using MisaRo.Lib.Checkers;
using MisaRo.Lib.Classes;

namespace RENBERIO.MisaRoWebApi.Lib.DradeRio.Lib.Checkers.SouthAmerica
{
    /// <summary>
    /// Проверка TIN Перу
    /// </summary>
    public class PeruCheck : Check, ICheck
    {
        public Result Validate(string tin)
        {
            var res = new Result { AlgorithmSource = "https://www.oecd.org/content/dam/oecd/en/topics/policy-issue-focus/aeoi/peru-tin.pdf", Status = Result.StatusCode.VALID };

            //длина
            if (!IsFollowLength(tin, 11))
            {
                res.Status = Result.StatusCode.INVALID_LENGTH;
                return res;
            }
            res.Steps++;

            //структура
            if(!IsFollowPattern(tin, @"^(10|15|20)\d{9}$"))
            {
                res.Status = Result.StatusCode.INVALID_PATTERN;
            }
            else if(tin.Substring(0,2)=="20")
            {
                // Prefix 20 marks an entity, while 10 and 15 fall to the individual branch. For
                // example, "20123456789" is Entity.
                res.TaxPayerType = Constants.Entity;
            }
            else
            {
                res.TaxPayerType = Constants.Individ;
            }

            // Status was preset to VALID and changes only when the pattern fails.
            return res;
        }
    }
}
