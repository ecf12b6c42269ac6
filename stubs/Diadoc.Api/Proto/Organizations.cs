// Stand-in for the Diadoc SDK's organization types (Diadoc.Api.Proto): organizations, boxes, departments,
// addresses, users and the list that the caller walks with Count and Item(i). Written from the callers; not the
// maker's code.
using System.Collections;
using System.Collections.Generic;

namespace Diadoc.Api.Proto
{
    /// <summary>A list read by index: Count and Item(i).</summary>
    public class ReadonlyList : IEnumerable
    {
        private readonly IList _items;

        public ReadonlyList(IList items)
        {
            _items = items;
        }

        public int Count
        {
            get { return _items.Count; }
        }

        public object Item(int index)
        {
            return _items[index];
        }

        public IEnumerator GetEnumerator()
        {
            return _items.GetEnumerator();
        }
    }

    public class RussianAddress
    {
        public string ZipCode { get; set; }
        public string Region { get; set; }
        public string Territory { get; set; }
        public string City { get; set; }
        public string Locality { get; set; }
        public string Street { get; set; }
        public string Building { get; set; }
        public string Block { get; set; }
        public string Apartment { get; set; }
    }

    public class Address
    {
        public RussianAddress RussianAddress { get; set; }
    }

    public class Box
    {
        public string BoxId { get; set; }
        public string Title { get; set; }
        public Organization Organization { get; set; }
    }

    public class Department
    {
        public string DepartmentId { get; set; }
        public string ParentDepartmentId { get; set; }
        public string Kpp { get; set; }
        public string Name { get; set; }
        public string Abbreviation { get; set; }
        public Address Address { get; set; }
    }

    public class Organization
    {
        public string OrgId { get; set; }
        public string Inn { get; set; }
        public string Kpp { get; set; }
        public string FullName { get; set; }
        public string ShortName { get; set; }
        public Address Address { get; set; }
        internal List<Box> Boxes = new List<Box>();
        public List<Department> Departments = new List<Department>();

        public ReadonlyList BoxesList
        {
            get { return new ReadonlyList(Boxes); }
        }

        public ReadonlyList DepartmentsList
        {
            get { return new ReadonlyList(Departments); }
        }
    }

    public class OrganizationList
    {
        internal List<Organization> Organizations = new List<Organization>();

        public ReadonlyList OrganizationsList
        {
            get { return new ReadonlyList(Organizations); }
        }

        public IEnumerator GetEnumerator()
        {
            return Organizations.GetEnumerator();
        }
    }

    public class GetOrganizationsByInnListRequest
    {
        internal readonly List<string> Inns = new List<string>();

        public void AddInn(string inn)
        {
            Inns.Add(inn);
        }
    }

    public class User
    {
        public string LastName { get; set; }
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
    }
}
