/*
 * Treats Bahrain as a country that issues no TIN. The Result starts as VALID with NotProvideTin
 * set, and only a failed inherited length check against Lenght turns it into INVALID_LENGTH.
 */
using MisaRo.Lib.Classes;

namespace MisaRo.Lib.Checkers
{
    internal class BahrainCheck : Check, ICheck
    {
        private const int Lenght = 0;

        public Result Validate(string tin)
        {
            var rez = new Result {AlgorithmSource = "https://www.oecd.org/content/dam/oecd/en/topics/policy-issue-focus/aeoi/bahrain-tin.pdf", NotProvideTin = true, Status = Result.StatusCode.VALID};

            if (!IsFollowLength(tin, Lenght))
            {
                rez.Status = Result.StatusCode.INVALID_LENGTH;
                return rez;
            }

            return rez;
        }
    }
}
