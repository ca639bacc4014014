using System;
using System.Collections.Specialized;
using VerticalPlatform.BulkEmail.Interfaces;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.BulkEmail
{
    /// <summary>
    /// Makes the e-mail provider's client: the class that its parameters name (ProviderType, "type, assembly"), made with the parameters.
    /// </summary>
    public static class BulkEmailFactory
    {
        public static IBulkEmailProvider GetProvider(EmailProvider provider, NameValueCollection parameters)
        {
            string typeName = parameters["ProviderType"];
            Type type = string.IsNullOrEmpty(typeName) ? null : Type.GetType(typeName);
            if (type == null)
            {
                throw new BulkEmailException("The e-mail provider " + provider + " is not set up.");
            }

            return (IBulkEmailProvider)Activator.CreateInstance(type, parameters);
        }
    }
}
