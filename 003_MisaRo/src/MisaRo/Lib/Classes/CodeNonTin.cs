/*
 * A four-valued code, and Non, declared first, is the enum's default value 0.
 */
namespace MisaRo.Lib.Classes
{
    public enum CodeNonTin
    {
        Non,
        NotProvide,
        NotPossible,
        NotRequire
    }
}
