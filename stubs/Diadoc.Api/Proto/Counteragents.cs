// Stand-in for the Diadoc SDK's counteragent types (Diadoc.Api.Proto): relations between organizations and their
// status, pages of counteragents, the acquire request. Written from the callers; not the maker's code.
using System.Collections;
using System.Collections.Generic;

namespace Diadoc.Api.Proto
{
    /// <summary>Status of a relation, as one organization sees the other.</summary>
    public enum CounteragentStatus
    {
        UnknownCounteragentStatus,
        IsMyCounteragent,
        InvitesMe,
        IsInvitedByMe,
        RejectsMe,
        IsRejectedByMe,
        NotInCounteragentList
    }

    public class Counteragent
    {
        public string IndexKey { get; set; }
        public Organization Organization { get; set; }
        public CounteragentStatus CurrentStatus { get; set; }
    }

    public class CounteragentList
    {
        public int TotalCount { get; set; }
        internal List<Counteragent> Counteragents = new List<Counteragent>();

        public ReadonlyList CounteragentsList
        {
            get { return new ReadonlyList(Counteragents); }
        }
    }

    public class OrganizationWithCounteragentStatus
    {
        public Organization Organization { get; set; }
        public CounteragentStatus CounteragentStatus { get; set; }
    }

    public class OrganizationWithCounteragentStatusList
    {
        internal List<OrganizationWithCounteragentStatus> Organizations = new List<OrganizationWithCounteragentStatus>();

        public IEnumerator GetEnumerator()
        {
            return Organizations.GetEnumerator();
        }
    }

    public class InvitationDocument
    {
        public string FileName { get; set; }
        public bool SignatureRequested { get; set; }
        public Events.SignedContent SignedContent { get; set; }
    }

    public class AcquireCounteragentRequest
    {
        public string OrgId { get; set; }
        public string Inn { get; set; }
        public InvitationDocument InvitationDocument { get; set; }
        public string MessageToCounteragent { get; set; }
    }

    public class AsyncMethodResult
    {
        public string TaskId { get; set; }
    }
}
