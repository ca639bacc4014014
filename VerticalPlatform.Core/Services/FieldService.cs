using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Services
{
    /// <summary>
    /// Fields of forms and sites, and their options.
    /// </summary>
    public class FieldService
    {
        /// <summary>
        /// The site's field of that name and kind, or null.
        /// </summary>
        public Field GetFieldByNameSiteIdFieldType(string fieldName, int siteId, FieldType fieldType)
        {
            return DataAccess.QuerySingle(
                "SELECT field_id, site_id, field_name, field_type_id, enabled FROM field WHERE field_name = @fieldName AND site_id = @siteId AND field_type_id = @fieldType " +
                "ORDER BY field_id LIMIT 1",
                new { fieldName, siteId, fieldType = (int)fieldType },
                r => new Field
                {
                    Id = r.Get<int>("field_id"),
                    SiteId = r.Get<int>("site_id"),
                    FieldName = r.Get<string>("field_name"),
                    FieldType = (FieldType)r.Get<int>("field_type_id"),
                    Enabled = r.Get<bool>("enabled")
                });
        }

        /// <summary>
        /// The field's options in their order.
        /// </summary>
        public FieldOptionCollection GetFieldOptions(int fieldId)
        {
            FieldOptionCollection options = new FieldOptionCollection();
            options.AddRange(DataAccess.Query(
                "SELECT field_option_id, field_id, field_option_value, sort_order, enabled FROM field_option WHERE field_id = @fieldId ORDER BY sort_order, field_option_id",
                new { fieldId },
                r => new FieldOption
                {
                    Id = r.Get<int>("field_option_id"),
                    FieldId = r.Get<int>("field_id"),
                    FieldOptionValue = r.Get<string>("field_option_value"),
                    SortOrder = r.Get<int>("sort_order"),
                    Enabled = r.Get<bool>("enabled")
                }));
            return options;
        }
    }
}
