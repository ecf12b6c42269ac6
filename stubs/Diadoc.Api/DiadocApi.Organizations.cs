// Stand-in for the Diadoc SDK's DiadocApi client, this file: organizations, boxes and counteragents, answered
// from the data folder's organizations and counteragent relations; acquiring and breaking change the relation.
// Not the maker's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Diadoc.Api.Proto;

namespace Diadoc.Api
{
    public partial class DiadocApi
    {
        private const int CounteragentsPageSize = 100;

        private static Address ToAddress(XmlElement owner)
        {
            XmlElement e = owner["address"];
            if (e == null)
            {
                return null;
            }
            return new Address
            {
                RussianAddress = new RussianAddress
                {
                    ZipCode = e.GetAttribute("zipCode"),
                    Region = e.GetAttribute("region"),
                    Territory = e.GetAttribute("territory"),
                    City = e.GetAttribute("city"),
                    Locality = e.GetAttribute("locality"),
                    Street = e.GetAttribute("street"),
                    Building = e.GetAttribute("building"),
                    Block = e.GetAttribute("block"),
                    Apartment = e.GetAttribute("apartment"),
                },
            };
        }

        internal static Organization ToOrganization(XmlElement e)
        {
            var org = new Organization
            {
                OrgId = e.GetAttribute("orgId"),
                Inn = e.GetAttribute("inn"),
                Kpp = e.GetAttribute("kpp"),
                FullName = e.GetAttribute("fullName"),
                ShortName = e.GetAttribute("shortName"),
                Address = ToAddress(e),
            };
            foreach (XmlElement b in e.GetElementsByTagName("box"))
            {
                org.Boxes.Add(new Box { BoxId = b.GetAttribute("boxId"), Title = b.GetAttribute("title"), Organization = org });
            }
            foreach (XmlElement d in e.GetElementsByTagName("department"))
            {
                org.Departments.Add(new Department
                {
                    DepartmentId = d.GetAttribute("departmentId"),
                    ParentDepartmentId = d.GetAttribute("parentDepartmentId"),
                    Kpp = d.GetAttribute("kpp"),
                    Name = d.GetAttribute("name"),
                    Abbreviation = d.GetAttribute("abbreviation"),
                    Address = ToAddress(d),
                });
            }
            return org;
        }

        private static XmlElement OrganizationElement(XmlDocument data, string orgId)
        {
            XmlElement e = Find(data, "organization", "orgId", orgId ?? "");
            if (e == null)
            {
                throw new ArgumentException("Диадок: организация не найдена: " + orgId + " (404)");
            }
            return e;
        }

        public Organization GetOrganizationById(string orgId)
        {
            return ToOrganization(OrganizationElement(LoadData(), orgId));
        }

        public Box GetBox(string boxId)
        {
            XmlElement b = Find(LoadData(), "box", "boxId", boxId ?? "");
            if (b == null)
            {
                throw new ArgumentException("Диадок: ящик не найден: " + boxId + " (404)");
            }
            return ToOrganization((XmlElement)b.ParentNode).Boxes.Find(x => x.BoxId == boxId);
        }

        /// <summary>The organizations the signed-in user works in.</summary>
        public OrganizationList GetMyOrganizations(string authToken, bool autoRegister)
        {
            XmlDocument data = LoadData();
            var list = new OrganizationList();
            foreach (string orgId in CheckToken(data, authToken).GetAttribute("orgs").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                list.Organizations.Add(ToOrganization(OrganizationElement(data, orgId)));
            }
            return list;
        }

        private static List<Organization> OrganizationsByInns(XmlDocument data, GetOrganizationsByInnListRequest request)
        {
            var orgs = new List<Organization>();
            foreach (string inn in request.Inns)
            {
                foreach (XmlElement e in data.DocumentElement.GetElementsByTagName("organization"))
                {
                    if (e.GetAttribute("inn") == inn)
                    {
                        orgs.Add(ToOrganization(e));
                    }
                }
            }
            return orgs;
        }

        /// <summary>The organizations registered with these INNs.</summary>
        public OrganizationList GetOrganizationsByInnList(GetOrganizationsByInnListRequest request)
        {
            return new OrganizationList { Organizations = OrganizationsByInns(LoadData(), request) };
        }

