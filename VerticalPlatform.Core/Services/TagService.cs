using System.Data;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Services
{
    /// <summary>
    /// The tags of content items.
    /// </summary>
    public class TagService
    {
        /// <summary>
        /// The content item's tag link (null when it has none) and its tags by name.
        /// </summary>
        public TagInformation GetTagInformation(ContentType contentType, int contentId)
        {
            TagInformation information = new TagInformation();
            information.Content = DataAccess.QuerySingle(
                "SELECT content_tag_id, site_id, content_type_id, content_id, enabled FROM content_tag WHERE content_type_id = @contentType AND content_id = @contentId",
                new { contentType = (int)contentType, contentId },
                ReadContentTag);
            if (information.Content != null)
            {
                information.Tags.AddRange(QueryTags("WHERE t.content_tag_id = @contentTagId", new { contentTagId = information.Content.Id }));
            }

            return information;
        }

        /// <summary>
        /// The content item's tags by name.
        /// </summary>
        public TagCollection GetTags(ContentType contentType, int contentId)
        {
            return QueryTags("JOIN content_tag ct ON ct.content_tag_id = t.content_tag_id WHERE ct.content_type_id = @contentType AND ct.content_id = @contentId",
                new { contentType = (int)contentType, contentId });
        }

        /// <summary>
        /// The tags of that name (any case), on whatever content.
        /// </summary>
        public TagCollection GetTagsByTagName(string tagName)
        {
            return QueryTags("WHERE lower(t.tag_name) = lower(@tagName)", new { tagName = (tagName ?? string.Empty).Trim() });
        }

        /// <summary>
        /// The tag, or null.
        /// </summary>
        public Tag GetTag(int tagId)
        {
            TagCollection tags = QueryTags("WHERE t.tag_id = @tagId", new { tagId });
            return tags.Count > 0 ? tags[0] : null;
        }

        /// <summary>
        /// Adds (Id 0) or updates the tag; a tag needs the content tag (ContentTagId) of its content, else it fails (DataException).
        /// </summary>
        public void SaveTag(Tag tag)
        {
            object args = new
            {
                id = tag.Id,
                contentTagId = tag.ContentTagId,
                name = tag.TagName,
                isPublicUser = tag.IsPublicUser,
                userId = tag.UserId > 0 ? (int?)tag.UserId : null,
                enabled = tag.Enabled
            };
            if (tag.Id == 0)
            {
                tag.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO tag (content_tag_id, tag_name, is_public_user, user_id, enabled) VALUES (@contentTagId, @name, @isPublicUser, @userId, @enabled) RETURNING tag_id",
                    args);
            }
            else
            {
                DataAccess.Execute("UPDATE tag SET tag_name = @name, enabled = @enabled WHERE tag_id = @id", args);
            }
        }

        public void DeleteTag(int tagId)
        {
            DataAccess.Execute("DELETE FROM tag WHERE tag_id = @tagId", new { tagId });
        }

        private static TagCollection QueryTags(string where, object args)
        {
            TagCollection tags = new TagCollection();
            tags.AddRange(DataAccess.Query(
                "SELECT t.tag_id, t.content_tag_id, t.tag_name, t.is_public_user, t.user_id, t.enabled FROM tag t " + where + " ORDER BY t.tag_name, t.tag_id",
                args,
                r => new Tag
                {
                    Id = r.Get<int>("tag_id"),
                    ContentTagId = r.Get<int>("content_tag_id"),
                    TagName = r.Get<string>("tag_name"),
                    IsPublicUser = r.Get<bool>("is_public_user"),
                    UserId = r.Get<int?>("user_id") ?? 0,
                    Enabled = r.Get<bool>("enabled")
                }));
            return tags;
        }

        /// <summary>
        /// The content item's tag link, or null.
        /// </summary>
        public ContentTag GetContentTag(int contentTagId)
        {
            return DataAccess.QuerySingle(
                "SELECT content_tag_id, site_id, content_type_id, content_id, enabled FROM content_tag WHERE content_tag_id = @contentTagId",
                new { contentTagId },
                ReadContentTag);
        }

        private static ContentTag ReadContentTag(IDataRecord r)
        {
            return new ContentTag
            {
                Id = r.Get<int>("content_tag_id"),
                SiteId = r.Get<int>("site_id"),
                ContentType = (ContentType)r.Get<int>("content_type_id"),
                ContentId = r.Get<int>("content_id"),
                Enabled = r.Get<bool>("enabled")
            };
        }

        /// <summary>
        /// At most pageSize of the names of the site's tags that start with the text (any case), each once (with its first tag).
        /// </summary>
        public TagCollection GetDistinctTagsBySiteIdLikeTagName(int siteId, string tagName, int pageSize)
        {
            return QueryTags(
                "WHERE t.tag_id IN (SELECT min(t2.tag_id) FROM tag t2 JOIN content_tag ct ON ct.content_tag_id = t2.content_tag_id " +
                "WHERE ct.site_id = @siteId AND t2.tag_name ILIKE @tagName || '%' GROUP BY lower(t2.tag_name) ORDER BY lower(t2.tag_name) LIMIT @pageSize)",
                new { siteId, tagName = tagName ?? string.Empty, pageSize });
        }

        /// <summary>
        /// One page (1-based pageIndex) of the site's tags by name, with the count of all.
        /// </summary>
        public TagCollection GetTagsBySiteIdWithPaging(int siteId, int pageIndex, int pageSize)
        {
            const string OfSite = "FROM tag t2 JOIN content_tag ct ON ct.content_tag_id = t2.content_tag_id WHERE ct.site_id = @siteId";
            TagCollection tags = QueryTags(
                "WHERE t.tag_id IN (SELECT t2.tag_id " + OfSite + " ORDER BY t2.tag_name, t2.tag_id OFFSET @skip LIMIT @take)",
                new { siteId, skip = System.Math.Max(pageIndex - 1, 0) * pageSize, take = pageSize });
            tags.TotalCount = System.Convert.ToInt32(DataAccess.ExecuteScalar("SELECT count(*) " + OfSite, new { siteId }));
            return tags;
        }
    }
}
