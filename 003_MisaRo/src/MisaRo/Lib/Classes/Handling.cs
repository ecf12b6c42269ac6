/*
 * This delegate has the same signature as ICheck.Validate, so any check's Validate method can be
 * stored as a Handling.
 */
namespace MisaRo.Lib.Classes
{
    public delegate Result Handling(string tin);
}