        /// <summary>The organizations registered with these INNs, with their relation to my organization.</summary>
        public OrganizationWithCounteragentStatusList GetOrganizationsByInnList(string authToken, string myOrgId, GetOrganizationsByInnListRequest request)
        {
            XmlDocument data = LoadData();
            CheckMember(CheckToken(data, authToken), myOrgId);
            var list = new OrganizationWithCounteragentStatusList();
            foreach (Organization org in OrganizationsByInns(data, request))
            {
                list.Organizations.Add(new OrganizationWithCounteragentStatus { Organization = org, CounteragentStatus = StatusOf(data, myOrgId, org.OrgId) });
            }
            return list;
        }

        private static XmlElement Relation(XmlDocument data, string orgId, string withOrgId)
        {
            foreach (XmlElement e in data.DocumentElement.GetElementsByTagName("counteragent"))
            {
                if (e.GetAttribute("org") == orgId && e.GetAttribute("with") == withOrgId)
                {
                    return e;
                }
            }
            return null;
        }

        /// <summary>The relation of one organization to another, as the first sees it.</summary>
        private static CounteragentStatus StatusOf(XmlDocument data, string orgId, string withOrgId)
        {
            XmlElement e = Relation(data, orgId, withOrgId);
            return e == null ? CounteragentStatus.NotInCounteragentList
                : (CounteragentStatus)Enum.Parse(typeof(CounteragentStatus), e.GetAttribute("status"));
        }

        private static void SetStatus(XmlDocument data, string orgId, string withOrgId, CounteragentStatus status, string message)
        {
            XmlElement e = Relation(data, orgId, withOrgId);
            if (e == null)
            {
                e = data.CreateElement("counteragent");
                e.SetAttribute("org", orgId);
                e.SetAttribute("with", withOrgId);
                data.DocumentElement.AppendChild(e);
            }
            e.SetAttribute("status", status.ToString());
            if (message != null)
            {
                e.SetAttribute("message", message);
            }
        }

        /// <summary>One page of my organization's counteragents, in the order of their index keys, after the given key.</summary>
        public CounteragentList GetCounteragents(string authToken, string myOrgId, string counteragentStatus, string afterIndexKey, string query, int? pageSize)
        {
            XmlDocument data = LoadData();
            CheckMember(CheckToken(data, authToken), myOrgId);
            var all = new List<Counteragent>();
            foreach (XmlElement e in data.DocumentElement.GetElementsByTagName("counteragent"))
            {
                Organization org = e.GetAttribute("org") == myOrgId ? ToOrganization(OrganizationElement(data, e.GetAttribute("with"))) : null;
                if (org != null && (String.IsNullOrEmpty(counteragentStatus) || e.GetAttribute("status") == counteragentStatus)
                    && (String.IsNullOrEmpty(query) || (org.Inn + " " + org.FullName).IndexOf(query, StringComparison.OrdinalIgnoreCase) >= 0))
                {
                    all.Add(new Counteragent { IndexKey = org.OrgId, Organization = org, CurrentStatus = StatusOf(data, myOrgId, org.OrgId) });
                }
            }
            all.Sort((a, b) => String.CompareOrdinal(a.IndexKey, b.IndexKey));
            var list = new CounteragentList { TotalCount = all.Count };
            foreach (Counteragent c in all)
            {
                if (list.Counteragents.Count < (pageSize ?? CounteragentsPageSize)
                    && (String.IsNullOrEmpty(afterIndexKey) || String.CompareOrdinal(c.IndexKey, afterIndexKey) > 0))
                {
                    list.Counteragents.Add(c);
                }
            }
            return list;
        }

        public Counteragent GetCounteragent(string authToken, string myOrgId, string counteragentOrgId)
        {
            XmlDocument data = LoadData();
            CheckMember(CheckToken(data, authToken), myOrgId);
            Organization org = ToOrganization(OrganizationElement(data, counteragentOrgId));
            return new Counteragent { IndexKey = org.OrgId, Organization = org, CurrentStatus = StatusOf(data, myOrgId, org.OrgId) };
        }

