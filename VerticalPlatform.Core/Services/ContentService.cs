using System;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Data.Entities.Reporting;

namespace VerticalPlatform.Core.Services
{
    /// <summary>
    /// Content items' metadata and their relations.
    /// </summary>
    public class ContentService
    {
        /// <summary>
        /// The rows startRow to endRow (1-based) of the content metadata of the site and content type (null: all), with the
        /// count of all rows.
        /// </summary>
        public ContentMetadataRecordCollection GetContentMetadataInformation(int? siteId, int? contentTypeId, int startRow, int endRow)
        {
            var args = new { siteId, contentTypeId, offset = Math.Max(startRow - 1, 0), count = Math.Max(endRow - startRow + 1, 0) };
            const string Where =
                " FROM content_metadata m JOIN site s ON s.site_id = m.site_id " +
                "WHERE m.enabled AND (@siteId::integer IS NULL OR m.site_id = @siteId::integer) AND (@contentTypeId::integer IS NULL OR m.content_type_id = @contentTypeId::integer)";

            ContentMetadataRecordCollection records = new ContentMetadataRecordCollection();
            records.AddRange(DataAccess.Query(
                "SELECT s.site_name, m.content_type_id, m.content_id, m.title, m.description, m.keywords" + Where +
                " ORDER BY s.site_name, m.content_type_id, m.content_id OFFSET @offset LIMIT @count",
                args,
                r => new ContentMetadataRecord
                {
                    SiteName = r.Get<string>("site_name"),
                    ContentType = ((ContentType)r.Get<int>("content_type_id")).ToString(),
                    ContentId = r.Get<int>("content_id"),
                    Title = r.Get<string>("title"),
                    Description = r.Get<string>("description"),
                    Keywords = r.Get<string>("keywords")
                }));
            records.TotalCount = Convert.ToInt32(DataAccess.ExecuteScalar("SELECT count(*)" + Where, args));
            return records;
        }
    }
}
