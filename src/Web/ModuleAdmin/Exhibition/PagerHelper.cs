/*
 * Converts the request's "pi" page number and the configured page size into an inclusive 1-based
 * record range. For example, page 3 with size 10 gives records 21 through 30.
 */
using System.Globalization;
using System.Web;

namespace EvlaRix.ModuleAdmin.Exhibition
{
    internal static class PagerHelper
    {
        internal static void GetDataRetrievalRange(out int startIndex, out int endIndex)
        {
            int currentPageIndex = 1;

            if (!string.IsNullOrEmpty(HttpContext.Current.Request.QueryString["pi"]))
            {
                currentPageIndex = int.Parse(HttpContext.Current.Request.QueryString["pi"], CultureInfo.InvariantCulture);
            }

            int pageSize = Configuration.GetPagerSize();

            startIndex = 1;

            // A page of 1, 0 or below keeps the start at record 1.
            if (currentPageIndex > 1)
            {
                startIndex = ((currentPageIndex - 1) * pageSize) + 1;
            }

            endIndex = startIndex + pageSize - 1;
        }
    }
}
