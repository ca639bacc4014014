using System.Data;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Services
{
    /// <summary>
    /// The fields of the sites' forms: user (registration) fields, review form fields and lead form fields.
    /// </summary>
    public class FieldService
    {
        private const string FieldColumns =
            "SELECT field_id, site_id, field_name, field_text_abbreviation, field_description, field_type_id, field_content_type_id, content_type_id, " +
            "content_id, action_id, predefined_field_id, enabled FROM field";

        /// <summary>
        /// Fields of the kind, or of every kind for FieldType.All.
        /// </summary>
        private const string OfFieldType = " AND (@fieldType = 0 OR field_type_id = @fieldType) ORDER BY field_id";

        /// <summary>
        /// The field, or null.
        /// </summary>
        public Field GetField(int fieldId)
        {
            return DataAccess.QuerySingle(FieldColumns + " WHERE field_id = @fieldId", new { fieldId }, ReadField);
        }

        /// <summary>
        /// Adds the field (its Id is set) or updates it.
        /// </summary>
        public void SaveField(Field field)
        {
            object args = new
            {
                field.Id,
                field.SiteId,
                field.FieldText,
                field.FieldTextAbbreviation,
                field.FieldDescription,
                fieldType = (int)field.FieldType,
                fieldContentType = (int?)field.FieldContentType,
                contentType = (int?)field.ContentType,
                field.ContentId,
                field.ActionId,
                field.PredefinedFieldId,
                field.Enabled
            };
            if (field.Id == 0)
            {
                field.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO field (site_id, field_name, field_text_abbreviation, field_description, field_type_id, field_content_type_id, content_type_id, " +
                    "content_id, action_id, predefined_field_id, enabled) VALUES (@SiteId, @FieldText, @FieldTextAbbreviation, @FieldDescription, @fieldType, " +
                    "@fieldContentType, @contentType, @ContentId, @ActionId, @PredefinedFieldId, @Enabled) RETURNING field_id",
                    args);
            }
            else
            {
                DataAccess.Execute(
                    "UPDATE field SET site_id = @SiteId, field_name = @FieldText, field_text_abbreviation = @FieldTextAbbreviation, " +
                    "field_description = @FieldDescription, field_type_id = @fieldType, field_content_type_id = @fieldContentType, content_type_id = @contentType, " +
                    "content_id = @ContentId, action_id = @ActionId, predefined_field_id = @PredefinedFieldId, enabled = @Enabled WHERE field_id = @Id",
                    args);
            }
        }

        /// <summary>
        /// The user fields of the site: those of its registration form.
        /// </summary>
        public FieldCollection GetUserFields(int siteId, FieldType fieldType)
        {
            return QueryFields(
                " WHERE site_id = @siteId AND field_content_type_id = @fieldContentType",
                new { siteId, fieldContentType = (int)ContentType.RegistrationPageFields, fieldType = (int)fieldType });
        }

        /// <summary>
        /// The site's fields of the lead type that belong to no one content.
        /// </summary>
        public FieldCollection GetSiteLeadTypeFields(int siteId, int leadTypeId, FieldType fieldType)
        {
            return QueryFields(
                " WHERE site_id = @siteId AND action_id = @leadTypeId AND content_id IS NULL", new { siteId, leadTypeId, fieldType = (int)fieldType });
        }

        /// <summary>
        /// The fields of the lead type for one content.
        /// </summary>
        public FieldCollection GetContentLeadTypeFields(int contentTypeId, int contentId, int leadTypeId, FieldType fieldType)
        {
            return QueryFields(
                " WHERE content_type_id = @contentTypeId AND content_id = @contentId AND action_id = @leadTypeId",
                new { contentTypeId, contentId, leadTypeId, fieldType = (int)fieldType });
        }

        /// <summary>
        /// The site's fields of a form kind (e.g. the review form's).
        /// </summary>
        public FieldCollection RetrieveFields(int siteId, ContentType fieldContentType)
        {
            return QueryFields(
                " WHERE site_id = @siteId AND field_content_type_id = @fieldContentType",
                new { siteId, fieldContentType = (int)fieldContentType, fieldType = (int)FieldType.All });
        }

        public PredefinedFieldCollection GetAllPredefinedFields()
        {
            PredefinedFieldCollection fields = new PredefinedFieldCollection();
            fields.AddRange(DataAccess.Query(
                "SELECT predefined_field_id, field_text FROM predefined_field ORDER BY predefined_field_id",
                null,
                r => new PredefinedField { Id = r.Get<int>("predefined_field_id"), FieldText = r.Get<string>("field_text") }));
            return fields;
        }

        /// <summary>
        /// The fields that the condition (with the @fieldType filter's argument) selects.
        /// </summary>
        private static FieldCollection QueryFields(string where, object args)
        {
            FieldCollection fields = new FieldCollection();
            fields.AddRange(DataAccess.Query(FieldColumns + where + OfFieldType, args, ReadField));
            return fields;
        }

        private static Field ReadField(IDataRecord record)
        {
            return new Field
            {
                Id = record.Get<int>("field_id"),
                SiteId = record.Get<int?>("site_id"),
                FieldText = record.Get<string>("field_name"),
                FieldTextAbbreviation = record.Get<string>("field_text_abbreviation"),
                FieldDescription = record.Get<string>("field_description"),
                FieldType = (FieldType)record.Get<int>("field_type_id"),
                FieldContentType = (ContentType?)record.Get<int?>("field_content_type_id"),
                ContentType = (ContentType?)record.Get<int?>("content_type_id"),
                ContentId = record.Get<int?>("content_id"),
                ActionId = record.Get<int?>("action_id"),
                PredefinedFieldId = record.Get<int?>("predefined_field_id"),
                Enabled = record.Get<bool>("enabled")
            };
        }
    }
}
