/*
 * Reads a vendor's recorded click-throughs and detail page views over a span of days. Each method
 * runs one parameterized query through DataAccess, maps every row into an entity and adds the
 * entities to a typed collection in creation order. Both methods use the same day-range rule: the
 * start is cut to midnight and the end is moved to the following midnight.
 */
using System;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Services
{
    /// <summary>
    /// The click-throughs and detail page views that the public sites record, for a vendor's analytics.
    /// </summary>
    public class AnalyticsService
    {
        /// <summary>
        /// The click-throughs of the vendor's content recorded between the two days (both included).
        /// </summary>
        public PageClickThroughCollection GetPageClickThroughListByVendorAndDateRange(int vendorId, DateTime fromDate, DateTime toDate)
        {
            PageClickThroughCollection clickThroughs = new PageClickThroughCollection();
            // The range is half-open on whole days. Both dates lose their time of day and toDate
            // is moved one day on, so a toDate at 15:30 still takes in rows up to 23:59:59 of that
            // day but none from the next midnight. A toDate earlier than fromDate finds no rows. A
            // toDate on the last day DateTime can hold makes AddDays throw.
            clickThroughs.AddRange(DataAccess.Query(
                "SELECT page_click_through_id, site_id, url_id, content_type_id, content_id, vendor_id, created FROM page_click_through " +
                "WHERE vendor_id = @vendorId AND created >= @fromDate AND created < @toDate ORDER BY created",
                new { vendorId, fromDate = fromDate.Date, toDate = toDate.Date.AddDays(1) },
                r => new PageClickThrough
                {
                    Id = r.Get<int>("page_click_through_id"),
                    SiteId = r.Get<int>("site_id"),
                    UrlId = r.Get<int>("url_id"),
                    ContentType = (ContentType)r.Get<int>("content_type_id"),
                    ContentId = r.Get<int>("content_id"),
                    VendorId = r.Get<int?>("vendor_id"),
                    Created = r.Get<DateTime>("created")
                }));
            return clickThroughs;
        }

        /// <summary>
        /// The views of the detail pages of the vendor's content recorded between the two days (both included).
        /// </summary>
        public ContentPageViewCollection GetContentPageViewListByVendorAndDateRange(int vendorId, DateTime fromDate, DateTime toDate)
        {
            ContentPageViewCollection pageViews = new ContentPageViewCollection();
            // Uses the same whole-day range as the click-through query; this table has no url_id,
            // so the mapping sets no UrlId.
            pageViews.AddRange(DataAccess.Query(
                "SELECT content_page_view_id, site_id, content_type_id, content_id, vendor_id, created FROM content_page_view " +
                "WHERE vendor_id = @vendorId AND created >= @fromDate AND created < @toDate ORDER BY created",
                new { vendorId, fromDate = fromDate.Date, toDate = toDate.Date.AddDays(1) },
                r => new ContentPageView
                {
                    Id = r.Get<int>("content_page_view_id"),
                    SiteId = r.Get<int>("site_id"),
                    ContentType = (ContentType)r.Get<int>("content_type_id"),
                    ContentId = r.Get<int>("content_id"),
                    VendorId = r.Get<int?>("vendor_id"),
                    Created = r.Get<DateTime>("created")
                }));
            return pageViews;
        }
    }
}
