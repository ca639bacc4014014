/*
 * Reads, saves and deletes rows of the form table through DataAccess, with ReadForm mapping each
 * row. A form may or may not be tied to a site and to a content item, so those columns are
 * nullable on both read and write. SaveForm updates when Id is positive and otherwise inserts,
 * storing the returned key in Id.
 */
using System.Data;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Services
{
    /// <summary>
    /// The forms that the form designers keep as XML (table form): the review types' review forms.
    /// </summary>
    public class FormService
    {
        /// <summary>
        /// ReadForm reads these column names, so the two must change together.
        /// </summary>
        private const string FormColumns =
            "SELECT form_id, site_id, content_type_id, content_id, form_name, saved_as_xml, definition, enabled FROM form";

        /// <summary>
        /// The form, or null.
        /// </summary>
        public Form RetrieveForm(int formId)
        {
            return DataAccess.QuerySingle(FormColumns + " WHERE form_id = @formId", new { formId }, ReadForm);
        }

        /// <summary>
        /// The form of the content, or null.
        /// </summary>
        public Form RetrieveForm(ContentType contentType, int contentId)
        {
            // Ordering by form_id with LIMIT 1 returns the oldest form when a content item has
            // several.
            return DataAccess.QuerySingle(
                FormColumns + " WHERE content_type_id = @contentTypeId AND content_id = @contentId ORDER BY form_id LIMIT 1",
                new { contentTypeId = (int)contentType, contentId },
                ReadForm);
        }

        /// <summary>
        /// Adds the form (its Id is set) or updates it.
        /// </summary>
        public void SaveForm(Form form)
        {
            // The content type is cast to int? so that a form with no content type binds a null
            // parameter.
            object args = new
            {
                form.Id,
                form.SiteId,
                contentTypeId = (int?)form.ContentType,
                form.ContentId,
                form.Name,
                form.SavedAsXml,
                form.Definition,
                form.Enabled
            };
            // An update rewrites every column, including site and content, so the object must hold
            // complete values.
            if (form.Id > 0)
            {
                DataAccess.Execute(
                    "UPDATE form SET site_id = @SiteId, content_type_id = @contentTypeId, content_id = @ContentId, form_name = @Name, " +
                    "saved_as_xml = @SavedAsXml, definition = @Definition, enabled = @Enabled WHERE form_id = @Id",
                    args);
            }
            else
            {
                form.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO form (site_id, content_type_id, content_id, form_name, saved_as_xml, definition, enabled) " +
                    "VALUES (@SiteId, @contentTypeId, @ContentId, @Name, @SavedAsXml, @Definition, @Enabled) RETURNING form_id",
                    args);
            }
        }

        public void DeleteForm(int formId)
        {
            // An unknown id deletes nothing.
            DataAccess.Execute("DELETE FROM form WHERE form_id = @formId", new { formId });
        }

        /// <summary>
        /// site_id, content_type_id and content_id are read as nullable, matching forms that are
        /// tied to no site or content.
        /// </summary>
        private static Form ReadForm(IDataRecord record)
        {
            return new Form
            {
                Id = record.Get<int>("form_id"),
                SiteId = record.Get<int?>("site_id"),
                ContentType = (ContentType?)record.Get<int?>("content_type_id"),
                ContentId = record.Get<int?>("content_id"),
                Name = record.Get<string>("form_name"),
                SavedAsXml = record.Get<bool>("saved_as_xml"),
                Definition = record.Get<string>("definition"),
                Enabled = record.Get<bool>("enabled")
            };
        }
    }
}
