/*
 * Declares a COM-visible interface under a fixed GUID; Send and Receive return results only
 * through out parameters, and Receive takes requestId and fssGate, matching the outputs Send names
 * outRequestId and outFssGate.
 */
using System.Runtime.InteropServices;

namespace RENBERIO.Poved
{
    [ComVisible(true)]
    [Guid("BBEA5C75-B1A3-423F-820D-0D93940357B7")]
    public interface IPovedComClient
    {
        void Send(string periodFullName, string fssRegNumber, string povedDocumentPath, out int outResultState,
            out string outMessage, out string outRequestId, out string outFssGate);

        void Receive(string requestId, string fssGate, string fssRegNumber, out int outResultState,
            out string outRequestStatus, out string outMessage, out string outRequestId, out string outFssGate);

        void Ping(string msg);
        string Test();
    }
}
