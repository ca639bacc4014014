using System;
using System.Configuration;
using System.Globalization;

namespace VerticalPlatform.Admin.Web.Configuration
{
    /// <summary>
    /// The admin site's settings, read from the appSettings of the site's Web.config; each key is the member's name
    /// without a leading "Get". EvlaRix's pages reach it as EvlaRix.Configuration.
    /// </summary>
    public class Configuration
    {
        public static bool GetActiveDirectyEnable()
        {
            string value = GetSetting("ActiveDirectyEnable");
            return !string.IsNullOrEmpty(value) && bool.Parse(value);
        }

        public static string GetActiveDirectoryDomain()
        {
            return GetSetting("ActiveDirectoryDomain");
        }

        public static string ActiveDirectyUser
        {
            get { return GetSetting("ActiveDirectyUser"); }
        }

        public static string ActiveDirectyPassword
        {
            get { return GetSetting("ActiveDirectyPassword"); }
        }

        public static string AdminLoginPasswordRegex
        {
            get { return GetSetting("AdminLoginPasswordRegex"); }
        }

        public static string LockedAccountsContactAdmin
        {
            get { return GetSetting("LockedAccountsContactAdmin"); }
        }

        /// <summary>
        /// Days a password stays valid after it was changed.
        /// </summary>
        public static int PasswordValidDuration
        {
            get { return int.Parse(GetSetting("PasswordValidDuration"), CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// Days before a password expires from which the user is told to change it.
        /// </summary>
        public static int PasswordExpirationNotificationDuration
        {
            get { return int.Parse(GetSetting("PasswordExpirationNotificationDuration"), CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// The token that the admin site sends to the media server.
        /// </summary>
        public static string GetMediaSiteAuthToken()
        {
            return GetSetting("MediaSiteAuthToken");
        }

        /// <summary>
        /// Rows on a page of the admin lists.
        /// </summary>
        public static int GetDefaultPageSize()
        {
            return int.Parse(GetSetting("DefaultPageSize"), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Recipients that a segment's recipient report downloads at once; a bigger report is made offline.
        /// </summary>
        public static int GetExcelReportRecipientLimit
        {
            get { return int.Parse(GetSetting("ExcelReportRecipientLimit"), CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// The secret that signs the public users' links to their subscription preferences.
        /// </summary>
        public static string SubscriptionPreferencesHMACSecretKey
        {
            get { return GetSetting("SubscriptionPreferencesHMACSecretKey"); }
        }

        private static string GetSetting(string key)
        {
            return ConfigurationManager.AppSettings[key];
        }

        /// <summary>
        /// Gets the count of products above which a category's Excel file is made offline and mailed.
        /// </summary>
        public static int GetExcelReportGenarateProductLimit
        {
            get { return int.Parse(GetSetting("ExcelReportGenarateProductLimit"), CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// Gets the count of search options above which a search group's options report is made offline and mailed.
        /// </summary>
        public static int SearchOptionsGenerateLimit
        {
            get { return int.Parse(GetSetting("SearchOptionsGenerateLimit"), CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// Rows on a page of the media site manager's files and folders.
        /// </summary>
        public static int GetMediaPageSize()
        {
            return int.Parse(GetSetting("MediaPageSize"), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The largest request, in kilobytes, that an upload may send (httpRuntime's maxRequestLength).
        /// </summary>
        public static int GetHttpRequestLength()
        {
            return int.Parse(GetSetting("HttpRequestLength"), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Rows on a page of the lists that page by the query string (the exhibitions' pager), and the page links that
        /// ModuleAdmin/Pager.ascx shows.
        /// </summary>
        public static int GetPagerSize()
        {
            return int.Parse(GetSetting("PagerSize"), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Rows on a page of the vendor list.
        /// </summary>
        public static int GetVendorListingPageSize()
        {
            return int.Parse(GetSetting("VendorListingPageSize"), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Gets the count of a vendor's products above which enabling or disabling them with the vendor is left to the background program.
        /// </summary>
        public static int ToggleVendorAssociatedProductMaxCount
        {
            get { return int.Parse(GetSetting("ToggleVendorAssociatedProductMaxCount"), CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// Suggestions that an autocomplete of the pages (AjaxService) offers at most.
        /// </summary>
        public static int GetAutoCompletePageSize()
        {
            return int.Parse(GetSetting("AutoCompletePageSize"), CultureInfo.InvariantCulture);
        }
    }
}
