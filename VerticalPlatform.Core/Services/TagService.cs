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
                r => new ContentTag
                {
                    Id = r.Get<int>("content_tag_id"),
                    SiteId = r.Get<int>("site_id"),
                    ContentType = (ContentType)r.Get<int>("content_type_id"),
                    ContentId = r.Get<int>("content_id"),
                    Enabled = r.Get<bool>("enabled")
                });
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
    }
}
