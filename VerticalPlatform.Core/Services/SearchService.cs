/*
 * Reads and writes per-site relevancy rows in content_relevancy. The two GetContentRelevancy
 * overloads pass their arguments on to SearchContentRelevancy, which builds one filtered and paged
 * query. Every read shares RelevancyColumns and ReadRelevancy. Saving chooses INSERT or UPDATE by
 * Id and writes the returned id back onto the entity. A null content property id is stored as 0
 * and read back as null.
 */
using System.Data;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Services
{
    /// <summary>
    /// Search relevance: how much a match in a content property weighs, per site (table content_relevancy).
    /// </summary>
    public class SearchService
    {
        /// <summary>
        /// count(*) OVER () puts on each row the number of rows the WHERE clause matched, worked
        /// out before OFFSET and LIMIT apply. One query therefore carries both the page and the
        /// total.
        /// </summary>
        private const string RelevancyColumns = "SELECT content_relevancy_id, site_id, content_type_id, content_property_id, content_property_name, " +
            "relevancy_score, enabled, count(*) OVER () AS total_count FROM content_relevancy";

        public ContentRelevancy GetContentRelevancyById(int contentRelevancyId)
        {
            // Uses the shared column list, so the window count here is at most 1.
            return DataAccess.QuerySingle(RelevancyColumns + " WHERE content_relevancy_id = @contentRelevancyId", new { contentRelevancyId }, ReadRelevancy);
        }

        public ContentRelevancyCollection GetContentRelevancy(int siteId, int pageSize, int pageIndex)
        {
            return SearchContentRelevancy(siteId, null, null, pageSize, pageIndex);
        }

        public ContentRelevancyCollection GetContentRelevancy(int siteId, ContentType contentType, int pageSize, int pageIndex)
        {
            return SearchContentRelevancy(siteId, contentType, null, pageSize, pageIndex);
        }

        /// <summary>
        /// One page (1-based pageIndex) of the site's relevancies of the content type (null: all) whose property name holds
        /// searchText (null: all); TotalCount is the count of all matches.
        /// </summary>
        public ContentRelevancyCollection SearchContentRelevancy(int siteId, ContentType? contentType, string searchText, int pageSize, int pageIndex)
        {
            ContentRelevancyCollection list = new ContentRelevancyCollection();
            int total;
            // The ::int and ::text casts give the parameters a type even when they are null, so
            // PostgreSQL can check IS NULL. The offset comes from the 1-based page: pageIndex 3
            // with pageSize 20 gives OFFSET 40. ILIKE with % on both sides makes the name match a
            // case-insensitive substring match.
            list.AddRange(DataAccess.QueryPage(RelevancyColumns +
                " WHERE site_id = @siteId AND (@type::int IS NULL OR content_type_id = @type::int) " +
                "AND (@searchText::text IS NULL OR content_property_name ILIKE '%' || @searchText::text || '%') " +
                "ORDER BY content_type_id, content_property_name OFFSET @offset LIMIT @pageSize",
                new { siteId, type = (int?)contentType, searchText, offset = (pageIndex - 1) * pageSize, pageSize }, ReadRelevancy, out total));
            list.TotalCount = total;
            return list;
        }

        /// <summary>
        /// Inserts the relevancy (Id 0) or updates it; a property the site has a relevancy for already is a ConstraintException.
        /// </summary>
        public void SaveContentRelevancy(ContentRelevancy relevancy)
        {
            // Both statements end in RETURNING content_relevancy_id, so one ExecuteScalar sets Id
            // on insert and on update alike. The UPDATE leaves site_id as it was. A null
            // ContentPropertyId is written as 0.
            relevancy.Id = (int)DataAccess.ExecuteScalar(relevancy.Id == 0
                ? "INSERT INTO content_relevancy (site_id, content_type_id, content_property_id, content_property_name, relevancy_score, enabled) " +
                  "VALUES (@SiteId, @type, @ContentPropertyId, @ContentPropertyName, @RelevancyScore, @Enabled) RETURNING content_relevancy_id"
                : "UPDATE content_relevancy SET content_type_id = @type, content_property_id = @ContentPropertyId, content_property_name = @ContentPropertyName, " +
                  "relevancy_score = @RelevancyScore, enabled = @Enabled WHERE content_relevancy_id = @Id RETURNING content_relevancy_id",
                new { relevancy.Id, relevancy.SiteId, type = (int)relevancy.ContentType, ContentPropertyId = relevancy.ContentPropertyId ?? 0, relevancy.ContentPropertyName, relevancy.RelevancyScore, relevancy.Enabled });
        }

        public void DeleteContentRelevancyById(int contentRelevancyId)
        {
            DataAccess.Execute("DELETE FROM content_relevancy WHERE content_relevancy_id = @contentRelevancyId", new { contentRelevancyId });
        }

        /// <summary>
        /// Turns the stored 0 back into a null ContentPropertyId, mirroring SaveContentRelevancy.
        /// </summary>
        private static ContentRelevancy ReadRelevancy(IDataRecord r)
        {
            return new ContentRelevancy
            {
                Id = r.Get<int>("content_relevancy_id"),
                SiteId = r.Get<int>("site_id"),
                ContentType = (ContentType)r.Get<int>("content_type_id"),
                ContentPropertyId = r.Get<int>("content_property_id") == 0 ? (int?)null : r.Get<int>("content_property_id"),
                ContentPropertyName = r.Get<string>("content_property_name"),
                RelevancyScore = r.Get<int>("relevancy_score"),
                Enabled = r.Get<bool>("enabled")
            };
        }
    }
}
