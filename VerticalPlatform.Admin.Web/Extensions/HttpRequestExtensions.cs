using System;
using System.Web;

namespace VerticalPlatform.Admin.Web.Extensions
{
    public static class HttpRequestExtensions
    {
        /// <summary>
        /// Tells whether Js/PopupDialog.js opened the request in its modal iframe (it adds inframe=1 to the url).
        /// </summary>
        public static bool IsInDialogFrame(this HttpRequest request)
        {
            return request.QueryString["inframe"] == "1";
        }

        /// <summary>
        /// Gets the path and query of the referring page of this site, or null when there is none.
        /// </summary>
        public static string GetLocalReferrer(this HttpRequest request)
        {
            Uri referrer = request.UrlReferrer;
            if (referrer != null && string.Equals(referrer.Host, request.Url.Host, StringComparison.OrdinalIgnoreCase))
            {
                return referrer.PathAndQuery;
            }

            return null;
        }
    }
}
