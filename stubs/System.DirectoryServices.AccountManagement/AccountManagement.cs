// Stand-in for System.DirectoryServices.AccountManagement (the .NET Framework assembly, not in Mono):
// PrincipalContext, ContextType, Principal, UserPrincipal, GroupPrincipal, PrincipalSearcher and PrincipalSearchResult<T> as
// src/EvlaRix/Login.aspx.cs and ADGroupRole call them. No domain answers here: credentials never validate, a user is found in
// no domain, and a search finds no group.
// The code's own switch (Configuration.GetActiveDirectyEnable) keeps this path off.
using System.Collections;
using System.Collections.Generic;

namespace System.DirectoryServices.AccountManagement
{
    public enum ContextType
    {
        Machine = 0,
        Domain = 1,
        ApplicationDirectory = 2
    }

    public class PrincipalContext : IDisposable
    {
        public PrincipalContext(ContextType contextType, string name)
        {
        }

        public PrincipalContext(ContextType contextType, string name, string userName, string password)
        {
        }

        // No directory server answers: no credentials are valid.
        public bool ValidateCredentials(string userName, string password)
        {
            return false;
        }

        public void Dispose()
        {
        }
    }

    public class Principal : IDisposable
    {
        public string Name { get; set; }

        // A principal of no domain belongs to no group.
        public PrincipalSearchResult<Principal> GetGroups()
        {
            return new PrincipalSearchResult<Principal>(new List<Principal>());
        }

        public void Dispose()
        {
        }
    }

    public class UserPrincipal : Principal
    {
        // No directory server answers: no user is found.
        public static UserPrincipal FindByIdentity(PrincipalContext context, string identityValue)
        {
            return null;
        }
    }

    public class GroupPrincipal : Principal
    {
        public GroupPrincipal(PrincipalContext context)
        {
        }
    }

    public class PrincipalSearcher
    {
        public Principal QueryFilter { get; set; }

        // No directory server answers: the search finds nothing.
        public PrincipalSearchResult<Principal> FindAll()
        {
            return new PrincipalSearchResult<Principal>(new List<Principal>());
        }
    }

    public class PrincipalSearchResult<T> : IEnumerable<T>, IDisposable
    {
        private readonly List<T> _items;

        internal PrincipalSearchResult(List<T> items)
        {
            _items = items;
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Dispose()
        {
        }
    }
}
