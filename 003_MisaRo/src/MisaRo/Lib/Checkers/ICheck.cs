/*
 * Common contract: each country check takes a raw TIN string and returns a Result.
 */
using MisaRo.Lib.Classes;

namespace MisaRo.Lib.Checkers
{
    internal interface ICheck
    {
        Result Validate(string tin);
    }
}