        /// <summary>The certificates that the counteragent's users have signed in with.</summary>
        public ReadonlyList GetCounteragentCertificates(string authToken, string myOrgId, string counteragentOrgId)
        {
            XmlDocument data = LoadData();
            CheckMember(CheckToken(data, authToken), myOrgId);
            OrganizationElement(data, counteragentOrgId);
            var certificates = new List<byte[]>();
            foreach (XmlElement s in data.DocumentElement.GetElementsByTagName("session"))
            {
                XmlElement user = Find(data, "user", "login", s.GetAttribute("login"));
                if (s.HasAttribute("certificate") && WorksIn(user, counteragentOrgId))
                {
                    certificates.Add(Convert.FromBase64String(s.GetAttribute("certificate")));
                }
            }
            return new ReadonlyList(certificates);
        }

        /// <summary>Invites an organization (by id or INN) to be a counteragent, or accepts its invitation.</summary>
        public AsyncMethodResult AcquireCounteragent(string authToken, string myOrgId, AcquireCounteragentRequest request, string myDepartmentId)
        {
            XmlDocument data = LoadData();
            CheckMember(CheckToken(data, authToken), myOrgId);
            Organization me = ToOrganization(OrganizationElement(data, myOrgId));
            if (!String.IsNullOrEmpty(myDepartmentId) && me.Departments.Find(d => d.DepartmentId == myDepartmentId) == null)
            {
                throw new ArgumentException("Диадок: подразделение не найдено: " + myDepartmentId + " (404)");
            }
            string withOrgId = request.OrgId;
            if (String.IsNullOrEmpty(withOrgId))
            {
                var byInn = new GetOrganizationsByInnListRequest();
                byInn.AddInn(request.Inn);
                List<Organization> found = OrganizationsByInns(data, byInn);
                withOrgId = found.Count > 0 ? found[0].OrgId : null;
            }
            OrganizationElement(data, withOrgId);
            if (withOrgId == myOrgId)
            {
                throw new ArgumentException("Диадок: организация не может быть своим контрагентом (400)");
            }
            string taskId = Guid.NewGuid().ToString();
            CounteragentStatus mine = StatusOf(data, myOrgId, withOrgId);
            if (mine == CounteragentStatus.InvitesMe || mine == CounteragentStatus.IsMyCounteragent)
            {
                SetStatus(data, myOrgId, withOrgId, CounteragentStatus.IsMyCounteragent, null);
                SetStatus(data, withOrgId, myOrgId, CounteragentStatus.IsMyCounteragent, request.MessageToCounteragent);
            }
            else
            {
                SetStatus(data, myOrgId, withOrgId, CounteragentStatus.IsInvitedByMe, null);
                SetStatus(data, withOrgId, myOrgId, CounteragentStatus.InvitesMe, request.MessageToCounteragent);
            }
            if (request.InvitationDocument != null && request.InvitationDocument.SignedContent.Content != null)
            {
                string folder = Path.Combine(DataFolder, "invitations", taskId);
                Directory.CreateDirectory(folder);
                File.WriteAllBytes(Path.Combine(folder, Path.GetFileName(request.InvitationDocument.FileName)), request.InvitationDocument.SignedContent.Content);
                File.WriteAllBytes(Path.Combine(folder, "signature.p7s"), request.InvitationDocument.SignedContent.Signature ?? new byte[0]);
                Relation(data, withOrgId, myOrgId).SetAttribute("invitation", taskId);
            }
            SaveData(data);
            return new AsyncMethodResult { TaskId = taskId };
        }

        /// <summary>Ends the relation with a counteragent: it stays in both lists as rejected.</summary>
        public void BreakWithCounteragent(string authToken, string myOrgId, string counteragentOrgId, string comment)
        {
            XmlDocument data = LoadData();
            CheckMember(CheckToken(data, authToken), myOrgId);
            if (Relation(data, myOrgId, counteragentOrgId) == null)
            {
                throw new ArgumentException("Диадок: организация " + counteragentOrgId + " не в списке контрагентов (404)");
            }
            SetStatus(data, myOrgId, counteragentOrgId, CounteragentStatus.IsRejectedByMe, null);
            SetStatus(data, counteragentOrgId, myOrgId, CounteragentStatus.RejectsMe, comment);
            SaveData(data);
        }
    }
}
