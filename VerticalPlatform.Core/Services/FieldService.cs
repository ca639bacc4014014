/*
 * Reads and writes form fields, their options, predefined fields and two mapping tables through
 * DataAccess with literal SQL. One table maps fields to fields, optionally behind a prerequisite
 * field and option; the other maps the options of a source field to those of a destination field.
 * Most field lists share the FieldColumns select, the ReadField reader and QueryFields.
 * QueryFields appends the OfFieldType filter, so every caller must supply a fieldType argument,
 * where 0 turns the filter off. The save methods for fields and options insert when Id is 0 and
 * write back the id returned by RETURNING; otherwise they update the row. The only other state is
 * the constant SQL fragments.
 */
using System.Data;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Services
{
    /// <summary>
    /// Form fields (user, review form and lead form fields), their options, and the mappings between user fields and between
    /// their options.
    /// </summary>
    public class FieldService
    {
        /// <summary>
        /// The column list must stay in step with ReadFieldToField, which reads each of these
        /// columns by name. It is shared by every field-to-field query, and each query appends its
        /// own WHERE and ORDER BY.
        /// </summary>
        private const string FieldToFieldColumns =
            "SELECT field_to_field_id, source_field_id, destination_field_id, prerequisite_field_id, prerequisite_field_option_id, enabled FROM field_to_field";

        /// <summary>
        /// Used only by GetFieldOptionMappings, whose inline reader reads exactly these six
        /// columns.
        /// </summary>
        private const string OptionMappingColumns =
            "SELECT field_option_to_field_option_id, source_field_id, destination_field_id, source_field_option_id, destination_field_option_id, enabled " +
            "FROM field_option_to_field_option";

        /// <summary>
        /// ReadField reads every column listed here, so any query passed to ReadField must select
        /// this full list. GetFieldByNameSiteIdFieldType selects fewer columns, and so it uses its
        /// own reader.
        /// </summary>
        private const string FieldColumns =
            "SELECT field_id, site_id, field_name, field_text_abbreviation, field_description, field_type_id, field_content_type_id, content_type_id, " +
            "content_id, action_id, predefined_field_id, enabled FROM field";

        /// <summary>
        /// Fields of the kind, or of every kind for FieldType.All.
        /// </summary>
        private const string OfFieldType = " AND (@fieldType = 0 OR field_type_id = @fieldType) ORDER BY field_id";

        #region Fields and options

        /// <summary>
        /// The field, or null.
        /// </summary>
        public Field GetFieldById(int fieldId)
        {
            // Same as GetField(int); both return null when no row has the id.
            return GetField(fieldId);
        }

        /// <summary>
        /// The site's enabled fields of the type; of FieldType.User, its user (registration form) fields, whatever their control.
        /// </summary>
        public FieldCollection GetFieldsBySiteAndType(int siteId, FieldType fieldType)
        {
            FieldCollection fields = new FieldCollection();
            // For FieldType.User, the filter is the registration-page content type rather than
            // field_type_id. This query does not go through OfFieldType, so passing FieldType.All
            // here compares field_type_id with 0 instead of widening the result. Only enabled
            // fields are returned, sorted by name.
            fields.AddRange(DataAccess.Query(
                FieldColumns + " WHERE site_id = @siteId AND " + (fieldType == FieldType.User ? "field_content_type_id = @user" : "field_type_id = @fieldType") +
                " AND enabled ORDER BY field_name",
                new { siteId, fieldType = (int)fieldType, user = (int)ContentType.RegistrationPageFields },
                ReadField));
            return fields;
        }

        /// <summary>
        /// The option, or null.
        /// </summary>
        public FieldOption GetFieldOption(int fieldOptionId)
        {
            // ReadFieldOption fills only id, field and value; SortOrder and Enabled keep their
            // defaults.
            return DataAccess.QuerySingle(
                "SELECT field_option_id, field_id, field_option_value FROM field_option WHERE field_option_id = @fieldOptionId", new { fieldOptionId }, ReadFieldOption);
        }

        /// <summary>
        /// The field's enabled options in their order.
        /// </summary>
        public FieldOptionCollection GetFieldOptions(int fieldId)
        {
            FieldOptionCollection options = new FieldOptionCollection();
            // Ties in sort_order are broken by field_option_id, so the order is stable between
            // calls. Disabled options are left out; GetAllFieldOptions includes them.
            options.AddRange(DataAccess.Query(
                "SELECT field_option_id, field_id, field_option_value FROM field_option WHERE field_id = @fieldId AND enabled ORDER BY sort_order, field_option_id",
                new { fieldId },
                ReadFieldOption));
            return options;
        }

        #endregion

        #region Field mappings

        /// <summary>
        /// The mappings between the site's fields.
        /// </summary>
        public FieldToFieldCollection GetAllFieldToFieldMappings(int siteId)
        {
            FieldToFieldCollection mappings = new FieldToFieldCollection();
            // The site is matched through the source field only; the destination field's site is
            // not checked.
            mappings.AddRange(DataAccess.Query(
                FieldToFieldColumns + " WHERE source_field_id IN (SELECT field_id FROM field WHERE site_id = @siteId) ORDER BY field_to_field_id",
                new { siteId },
                ReadFieldToField));
            return mappings;
        }

        /// <summary>
        /// The mapping, or null.
        /// </summary>
        public FieldToField GetFieldToField(int fieldToFieldId)
        {
            return DataAccess.QuerySingle(FieldToFieldColumns + " WHERE field_to_field_id = @fieldToFieldId", new { fieldToFieldId }, ReadFieldToField);
        }

        /// <summary>
        /// The mapping from the source field to the destination field, or null.
        /// </summary>
        public FieldToField GetFieldToField(int sourceFieldId, int destinationFieldId)
        {
            // Enabled and disabled mappings are both returned, so callers must check Enabled
            // themselves.
            return DataAccess.QuerySingle(
                FieldToFieldColumns + " WHERE source_field_id = @sourceFieldId AND destination_field_id = @destinationFieldId",
                new { sourceFieldId, destinationFieldId },
                ReadFieldToField);
        }

        /// <summary>
        /// Always inserts a new row, even when the mapping already has an Id, and then overwrites
        /// Id with the new row's id. The prerequisite values may be null.
        /// </summary>
        public void SaveFieldToField(FieldToField fieldToField)
        {
            fieldToField.Id = (int)DataAccess.ExecuteScalar(
                "INSERT INTO field_to_field (source_field_id, destination_field_id, prerequisite_field_id, prerequisite_field_option_id, enabled) " +
                "VALUES (@sourceFieldId, @destinationFieldId, @prerequisiteFieldId, @prerequisiteFieldOptionId, @enabled) RETURNING field_to_field_id",
                new
                {
                    sourceFieldId = fieldToField.SourceFieldId,
                    destinationFieldId = fieldToField.DestinationFieldId,
                    prerequisiteFieldId = fieldToField.PrerequisiteFieldId,
                    prerequisiteFieldOptionId = fieldToField.PrerequisiteFieldOptionId,
                    enabled = fieldToField.Enabled
                });
        }

        /// <summary>
        /// Removes only the mapping row; option mappings for the same field pair are removed
        /// separately with DeleteFieldOptionMappings.
        /// </summary>
        public void DeleteFieldToField(int fieldToFieldId)
        {
            DataAccess.Execute("DELETE FROM field_to_field WHERE field_to_field_id = @fieldToFieldId", new { fieldToFieldId });
        }

        #endregion

        #region Option mappings

        /// <summary>
        /// Returns every option mapping between the two fields, enabled or not, ordered by id.
        /// </summary>
        public FieldOptionToFieldOptionCollection GetFieldOptionMappings(int sourceFieldId, int destinationFieldId)
        {
            FieldOptionToFieldOptionCollection mappings = new FieldOptionToFieldOptionCollection();
            mappings.AddRange(DataAccess.Query(
                OptionMappingColumns + " WHERE source_field_id = @sourceFieldId AND destination_field_id = @destinationFieldId ORDER BY field_option_to_field_option_id",
                new { sourceFieldId, destinationFieldId },
                r => new FieldOptionToFieldOption
                {
                    Id = r.Get<int>("field_option_to_field_option_id"),
                    SourceFieldId = r.Get<int>("source_field_id"),
                    DestinationFieldId = r.Get<int>("destination_field_id"),
                    SourceFieldOptionId = r.Get<int>("source_field_option_id"),
                    DestinationFieldOptionId = r.Get<int>("destination_field_option_id"),
                    Enabled = r.Get<bool>("enabled")
                }));
            return mappings;
        }

        /// <summary>
        /// Like SaveFieldToField, this method only inserts. Saving the same mapping twice creates
        /// two rows, and Id ends up holding the second row's id.
        /// </summary>
        public void SaveFieldOptionMapping(FieldOptionToFieldOption mapping)
        {
            mapping.Id = (int)DataAccess.ExecuteScalar(
                "INSERT INTO field_option_to_field_option (source_field_id, destination_field_id, source_field_option_id, destination_field_option_id, enabled) " +
                "VALUES (@sourceFieldId, @destinationFieldId, @sourceOptionId, @destinationOptionId, @enabled) RETURNING field_option_to_field_option_id",
                new
                {
                    sourceFieldId = mapping.SourceFieldId,
                    destinationFieldId = mapping.DestinationFieldId,
                    sourceOptionId = mapping.SourceFieldOptionId,
                    destinationOptionId = mapping.DestinationFieldOptionId,
                    enabled = mapping.Enabled
                });
        }

        public void DeleteFieldOptionMapping(int fieldOptionToFieldOptionId)
        {
            DataAccess.Execute("DELETE FROM field_option_to_field_option WHERE field_option_to_field_option_id = @fieldOptionToFieldOptionId", new { fieldOptionToFieldOptionId });
        }

        /// <summary>
        /// Deletes the option mappings between the two fields.
        /// </summary>
        public void DeleteFieldOptionMappings(int sourceFieldId, int destinationFieldId)
        {
            // Removes every option mapping for the pair in one statement, enabled or not.
            DataAccess.Execute(
                "DELETE FROM field_option_to_field_option WHERE source_field_id = @sourceFieldId AND destination_field_id = @destinationFieldId",
                new { sourceFieldId, destinationFieldId });
        }

        #endregion

        #region Readers

        /// <summary>
        /// Selects three columns only, so fields such as SortOrder and Enabled keep their default
        /// values.
        /// </summary>
        private static FieldOption ReadFieldOption(IDataRecord record)
        {
            return new FieldOption { Id = record.Get<int>("field_option_id"), FieldId = record.Get<int>("field_id"), FieldOptionValue = record.Get<string>("field_option_value") };
        }

        /// <summary>
        /// Prerequisite columns are read as int?, so a mapping without a prerequisite holds null
        /// rather than 0.
        /// </summary>
        private static FieldToField ReadFieldToField(IDataRecord record)
        {
            return new FieldToField
            {
                Id = record.Get<int>("field_to_field_id"),
                SourceFieldId = record.Get<int>("source_field_id"),
                DestinationFieldId = record.Get<int>("destination_field_id"),
                PrerequisiteFieldId = record.Get<int?>("prerequisite_field_id"),
                PrerequisiteFieldOptionId = record.Get<int?>("prerequisite_field_option_id"),
                Enabled = record.Get<bool>("enabled")
            };
        }

        #endregion

        /// <summary>
        /// The site's field of that name and kind, or null.
        /// </summary>
        public Field GetFieldByNameSiteIdFieldType(string fieldName, int siteId, FieldType fieldType)
        {
            // The name match is exact and case-sensitive, unlike GetField(Field), which compares
            // lowercased, trimmed names. Only id, site, name, type and Enabled are filled in;
            // every other Field property keeps its default. With duplicates, the lowest field_id
            // wins.
            return DataAccess.QuerySingle(
                "SELECT field_id, site_id, field_name, field_type_id, enabled FROM field WHERE field_name = @fieldName AND site_id = @siteId AND field_type_id = @fieldType " +
                "ORDER BY field_id LIMIT 1",
                new { fieldName, siteId, fieldType = (int)fieldType },
                r => new Field
                {
                    Id = r.Get<int>("field_id"),
                    SiteId = r.Get<int>("site_id"),
                    FieldText = r.Get<string>("field_name"),
                    FieldType = (FieldType)r.Get<int>("field_type_id"),
                    Enabled = r.Get<bool>("enabled")
                });
        }

        #region Form fields

        /// <summary>
        /// The field, or null.
        /// </summary>
        public Field GetField(int fieldId)
        {
            // Returns null when no row has the id.
            return DataAccess.QuerySingle(FieldColumns + " WHERE field_id = @fieldId", new { fieldId }, ReadField);
        }

        /// <summary>
        /// Adds the field (its Id is set) or updates it.
        /// </summary>
        public void SaveField(Field field)
        {
            // One argument object serves both the INSERT and the UPDATE, and the INSERT ignores
            // Id. Each SQL parameter is matched by its member name, for example @SiteId from
            // field.SiteId. The enums are cast to int or int?, so a null content type is written
            // as NULL.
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
            // An Id of 0 marks a field that has not been saved yet; any other Id updates the
            // existing row.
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
        /// Deletes the field with its options; one that users filled in or a mapping uses is refused (ConstraintException).
        /// </summary>
        public void DeleteField(int fieldId)
        {
            // The options are deleted before the field in the same command, so no option row is
            // left pointing at a removed field_id. Any other reference to the field makes the
            // database refuse the delete.
            DataAccess.Execute("DELETE FROM field_option WHERE field_id = @fieldId; DELETE FROM field WHERE field_id = @fieldId", new { fieldId });
        }

        /// <summary>
        /// The user fields of the site: those of its registration form.
        /// </summary>
        public FieldCollection GetUserFields(int siteId, FieldType fieldType)
        {
            // The fieldType argument feeds the OfFieldType filter that QueryFields appends.
            return QueryFields(
                " WHERE site_id = @siteId AND field_content_type_id = @fieldContentType",
                new { siteId, fieldContentType = (int)ContentType.RegistrationPageFields, fieldType = (int)fieldType });
        }

        /// <summary>
        /// The site's fields of the lead type that belong to no one content.
        /// </summary>
        public FieldCollection GetSiteLeadTypeFields(int siteId, int leadTypeId, FieldType fieldType)
        {
            // Requiring a NULL content_id keeps only site-wide lead fields and leaves out those
            // attached to one piece of content.
            return QueryFields(
                " WHERE site_id = @siteId AND action_id = @leadTypeId AND content_id IS NULL", new { siteId, leadTypeId, fieldType = (int)fieldType });
        }

        /// <summary>
        /// The fields of the lead type for one content.
        /// </summary>
        public FieldCollection GetContentLeadTypeFields(int contentTypeId, int contentId, int leadTypeId, FieldType fieldType)
        {
            // There is no site filter here: the content is identified by its content type together
            // with its id.
            return QueryFields(
                " WHERE content_type_id = @contentTypeId AND content_id = @contentId AND action_id = @leadTypeId",
                new { contentTypeId, contentId, leadTypeId, fieldType = (int)fieldType });
        }

        /// <summary>
        /// The site's fields of a form kind (e.g. the review form's).
        /// </summary>
        public FieldCollection RetrieveFields(int siteId, ContentType fieldContentType)
        {
            // Passes FieldType.All, so fields of every type in that form kind are returned.
            return QueryFields(
                " WHERE site_id = @siteId AND field_content_type_id = @fieldContentType",
                new { siteId, fieldContentType = (int)fieldContentType, fieldType = (int)FieldType.All });
        }

        /// <summary>
        /// Passes null arguments, since the query has no parameters.
        /// </summary>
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
            // The where clause must begin with " WHERE", and args must carry fieldType. For
            // example, " WHERE site_id IS NULL" becomes "... FROM field WHERE site_id IS NULL AND
            // (@fieldType = 0 OR field_type_id = @fieldType) ORDER BY field_id".
            FieldCollection fields = new FieldCollection();
            fields.AddRange(DataAccess.Query(FieldColumns + where + OfFieldType, args, ReadField));
            return fields;
        }

        /// <summary>
        /// Nullable columns are read as nullable values, so an application field has a null SiteId.
        /// Integer columns are cast straight to the enums, without any range check.
        /// </summary>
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

        #endregion

        #region Bulk e-mail

        /// <summary>
        /// The site's user fields (those of its registration form), that a bulk e-mail type subscribes its users through.
        /// </summary>
        public FieldCollection GetCustomUserFields(int siteId)
        {
            // Passes FieldType.All, so user fields of every field type are returned.
            return this.GetUserFields(siteId, FieldType.All);
        }

        /// <summary>
        /// The mappings whose destination is the field.
        /// </summary>
        public FieldToFieldCollection GetFieldToFieldMappingByDestinationField(int fieldId)
        {
            FieldToFieldCollection mappings = new FieldToFieldCollection();
            // Returns every mapping that fills this field, enabled or not, ordered by id.
            mappings.AddRange(DataAccess.Query(FieldToFieldColumns + " WHERE destination_field_id = @fieldId ORDER BY field_to_field_id", new { fieldId }, ReadFieldToField));
            return mappings;
        }

        /// <summary>
        /// The mappings whose prerequisite is the field.
        /// </summary>
        public FieldToFieldCollection GetFieldToFieldMappingByPrerequisiteField(int fieldId)
        {
            FieldToFieldCollection mappings = new FieldToFieldCollection();
            // Returns the mappings that depend on this field as a prerequisite, for example to
            // find them before the field is changed or removed.
            mappings.AddRange(DataAccess.Query(FieldToFieldColumns + " WHERE prerequisite_field_id = @fieldId ORDER BY field_to_field_id", new { fieldId }, ReadFieldToField));
            return mappings;
        }


        /// <summary>
        /// The fields that a segment rule of the kind (SegmentFieldType) may name: Profile, the site's registration form fields;
        /// Dynamic, the fields of its other forms; Location names no field.
        /// </summary>
        public FieldCollection GetFieldsBySegmentFieldTypeId(int segmentFieldTypeId, int siteId)
        {
            // Profile returns the registration fields, and Dynamic returns every other field of
            // the site. Any other id, Location included, returns an empty collection.
            if (segmentFieldTypeId == (int)SegmentFieldType.Profile)
            {
                return this.GetCustomUserFields(siteId);
            }

            FieldCollection fields = new FieldCollection();
            if (segmentFieldTypeId == (int)SegmentFieldType.Dynamic)
            {
                // IS DISTINCT FROM treats NULL as a value, so fields with no form kind are
                // included. A plain "<>" comparison would drop them.
                fields.AddRange(QueryFields(
                    " WHERE site_id = @siteId AND field_content_type_id IS DISTINCT FROM @registration",
                    new { siteId, registration = (int)ContentType.RegistrationPageFields, fieldType = (int)FieldType.All }));
            }

            return fields;
        }

        /// <summary>
        /// Adds the option (its Id is set) or updates it.
        /// </summary>
        public void SaveFieldOption(FieldOption fieldOption)
        {
            // A new option's sort_order is not set here, so the column gets whatever the database
            // supplies.
            if (fieldOption.Id == 0)
            {
                fieldOption.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO field_option (field_id, field_option_value, enabled) VALUES (@FieldId, @FieldOptionValue, @Enabled) RETURNING field_option_id",
                    new { fieldOption.FieldId, fieldOption.FieldOptionValue, fieldOption.Enabled });
            }
            else
            {
                // The update leaves field_id and sort_order unchanged, so an option cannot be
                // moved to another field or reordered through this method.
                DataAccess.Execute(
                    "UPDATE field_option SET field_option_value = @FieldOptionValue, enabled = @Enabled WHERE field_option_id = @Id",
                    new { fieldOption.Id, fieldOption.FieldOptionValue, fieldOption.Enabled });
            }
        }

        /// <summary>
        /// Deletes the option; one that users chose or a mapping uses is refused (ConstraintException).
        /// </summary>
        public void DeleteFieldOption(int fieldOptionId)
        {
            // Removes a single option; DeleteField removes all of a field's options together with
            // the field itself.
            DataAccess.Execute("DELETE FROM field_option WHERE field_option_id = @fieldOptionId", new { fieldOptionId });
        }

        #endregion

        #region Form designers

        /// <summary>
        /// The field of the same name (any case) as the field, of its site and form kind, or null.
        /// </summary>
        public Field GetField(Field field)
        {
            // The name is trimmed and compared lowercased. IS NOT DISTINCT FROM lets a null site
            // or form kind match null. For example, a field with SiteId null and FieldText " Email
            // " finds an application field named "email".
            return DataAccess.QuerySingle(
                FieldColumns + " WHERE lower(field_name) = lower(@fieldText) AND site_id IS NOT DISTINCT FROM @siteId " +
                "AND field_content_type_id IS NOT DISTINCT FROM @fieldContentType ORDER BY field_id LIMIT 1",
                new { fieldText = (field.FieldText ?? string.Empty).Trim(), siteId = field.SiteId, fieldContentType = (int?)field.FieldContentType },
                ReadField);
        }

        /// <summary>
        /// The site's fields of a form kind.
        /// </summary>
        public FieldCollection GetCustomFields(int siteId, ContentType fieldContentType)
        {
            // Same as RetrieveFields(siteId, fieldContentType): fields of every type.
            return this.RetrieveFields(siteId, fieldContentType);
        }

        /// <summary>
        /// The site's fields of a form kind and of the field type (every type for FieldType.All).
        /// </summary>
        public FieldCollection RetrieveFields(int siteId, ContentType fieldContentType, FieldType fieldType)
        {
            // Differs from the two-argument overload only in passing the caller's fieldType into
            // OfFieldType.
            return QueryFields(
                " WHERE site_id = @siteId AND field_content_type_id = @fieldContentType",
                new { siteId, fieldContentType = (int)fieldContentType, fieldType = (int)fieldType });
        }

        /// <summary>
        /// The application's fields (of no site), which stand on its predefined fields, of the field type.
        /// </summary>
        public FieldCollection GetApplicationFields(FieldType fieldType)
        {
            // Application fields are those with no site, so no siteId argument is needed; only
            // fieldType is passed.
            return QueryFields(" WHERE site_id IS NULL", new { fieldType = (int)fieldType });
        }

        /// <summary>
        /// The field's options, enabled or not, in their order.
        /// </summary>
        public FieldOptionCollection GetAllFieldOptions(int fieldId)
        {
            FieldOptionCollection options = new FieldOptionCollection();
            // Uses its own reader because ReadFieldOption does not fill SortOrder or Enabled.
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

        /// <summary>
        /// The predefined field, or null.
        /// </summary>
        public PredefinedField GetPredefinedField(int predefinedFieldId)
        {
            return DataAccess.QuerySingle(
                "SELECT predefined_field_id, field_text FROM predefined_field WHERE predefined_field_id = @predefinedFieldId",
                new { predefinedFieldId },
                r => new PredefinedField { Id = r.Get<int>("predefined_field_id"), FieldText = r.Get<string>("field_text") });
        }

        /// <summary>
        /// The predefined fields of the field type (every type for FieldType.All).
        /// </summary>
        public PredefinedFieldCollection GetPredefinedFields(FieldType fieldType)
        {
            PredefinedFieldCollection fields = new PredefinedFieldCollection();
            // The predefined_field table does not go through QueryFields, so the same rule that 0
            // selects every type is written inline here.
            fields.AddRange(DataAccess.Query(
                "SELECT predefined_field_id, field_text FROM predefined_field WHERE @fieldType = 0 OR field_type_id = @fieldType ORDER BY predefined_field_id",
                new { fieldType = (int)fieldType },
                r => new PredefinedField { Id = r.Get<int>("predefined_field_id"), FieldText = r.Get<string>("field_text") }));
            return fields;
        }

        #endregion
    }
}
