/*
 * Normalizes a Panamanian TIN, then requires at least eight characters and one of three
 * upper-cased shapes. Unlike the other checks, the Result starts with no status and is set to
 * VALID only at the end. IsValidStruct tests the shape and, as a side effect, writes the taxpayer
 * type into the shared Result.
 */
using MisaRo.Lib.Checkers;
using MisaRo.Lib.Classes;
using System;

namespace DradeRio.Lib.Checkers.NorthAmerica
{
    public class PanamaCheck : Check, ICheck
    {
        private const int MinLength = 8;
        private const string PatternInd = @"^(PE\d{4,}|N\d{4,}|E\d{4,}|\dNT\d{4,})$";
        private const string PatternEnt = @"^(\d{8}3\d{6}|\d{9}2\d{6})$";
        private const string PatternCommon = @"^\d{8,}$";

        public Result Validate(string tin)
        {
            Result rez = new Result
            {
                AlgorithmSource = @"https://www.oecd.org/content/dam/oecd/en/topics/policy-issue-focus/aeoi/panama-tin.pdf",
            };
            // "DV:" is removed before "DV" so the colon does not survive. For example, "8-123-456
            // DV 12" becomes "8123456  12" and then "812345612", which is nine digits. An empty
            // string left after this cleanup also fails the length check below.
            tin = tin.Replace("-", "").Replace("DV:", "").Replace("DV", "").Replace("  ", "").Trim();
            if (string.IsNullOrEmpty(tin) || tin.Length < MinLength)
            {
                rez.Status = Result.StatusCode.INVALID_LENGTH;
                return rez;
            }
            rez.Steps++;

            // Upper-casing lets "pe123456" match the PE form.
            if (!IsValidStruct(tin.ToUpper(), rez))
            {
                rez.Status = Result.StatusCode.INVALID_PATTERN;
                return rez;
            }
            rez.Status = Result.StatusCode.VALID;
            return rez;
        }
        private bool IsValidStruct(string tin, Result rez)
        {
            // Order matters here. Individual forms are tried first, then the 15- or 16-digit
            // entity forms. PatternCommon accepts any remaining all-digit string of eight or more
            // without setting a type, as in the "812345612" example.
            if (IsFollowPattern(tin, PatternInd))
            {
                rez.TaxPayerType = Constants.Individ;
                return true;
            }
            else if (IsFollowPattern(tin, PatternEnt))
            {
                rez.TaxPayerType = Constants.Entity;
                return true;
            }
            else if (IsFollowPattern(tin, PatternCommon))
                return true;
            return false;
        }
    }
}
