using VerticalPlatform.Core.Data;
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
                information.Tags.AddRange(DataAccess.Query(
                    "SELECT tag_id, content_tag_id, tag_name, is_public_user, user_id, enabled FROM tag WHERE content_tag_id = @contentTagId ORDER BY tag_name, tag_id",
                    new { contentTagId = information.Content.Id },
                    r => new Tag
                    {
                        Id = r.Get<int>("tag_id"),
                        ContentTagId = r.Get<int>("content_tag_id"),
                        TagName = r.Get<string>("tag_name"),
                        IsPublicUser = r.Get<bool>("is_public_user"),
                        UserId = r.Get<int?>("user_id"),
                        Enabled = r.Get<bool>("enabled")
                    }));
            }

            return information;
        }
    }
}
