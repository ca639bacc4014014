/*
 * Collects an e-mail provider's settings from appSettings: each key starting with
 * BulkEmail.{provider}. is kept under the rest of its name, which BulkEmailFactory then reads.
 */
using System.Collections.Specialized;
using System.Configuration;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.BulkEmail
{
    /// <summary>
    /// The e-mail providers' settings.
    /// </summary>
    public static class EmailHelper
    {
        /// <summary>
        /// The provider's parameters: the appSettings named BulkEmail.{provider}.{parameter}, by parameter.
        /// </summary>
        public static NameValueCollection GetProviderParameters(EmailProvider provider)
        {
            string prefix = "BulkEmail." + provider + ".";
            NameValueCollection parameters = new NameValueCollection();
            foreach (string key in ConfigurationManager.AppSettings.AllKeys)
            {
                // Ordinal, so the prefix's case must match exactly.
                if (key.StartsWith(prefix, System.StringComparison.Ordinal))
                {
                    parameters[key.Substring(prefix.Length)] = ConfigurationManager.AppSettings[key];
                }
            }

            // Empty when no key matches; BulkEmailFactory then finds no ProviderType and throws.
            return parameters;
        }
    }
}
