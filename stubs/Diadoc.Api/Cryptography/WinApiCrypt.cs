// Stand-in for the Diadoc SDK's WinApiCrypt: certificates from Mono's X509 stores, CMS signing and decryption.
// Not the maker's code.
namespace Diadoc.Api.Cryptography
{
    public class WinApiCrypt
    {
    }
}
