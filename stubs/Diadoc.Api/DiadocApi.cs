// Stand-in for the Diadoc SDK's DiadocApi client: it does the Diadoc service's part itself, over a local data
// folder that the "url" parameter names (a path or a file: URI). Not the maker's code.
using System;
using System.IO;
using Diadoc.Api.Cryptography;

namespace Diadoc.Api
{
    public partial class DiadocApi
    {
        internal readonly string ClientId;
        internal readonly string DataFolder;
        internal readonly WinApiCrypt Crypt;

        public DiadocApi(string apiClientId, string url, WinApiCrypt crypt)
        {
            ClientId = apiClientId;
            Crypt = crypt;
            DataFolder = url.StartsWith("file:", StringComparison.OrdinalIgnoreCase) ? new Uri(url).LocalPath : url;
            Directory.CreateDirectory(DataFolder);
        }
    }
}
