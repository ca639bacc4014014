/*
 * Reads and writes a site's bulk e-mail data through DataAccess with PostgreSQL-style SQL: e-mail
 * templates and their panes, bulk e-mail types and fields, campaign types with schedules and
 * content groups, segments with rules and addresses, and campaigns with contents, owners, logs,
 * recipients and statistics. Most methods run one statement and map its rows with a static Read
 * method. Most Save methods insert when Id is 0, writing the returned id back onto the object, and
 * update otherwise. Deletes and copies that span tables mostly run in one TransactionScope,
 * children before parents. Recipient selection builds SQL from segment rules while filling a
 * shared parameter dictionary, and template rendering merges pane contents, content-group lists
 * and the preheader through ReplacePanes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Net.Mail;
using System.Text.RegularExpressions;
using System.Transactions;
using System.Web;
using Syncfusion.XlsIO;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Dao.Implementations;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services.Interfaces;

namespace VerticalPlatform.Core.Services
{
    /// <summary>
    /// Bulk e-mail types, campaigns and their segments.
    /// </summary>
    public class BulkEmailService : IBulkEmailService
    {
        /// <summary>
        /// The site's bulk e-mail types by name.
        /// </summary>
        public BulkEmailTypeCollection GetBulkEmailTypes(int siteId)
        {
            BulkEmailTypeCollection bulkEmailTypes = new BulkEmailTypeCollection();
            // Only the id, site and name columns are read, so every other BulkEmailType property
            // keeps its default; the paged overload and GetBulkEmailType read whole rows.
            bulkEmailTypes.AddRange(DataAccess.Query(
                "SELECT bulk_email_type_id, site_id, bulk_email_type_name FROM bulk_email_type WHERE site_id = @siteId ORDER BY bulk_email_type_name",
                new { siteId },
                r => new BulkEmailType { Id = r.Get<int>("bulk_email_type_id"), SiteId = r.Get<int>("site_id"), Name = r.Get<string>("bulk_email_type_name") }));
            return bulkEmailTypes;
        }

        /// <summary>
        /// The segments' conditions on fields of the field type.
        /// </summary>
        public SegmentConditionCollection GetSegmentConditionsByFieldType(int fieldTypeId)
        {
            SegmentConditionCollection conditions = new SegmentConditionCollection();
            // Only id, field type and value are read, so SegmentFieldId and Operator on each
            // returned condition keep their defaults.
            conditions.AddRange(DataAccess.Query(
                "SELECT segment_condition_id, field_type_id, value FROM segment_condition WHERE field_type_id = @fieldTypeId ORDER BY segment_condition_id",
                new { fieldTypeId },
                r => new SegmentCondition { Id = r.Get<int>("segment_condition_id"), FieldTypeId = r.Get<int>("field_type_id"), Value = r.Get<string>("value") }));
            return conditions;
        }

        /// <summary>
        /// The campaign contents that are the content item.
        /// </summary>
        public CampaignContentDataCollection GetCampaignContentDataByContentIdContentType(int contentId, ContentType contentType)
        {
            CampaignContentDataCollection contents = new CampaignContentDataCollection();
            // The enum travels as its int value to match content_type_id. Only four columns are
            // read, so CampaignTypeContentGroupId, SortOrder and Enabled keep their defaults.
            contents.AddRange(DataAccess.Query(
                "SELECT campaign_content_data_id, campaign_id, content_type_id, content_id FROM campaign_content_data WHERE content_id = @contentId AND content_type_id = @contentType",
                new { contentId, contentType = (int)contentType },
                r => new CampaignContentData
                {
                    Id = r.Get<int>("campaign_content_data_id"),
                    CampaignId = r.Get<int>("campaign_id"),
                    ContentType = (ContentType)r.Get<int>("content_type_id"),
                    ContentId = r.Get<int>("content_id")
                }));
            return contents;
        }

        #region E-mail templates

        /// <summary>
        /// Shared by every template query so each one returns exactly the columns that
        /// ReadEmailTemplate maps.
        /// </summary>
        private const string EmailTemplateColumns = "email_template_id, site_id, template_name, template, enabled, created, modified";

        /// <summary>
        /// The site's e-mail templates, sorted by the grid's sort expression (id, name, created, modified, enabled) and order (asc, desc).
        /// </summary>
        public EmailTemplateCollection GetEmailTemplatesWithSorting(int siteId, string sortExpression, string sortOrder)
        {
            EmailTemplateCollection templates = new EmailTemplateCollection();
            // SortColumn and SortDirection only ever return fixed names, so caller text never
            // reaches the SQL. The trailing email_template_id keeps ties in a fixed order; for
            // example ("Name", "desc") gives "ORDER BY lower(template_name) DESC,
            // email_template_id".
            templates.AddRange(DataAccess.Query(
                "SELECT " + EmailTemplateColumns + " FROM email_template WHERE site_id = @siteId ORDER BY " + SortColumn(sortExpression, "email_template_id", "lower(template_name)") + " " +
                SortDirection(sortOrder) + ", email_template_id",
                new { siteId },
                ReadEmailTemplate));
            return templates;
        }

        public EmailTemplate GetEmailTemplate(int emailTemplateId)
        {
            return DataAccess.QuerySingle("SELECT " + EmailTemplateColumns + " FROM email_template WHERE email_template_id = @emailTemplateId", new { emailTemplateId }, ReadEmailTemplate);
        }

        /// <summary>
        /// Inserts the template (Id 0, which it then gets) or updates it; Created and Modified are set here.
        /// </summary>
        public void SaveEmailTemplate(EmailTemplate emailTemplate)
        {
            // One UTC timestamp is taken so that created and modified get the same value on
            // insert, and the object gets the value that was written.
            DateTime now = DateTime.UtcNow;
            if (emailTemplate.Id == 0)
            {
                emailTemplate.Created = now;
                // A null Template is stored as an empty string. RETURNING hands back the new
                // serial id, which the object then carries, so a second save of the same object
                // updates instead of inserting again.
                emailTemplate.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO email_template (site_id, template_name, template, enabled, created, modified) VALUES (@SiteId, @TemplateName, @Template, @Enabled, @now, @now) RETURNING email_template_id",
                    new { emailTemplate.SiteId, emailTemplate.TemplateName, Template = emailTemplate.Template ?? string.Empty, emailTemplate.Enabled, now });
            }
            else
            {
                // The update leaves site_id and created alone, so a template can neither move to
                // another site nor lose its creation time here.
                DataAccess.Execute(
                    "UPDATE email_template SET template_name = @TemplateName, template = @Template, enabled = @Enabled, modified = @now WHERE email_template_id = @Id",
                    new { emailTemplate.Id, emailTemplate.TemplateName, Template = emailTemplate.Template ?? string.Empty, emailTemplate.Enabled, now });
            }

            // Set after either branch so the caller sees the modified time just written; Created
            // is only set on insert.
            emailTemplate.Modified = now;
        }

        /// <summary>
        /// Deletes the template with its panes; a template that a campaign type or campaign uses is refused (ConstraintException).
        /// </summary>
        public void DeleteEmailTemplateAndPane(int emailTemplateId)
        {
            // Panes go first because they hang off the template row. If either delete throws,
            // Complete is never reached and disposing the scope rolls both back.
            using (TransactionScope scope = new TransactionScope())
            {
                DataAccess.Execute("DELETE FROM email_template_pane WHERE email_template_id = @emailTemplateId", new { emailTemplateId });
                DataAccess.Execute("DELETE FROM email_template WHERE email_template_id = @emailTemplateId", new { emailTemplateId });
                scope.Complete();
            }
        }

        /// <summary>
        /// Copies the template and its panes as a new template named "Copy of ...".
        /// </summary>
        public EmailTemplate CloneEmailTemplate(int emailTemplateId)
        {
            // The loaded object itself becomes the copy: zeroing Id makes SaveEmailTemplate insert
            // it, and the new id is then used for copying panes. The two steps share no
            // transaction, so an error in the pane copy leaves the new template without panes.
            EmailTemplate emailTemplate = this.GetEmailTemplate(emailTemplateId);
            emailTemplate.Id = 0;
            // For example "Welcome" becomes "Copy of Welcome"; copying that copy gives "Copy of
            // Copy of Welcome".
            emailTemplate.TemplateName = "Copy of " + emailTemplate.TemplateName;
            this.SaveEmailTemplate(emailTemplate);
            // The panes are copied inside the database with their names and enabled flags, fed in
            // their old id order. Pane contents in campaign_content are not copied.
            DataAccess.Execute(
                "INSERT INTO email_template_pane (email_template_id, pane, enabled) SELECT @newId, pane, enabled FROM email_template_pane WHERE email_template_id = @emailTemplateId ORDER BY email_template_pane_id",
                new { newId = emailTemplate.Id, emailTemplateId });
            return emailTemplate;
        }

        public EmailTemplatePaneCollection GetEmailTemplatePanes(int emailTemplateId)
        {
            EmailTemplatePaneCollection panes = new EmailTemplatePaneCollection();
            // Panes come back in id order; ProcessEmailTemplate and ProcessCampaignTemplate key
            // them by name, so a later pane with the same name overrides an earlier one.
            panes.AddRange(DataAccess.Query(
                "SELECT email_template_pane_id, email_template_id, pane, enabled FROM email_template_pane WHERE email_template_id = @emailTemplateId ORDER BY email_template_pane_id",
                new { emailTemplateId },
                ReadEmailTemplatePane));
            return panes;
        }

        public EmailTemplatePane GetEmailTemplatePane(int emailTemplatePaneId)
        {
            return DataAccess.QuerySingle(
                "SELECT email_template_pane_id, email_template_id, pane, enabled FROM email_template_pane WHERE email_template_pane_id = @emailTemplatePaneId",
                new { emailTemplatePaneId },
                ReadEmailTemplatePane);
        }

        public void SaveEmailTemplatePane(EmailTemplatePane emailTemplatePane)
        {
            // Id 0 inserts; an update can change the pane's name and enabled flag but never moves
            // it to another template.
            if (emailTemplatePane.Id == 0)
            {
                emailTemplatePane.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO email_template_pane (email_template_id, pane, enabled) VALUES (@EmailTemplateId, @Pane, @Enabled) RETURNING email_template_pane_id",
                    new { emailTemplatePane.EmailTemplateId, emailTemplatePane.Pane, emailTemplatePane.Enabled });
            }
            else
            {
                DataAccess.Execute(
                    "UPDATE email_template_pane SET pane = @Pane, enabled = @Enabled WHERE email_template_pane_id = @Id",
                    new { emailTemplatePane.Id, emailTemplatePane.Pane, emailTemplatePane.Enabled });
            }
        }

        public void DeleteEmailTemplatePane(int emailTemplatePaneId)
        {
            // Only the pane row is deleted; campaign_content rows keyed by this pane's name are
            // left in place.
            DataAccess.Execute("DELETE FROM email_template_pane WHERE email_template_pane_id = @emailTemplatePaneId", new { emailTemplatePaneId });
        }

        /// <summary>
        /// The template's HTML as it is laid out: each enabled pane's mark [Pane] shows the pane's name in its place, and
        /// the preheader mark is emptied. A template that has no HTML, or marks a pane that it has not, is refused.
        /// </summary>
        public string ProcessEmailTemplate(int emailTemplateId)
        {
            // Builds a preview of the layout, not of a campaign: each pane shows as a labelled
            // box.
            EmailTemplate emailTemplate = this.GetEmailTemplate(emailTemplateId);
            if (emailTemplate == null || string.IsNullOrEmpty(emailTemplate.Template))
            {
                throw new ServiceException("The email template has no content.");
            }

            // Keyed by pane name, the key that ReplacePanes looks marks up by.
            Dictionary<string, string> paneContents = new Dictionary<string, string>();
            foreach (EmailTemplatePane pane in this.GetEmailTemplatePanes(emailTemplateId))
            {
                // An enabled pane becomes a dashed box holding its HTML-encoded name, so a name
                // with "<" or "&" shows as text; for pane "Header" the mark [Header] becomes that
                // box with "Header" in it. A disabled pane gives an empty string, so its mark
                // simply vanishes.
                paneContents[pane.Pane] = pane.Enabled
                    ? "<div style=\"border:1px dashed #999;padding:10px;\">" + HttpUtility.HtmlEncode(pane.Pane) + "</div>"
                    : string.Empty;
            }

            // No pane here is keyed PreheaderTextPlaceHolder unless one has that exact name, so
            // the preheader mark is normally emptied.
            return ReplacePanes(emailTemplate.Template, paneContents);
        }

        /// <summary>
        /// Puts each pane's content in place of its mark [Pane]; the preheader mark [##PreheaderTextPlaceHolder##] takes the
        /// content of the key PreheaderTextPlaceHolder (else nothing). A mark of no pane is refused.
        /// </summary>
        private static string ReplacePanes(string template, IDictionary<string, string> paneContents)
        {
            string preheader;
            // TryGetValue leaves preheader null when the key is absent; the next line turns that
            // into an empty string.
            paneContents.TryGetValue(PreheaderTextPlaceHolder, out preheader);
            // The preheader mark must go first: the regex below would otherwise read
            // "[##PreheaderTextPlaceHolder##]" as the mark of a pane named
            // "##PreheaderTextPlaceHolder##" and throw. String.Replace is ordinal and replaces
            // every occurrence.
            string html = template.Replace("[##" + PreheaderTextPlaceHolder + "##]", preheader ?? string.Empty);
            // Any bracketed run without brackets, angle brackets or double quotes counts as a pane
            // mark, so "[Header]" looks up "Header", while in "[a[b]]" only "[b]" matches.
            // Regex.Replace does not rescan the inserted text, so brackets inside pane contents
            // are never treated as marks.
            return Regex.Replace(html, @"\[([^\[\]<>""]+)\]", match =>
            {
                string content;
                // The lookup is exact and case-sensitive; a mark naming no pane throws, failing
                // the whole render instead of leaving the mark in the output.
                if (!paneContents.TryGetValue(match.Groups[1].Value, out content))
                {
                    throw new ServiceException("The template marks the pane '" + match.Groups[1].Value + "' that it has not.");
                }

                return content;
            });
        }

        /// <summary>
        /// The key under which ProcessCampaignTemplate stores the campaign's preheader and from
        /// which ReplacePanes fills the "[##...##]" mark.
        /// </summary>
        private const string PreheaderTextPlaceHolder = "PreheaderTextPlaceHolder";

        private static EmailTemplate ReadEmailTemplate(IDataRecord r)
        {
            // Maps the seven columns of EmailTemplateColumns by name; a query missing one of them
            // would fail here.
            return new EmailTemplate
            {
                Id = r.Get<int>("email_template_id"),
                SiteId = r.Get<int>("site_id"),
                TemplateName = r.Get<string>("template_name"),
                Template = r.Get<string>("template"),
                Enabled = r.Get<bool>("enabled"),
                Created = r.Get<DateTime>("created"),
                Modified = r.Get<DateTime>("modified")
            };
        }

        private static EmailTemplatePane ReadEmailTemplatePane(IDataRecord r)
        {
            return new EmailTemplatePane
            {
                Id = r.Get<int>("email_template_pane_id"),
                EmailTemplateId = r.Get<int>("email_template_id"),
                Pane = r.Get<string>("pane"),
                Enabled = r.Get<bool>("enabled")
            };
        }

        #endregion

        #region Campaign types

        public CampaignType GetCampaignType(int campaignTypeId)
        {
            // SELECT * is mapped by column name in ReadCampaignType, so column order does not
            // matter.
            return DataAccess.QuerySingle("SELECT * FROM campaign_type WHERE campaign_type_id = @campaignTypeId", new { campaignTypeId }, ReadCampaignType);
        }

        public CampaignTypeEmailTemplateCollection GetCampaignTypeEmailTemplates(int campaignTypeId)
        {
            CampaignTypeEmailTemplateCollection templates = new CampaignTypeEmailTemplateCollection();
            // Each row carries the link's enabled flag and whether the template is the type's
            // default HTML or text template.
            templates.AddRange(DataAccess.Query(
                "SELECT * FROM campaign_type_email_template WHERE campaign_type_id = @campaignTypeId ORDER BY campaign_type_email_template_id",
                new { campaignTypeId },
                r => new CampaignTypeEmailTemplate
                {
                    Id = r.Get<int>("campaign_type_email_template_id"),
                    CampaignTypeId = r.Get<int>("campaign_type_id"),
                    EmailTemplateId = r.Get<int>("email_template_id"),
                    Enabled = r.Get<bool>("enabled"),
                    DefaultHtmlTemplate = r.Get<bool>("default_html_template"),
                    DefaultTextTemplate = r.Get<bool>("default_text_template")
                }));
            return templates;
        }

        /// <summary>
        /// Replaces the templates that the campaign type offers with the given ones, in one transaction.
        /// </summary>
        public void SaveCampaignTypeEmailTemplates(int campaignTypeId, CampaignTypeEmailTemplateCollection campaignTypeEmailTemplates)
        {
            // Replace-all: every existing link of the type is deleted and each given one inserted,
            // so an empty collection removes all templates from the type. The items' own Ids and
            // CampaignTypeId are ignored, and rows get new ids. A failing insert rolls back the
            // delete too.
            using (TransactionScope scope = new TransactionScope())
            {
                DataAccess.Execute("DELETE FROM campaign_type_email_template WHERE campaign_type_id = @campaignTypeId", new { campaignTypeId });
                foreach (CampaignTypeEmailTemplate template in campaignTypeEmailTemplates)
                {
                    DataAccess.Execute(
                        "INSERT INTO campaign_type_email_template (campaign_type_id, email_template_id, enabled, default_html_template, default_text_template) " +
                        "VALUES (@campaignTypeId, @EmailTemplateId, @Enabled, @DefaultHtmlTemplate, @DefaultTextTemplate)",
                        new { campaignTypeId, template.EmailTemplateId, template.Enabled, template.DefaultHtmlTemplate, template.DefaultTextTemplate });
                }

                scope.Complete();
            }
        }

        private static CampaignType ReadCampaignType(IDataRecord r)
        {
            // ScheduleId and EmailsPerUser are nullable columns; the provider's int id is cast
            // straight to the enum.
            return new CampaignType
            {
                Id = r.Get<int>("campaign_type_id"),
                SiteId = r.Get<int>("site_id"),
                BulkEmailTypeId = r.Get<int>("bulk_email_type_id"),
                Name = r.Get<string>("campaign_type_name"),
                EmailProvider = (EmailProvider)r.Get<int>("email_provider_id"),
                FromName = r.Get<string>("from_name"),
                FromEmail = r.Get<string>("from_email"),
                EmailSubject = r.Get<string>("email_subject"),
                ScheduleId = r.Get<int?>("schedule_id"),
                EmailsPerUser = r.Get<int?>("emails_per_user"),
                UniquePerUser = r.Get<bool>("unique_per_user"),
                VendorSpecific = r.Get<bool>("vendor_specific"),
                SiteContentDriven = r.Get<bool>("site_content_driven"),
                Recurring = r.Get<bool>("recurring"),
                RecipientsCappedEnabled = r.Get<bool>("recipients_capped_enabled"),
                Enabled = r.Get<bool>("enabled"),
                Created = r.Get<DateTime>("created"),
                Modified = r.Get<DateTime>("modified")
            };
        }

        #endregion

        #region Bulk e-mail types, their fields and lists

        /// <summary>
        /// The site's bulk e-mail types of rows startRow to endRow (1-based), sorted by the grid's expression (id, name, created, modified).
        /// </summary>
        public BulkEmailTypeCollection GetBulkEmailTypes(int siteId, int startRow, int endRow, string sortExpression, string sortDirection)
        {
            // Rows are 1-based and inclusive: startRow 11, endRow 20 gives OFFSET 10 LIMIT 10.
            // startRow 0 counts as 1, and endRow below startRow gives LIMIT 0, an empty page whose
            // TotalCount is still filled.
            var args = new { siteId, offset = Math.Max(startRow - 1, 0), count = Math.Max(endRow - startRow + 1, 0) };
            BulkEmailTypeCollection types = new BulkEmailTypeCollection();
            // The id after the chosen column gives rows with equal sort values a fixed order, so
            // pages neither repeat nor skip rows.
            types.AddRange(DataAccess.Query(
                "SELECT * FROM bulk_email_type WHERE site_id = @siteId ORDER BY " + SortColumn(sortExpression, "bulk_email_type_id", "lower(bulk_email_type_name)") + " " +
                SortDirection(sortDirection) + ", bulk_email_type_id OFFSET @offset LIMIT @count",
                args,
                ReadBulkEmailType));
            // count(*) returns a bigint, hence Convert.ToInt32; it counts all the site's types
            // regardless of the page, for the grid's pager.
            types.TotalCount = Convert.ToInt32(DataAccess.ExecuteScalar("SELECT count(*) FROM bulk_email_type WHERE site_id = @siteId", args));
            return types;
        }

        public BulkEmailType GetBulkEmailType(int bulkEmailTypeId)
        {
            return DataAccess.QuerySingle("SELECT * FROM bulk_email_type WHERE bulk_email_type_id = @bulkEmailTypeId", new { bulkEmailTypeId }, ReadBulkEmailType);
        }

        /// <summary>
        /// Inserts the type (Id 0, which it then gets) or updates it.
        /// </summary>
        public void SaveBulkEmailType(BulkEmailType bulkEmailType)
        {
            // One argument object serves both statements: the insert ignores Id and the update
            // ignores SiteId, so a type keeps its site. Unlike SaveEmailTemplate, Created and
            // Modified on the object are not updated here.
            var args = new
            {
                bulkEmailType.Id,
                bulkEmailType.SiteId,
                bulkEmailType.Name,
                EmailProvider = (int)bulkEmailType.EmailProvider,
                bulkEmailType.EmailsPerUser,
                bulkEmailType.UniquePerUser,
                bulkEmailType.VendorSpecific,
                bulkEmailType.SiteContentDriven,
                bulkEmailType.Recurring,
                bulkEmailType.Enabled,
                now = DateTime.UtcNow
            };
            if (bulkEmailType.Id == 0)
            {
                // The id from RETURNING is written back so the caller can go on to save fields for
                // the new type.
                bulkEmailType.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO bulk_email_type (site_id, bulk_email_type_name, email_provider_id, emails_per_user, unique_per_user, vendor_specific, site_content_driven, recurring, enabled, created, modified) " +
                    "VALUES (@SiteId, @Name, @EmailProvider, @EmailsPerUser, @UniquePerUser, @VendorSpecific, @SiteContentDriven, @Recurring, @Enabled, @now, @now) RETURNING bulk_email_type_id",
                    args);
            }
            else
            {
                DataAccess.Execute(
                    "UPDATE bulk_email_type SET bulk_email_type_name = @Name, email_provider_id = @EmailProvider, emails_per_user = @EmailsPerUser, unique_per_user = @UniquePerUser, " +
                    "vendor_specific = @VendorSpecific, site_content_driven = @SiteContentDriven, recurring = @Recurring, enabled = @Enabled, modified = @now WHERE bulk_email_type_id = @Id",
                    args);
            }
        }

        /// <summary>
        /// Deletes the type with its fields; a type that a campaign type uses is refused (ConstraintException).
        /// </summary>
        public void DeleteBulkEmailTypeAndField(int bulkEmailTypeId)
        {
            // Fields go before the type they belong to; if either delete throws, the scope is not
            // completed and neither takes effect.
            using (TransactionScope scope = new TransactionScope())
            {
                DataAccess.Execute("DELETE FROM bulk_email_type_field WHERE bulk_email_type_id = @bulkEmailTypeId", new { bulkEmailTypeId });
                DataAccess.Execute("DELETE FROM bulk_email_type WHERE bulk_email_type_id = @bulkEmailTypeId", new { bulkEmailTypeId });
                scope.Complete();
            }
        }

        public BulkEmailTypeField GetBulkEmailTypeField(int bulkEmailTypeFieldId)
        {
            return DataAccess.QuerySingle("SELECT * FROM bulk_email_type_field WHERE bulk_email_type_field_id = @bulkEmailTypeFieldId", new { bulkEmailTypeFieldId }, ReadBulkEmailTypeField);
        }

        /// <summary>
        /// The type's entry of the field, or null.
        /// </summary>
        public BulkEmailTypeField GetBulkEmailTypeField(int bulkEmailTypeId, int fieldId)
        {
            // Looks up the entry by type and field pair rather than by its own id.
            return DataAccess.QuerySingle(
                "SELECT * FROM bulk_email_type_field WHERE bulk_email_type_id = @bulkEmailTypeId AND field_id = @fieldId", new { bulkEmailTypeId, fieldId }, ReadBulkEmailTypeField);
        }

        public BulkEmailTypeFieldCollection GetBulkEmailTypeFields(int bulkEmailTypeId)
        {
            BulkEmailTypeFieldCollection fields = new BulkEmailTypeFieldCollection();
            fields.AddRange(DataAccess.Query(
                "SELECT * FROM bulk_email_type_field WHERE bulk_email_type_id = @bulkEmailTypeId ORDER BY bulk_email_type_field_id", new { bulkEmailTypeId }, ReadBulkEmailTypeField));
            return fields;
        }

        /// <summary>
        /// The fields of all the site's bulk e-mail types.
        /// </summary>
        public BulkEmailTypeFieldCollection GetBulkEmailTypeFieldsForTheSite(int siteId)
        {
            BulkEmailTypeFieldCollection fields = new BulkEmailTypeFieldCollection();
            // The join limits the fields to those whose bulk e-mail type belongs to the site.
            fields.AddRange(DataAccess.Query(
                "SELECT f.* FROM bulk_email_type_field f JOIN bulk_email_type t ON t.bulk_email_type_id = f.bulk_email_type_id WHERE t.site_id = @siteId ORDER BY f.bulk_email_type_field_id",
                new { siteId },
                ReadBulkEmailTypeField));
            return fields;
        }

        public void SaveBulkEmailTypeField(BulkEmailTypeField bulkEmailTypeField)
        {
            // Id 0 inserts; an update only changes the enabled and campaign-type-related flags,
            // never the type or the field.
            if (bulkEmailTypeField.Id == 0)
            {
                bulkEmailTypeField.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO bulk_email_type_field (bulk_email_type_id, field_id, enabled, campaign_type_related) VALUES (@BulkEmailTypeId, @FieldId, @Enabled, @CampaignTypeRelated) RETURNING bulk_email_type_field_id",
                    new { bulkEmailTypeField.BulkEmailTypeId, bulkEmailTypeField.FieldId, bulkEmailTypeField.Enabled, bulkEmailTypeField.CampaignTypeRelated });
            }
            else
            {
                DataAccess.Execute(
                    "UPDATE bulk_email_type_field SET enabled = @Enabled, campaign_type_related = @CampaignTypeRelated WHERE bulk_email_type_field_id = @Id",
                    new { bulkEmailTypeField.Id, bulkEmailTypeField.Enabled, bulkEmailTypeField.CampaignTypeRelated });
            }
        }

        public void DeleteBulkEmailTypeField(int bulkEmailTypeFieldId)
        {
            DataAccess.Execute("DELETE FROM bulk_email_type_field WHERE bulk_email_type_field_id = @bulkEmailTypeFieldId", new { bulkEmailTypeFieldId });
        }

        /// <summary>
        /// The campaign types of the bulk e-mail type, one page of pageSize (pageNumber from 1), sorted by id or name.
        /// </summary>
        public CampaignTypeCollection GetCampaignTypesForBulkEmailType(int bulkEmailTypeId, int pageSize, int pageNumber, string sortCriteria, string sortDirection)
        {
            // Pages are 1-based: pageNumber 3 with pageSize 20 gives OFFSET 40 LIMIT 20, and
            // pageNumber 0 or 1 gives the first page. pageSize goes to LIMIT unchanged.
            var args = new { bulkEmailTypeId, offset = Math.Max(pageNumber - 1, 0) * pageSize, count = pageSize };
            CampaignTypeCollection types = new CampaignTypeCollection();
            types.AddRange(DataAccess.Query(
                "SELECT * FROM campaign_type WHERE bulk_email_type_id = @bulkEmailTypeId ORDER BY " + SortColumn(sortCriteria, "campaign_type_id", "lower(campaign_type_name)") + " " +
                SortDirection(sortDirection) + ", campaign_type_id OFFSET @offset LIMIT @count",
                args,
                ReadCampaignType));
            // TotalCount counts every campaign type of the bulk e-mail type, not just this page.
            types.TotalCount = Convert.ToInt32(DataAccess.ExecuteScalar("SELECT count(*) FROM campaign_type WHERE bulk_email_type_id = @bulkEmailTypeId", args));
            return types;
        }

        /// <summary>
        /// The mailing lists that the site keeps at its e-mail providers.
        /// </summary>
        public BulkEmailListCollection GetBulkEmailLists(int siteId)
        {
            BulkEmailListCollection lists = new BulkEmailListCollection();
            // Lists come back in id order, the same order GetBulkEmailList relies on when it takes
            // the first list of a provider.
            lists.AddRange(DataAccess.Query("SELECT * FROM bulk_email_list WHERE site_id = @siteId ORDER BY bulk_email_list_id", new { siteId }, ReadBulkEmailList));
            return lists;
        }

        /// <summary>
        /// The ORDER BY column of a grid's sort expression: id, name, created, modified, enabled (else the id).
        /// </summary>
        private static string SortColumn(string sortExpression, string idColumn, string nameColumn)
        {
            // Matching ignores case and null counts as empty. Only fixed column names come out, so
            // caller text never reaches the SQL: "Name" gives nameColumn, "Modified" gives
            // "modified", "foo" or null gives idColumn.
            switch ((sortExpression ?? string.Empty).ToLowerInvariant())
            {
                case "name":
                    return nameColumn;
                case "created":
                case "modified":
                case "enabled":
                    // The lowered expression is one of the three literal names above, used
                    // directly as a column name, so every table sorted this way needs columns
                    // named created, modified and enabled.
                    return sortExpression.ToLowerInvariant();
                default:
                    return idColumn;
            }
        }

        private static string SortDirection(string sortDirection)
        {
            // Only "desc" in any case gives DESC; null, empty or anything else gives ASC.
            return string.Equals(sortDirection, "desc", StringComparison.OrdinalIgnoreCase) ? "DESC" : "ASC";
        }

        private static BulkEmailType ReadBulkEmailType(IDataRecord r)
        {
            return new BulkEmailType
            {
                Id = r.Get<int>("bulk_email_type_id"),
                SiteId = r.Get<int>("site_id"),
                Name = r.Get<string>("bulk_email_type_name"),
                EmailProvider = (EmailProvider)r.Get<int>("email_provider_id"),
                EmailsPerUser = r.Get<int?>("emails_per_user"),
                UniquePerUser = r.Get<bool>("unique_per_user"),
                VendorSpecific = r.Get<bool>("vendor_specific"),
                SiteContentDriven = r.Get<bool>("site_content_driven"),
                Recurring = r.Get<bool>("recurring"),
                Enabled = r.Get<bool>("enabled"),
                Created = r.Get<DateTime>("created"),
                Modified = r.Get<DateTime>("modified")
            };
        }

        private static BulkEmailTypeField ReadBulkEmailTypeField(IDataRecord r)
        {
            return new BulkEmailTypeField
            {
                Id = r.Get<int>("bulk_email_type_field_id"),
                BulkEmailTypeId = r.Get<int>("bulk_email_type_id"),
                FieldId = r.Get<int>("field_id"),
                Enabled = r.Get<bool>("enabled"),
                CampaignTypeRelated = r.Get<bool>("campaign_type_related")
            };
        }

        private static BulkEmailList ReadBulkEmailList(IDataRecord r)
        {
            // The provider's own list id is kept as text next to the local id.
            return new BulkEmailList
            {
                Id = r.Get<int>("bulk_email_list_id"),
                SiteId = r.Get<int>("site_id"),
                Provider = (EmailProvider)r.Get<int>("email_provider_id"),
                ProviderListId = r.Get<string>("provider_list_id"),
                ListName = r.Get<string>("list_name")
            };
        }

        #endregion

        #region Segments, their rules and addresses, and the recipients they select

        public Segment GetSegment(int segmentId)
        {
            return DataAccess.QuerySingle("SELECT * FROM segment WHERE segment_id = @segmentId", new { segmentId }, ReadSegment);
        }

        /// <summary>
        /// The site's segments of rows startRow to endRow (1-based) whose name holds the text, of the type (null: all) and status
        /// (1 enabled, 2 disabled, else all), sorted by id, name, created or modified.
        /// </summary>
        public SegmentCollection GetSegmentsBySiteIdFilteringAndPaging(int siteId, int startRow, int endRow, string name, int? segmentType, string sortExpression, string sortDirection, int status)
        {
            // The name is trimmed and wrapped in "%" so it matches anywhere in the segment name; a
            // null or blank name becomes "%%" and keeps every named segment. Paging works as
            // elsewhere: startRow 1, endRow 25 gives OFFSET 0 LIMIT 25.
            var args = new { siteId, name = "%" + (name ?? string.Empty).Trim() + "%", segmentType, status, offset = Math.Max(startRow - 1, 0), count = Math.Max(endRow - startRow + 1, 0) };
            // The same filter serves page and count, so TotalCount counts the filtered set. The
            // cast types the nullable segment type parameter. Status 1 keeps enabled = true, 2
            // keeps enabled = false, and any other value leaves enabled unfiltered.
            const string Where = " WHERE site_id = @siteId AND segment_name ILIKE @name AND (@segmentType::integer IS NULL OR segment_type_id = @segmentType) " +
                "AND (@status NOT IN (1, 2) OR enabled = (@status = 1))";
            SegmentCollection segments = new SegmentCollection();
            segments.AddRange(DataAccess.Query(
                "SELECT * FROM segment" + Where + " ORDER BY " + SortColumn(sortExpression, "segment_id", "lower(segment_name)") + " " + SortDirection(sortDirection) +
                ", segment_id OFFSET @offset LIMIT @count",
                args,
                ReadSegment));
            // Counted with the same args, so the name pattern and filters match the page query.
            segments.TotalCount = Convert.ToInt32(DataAccess.ExecuteScalar("SELECT count(*) FROM segment" + Where, args));
            return segments;
        }

        /// <summary>
        /// The site's segments of the type and status (1 enabled, 2 disabled, else all), by name.
        /// </summary>
        public SegmentCollection GetSegmentsByTypeAndSite(int siteId, SegmentType segmentType, int status)
        {
            SegmentCollection segments = new SegmentCollection();
            // Same status rule as the paged query; name ties are broken by id.
            segments.AddRange(DataAccess.Query(
                "SELECT * FROM segment WHERE site_id = @siteId AND segment_type_id = @segmentType AND (@status NOT IN (1, 2) OR enabled = (@status = 1)) ORDER BY lower(segment_name), segment_id",
                new { siteId, segmentType = (int)segmentType, status },
                ReadSegment));
            return segments;
        }

        /// <summary>
        /// Inserts the segment (Id 0, which it then gets; a new segment is enabled) or updates its name and capped flag.
        /// </summary>
        public void SaveSegment(Segment segment)
        {
            DateTime now = DateTime.UtcNow;
            // A new segment is always written enabled, whatever the object held, and the object is
            // updated to match.
            if (segment.Id == 0)
            {
                segment.Enabled = true;
                segment.Created = now;
                segment.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO segment (site_id, segment_name, segment_type_id, capped_applicable, enabled, created, modified) VALUES (@SiteId, @Name, @Type, @CappedApplicable, TRUE, @now, @now) RETURNING segment_id",
                    new { segment.SiteId, segment.Name, Type = (int)segment.Type, segment.CappedApplicable, now });
            }
            else
            {
                // An update only changes the name and capped flag; site, type and enabled are
                // never changed by saving.
                DataAccess.Execute(
                    "UPDATE segment SET segment_name = @Name, capped_applicable = @CappedApplicable, modified = @now WHERE segment_id = @Id",
                    new { segment.Id, segment.Name, segment.CappedApplicable, now });
            }

            segment.Modified = now;
        }

        /// <summary>
        /// Deletes the segment with its rules and addresses; a segment that a campaign uses is refused (ConstraintException).
        /// </summary>
        public void DeleteSegment(int segmentId)
        {
            // Children go first: conditions (found through the segment's rules), then rules, then
            // addresses, then the segment, all in one transaction.
            using (TransactionScope scope = new TransactionScope())
            {
                DataAccess.Execute("DELETE FROM segment_condition WHERE segment_field_id IN (SELECT segment_field_id FROM segment_field WHERE segment_id = @segmentId)", new { segmentId });
                DataAccess.Execute("DELETE FROM segment_field WHERE segment_id = @segmentId", new { segmentId });
                DataAccess.Execute("DELETE FROM segment_additional_email WHERE segment_id = @segmentId", new { segmentId });
                DataAccess.Execute("DELETE FROM segment WHERE segment_id = @segmentId", new { segmentId });
                scope.Complete();
            }
        }

        public SegmentFieldCollection GetSegmentFields(int segmentId)
        {
            SegmentFieldCollection fields = new SegmentFieldCollection();
            // Rules in id order; CloneExpressionTypeSegments copies them in this order.
            fields.AddRange(DataAccess.Query("SELECT * FROM segment_field WHERE segment_id = @segmentId ORDER BY segment_field_id", new { segmentId }, ReadSegmentField));
            return fields;
        }

        /// <summary>
        /// Inserts the rule (Id 0, which it then gets) or updates it.
        /// </summary>
        public void SaveSegmentField(SegmentField segmentField)
        {
            // A FieldId of 0 or less is stored as NULL, which ReadSegmentField turns back into 0,
            // so a rule with no field, such as a location rule, round-trips as FieldId 0.
            var args = new { segmentField.Id, segmentField.SegmentId, FieldId = segmentField.FieldId > 0 ? (int?)segmentField.FieldId : null, FieldType = (int)segmentField.FieldType };
            if (segmentField.Id == 0)
            {
                segmentField.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO segment_field (segment_id, field_id, segment_field_type_id) VALUES (@SegmentId, @FieldId, @FieldType) RETURNING segment_field_id", args);
            }
            else
            {
                // An update may change the rule's field and kind but not its segment.
                DataAccess.Execute("UPDATE segment_field SET field_id = @FieldId, segment_field_type_id = @FieldType WHERE segment_field_id = @Id", args);
            }
        }

        public void DeleteSegmentField(int segmentFieldId)
        {
            // Two statements in one command: the rule's conditions are removed before the rule
            // itself.
            DataAccess.Execute("DELETE FROM segment_condition WHERE segment_field_id = @segmentFieldId; DELETE FROM segment_field WHERE segment_field_id = @segmentFieldId", new { segmentFieldId });
        }

        public SegmentConditionCollection GetSegmentConditions(int segmentFieldId)
        {
            SegmentConditionCollection conditions = new SegmentConditionCollection();
            // Conditions in id order; RetrieveSegmentInformation attaches them to their rule in
            // this order.
            conditions.AddRange(DataAccess.Query(
                "SELECT * FROM segment_condition WHERE segment_field_id = @segmentFieldId ORDER BY segment_condition_id", new { segmentFieldId }, ReadSegmentCondition));
            return conditions;
        }

        /// <summary>
        /// Inserts the condition (Id 0, which it then gets) or updates it; it keeps the kind of its rule (field_type_id).
        /// </summary>
        public void SaveSegmentCondition(SegmentCondition segmentCondition)
        {
            // One argument object serves both statements; SegmentId and FieldTypeId on the object
            // are not sent at all.
            var args = new { segmentCondition.Id, segmentCondition.SegmentFieldId, Operator = (int)segmentCondition.Operator, segmentCondition.Value };
            if (segmentCondition.Id == 0)
            {
                // INSERT ... SELECT copies the segment id and the rule's kind from the rule row,
                // so a condition always carries its rule's segment and kind. When no rule has the
                // given SegmentFieldId, the SELECT yields no row and nothing is inserted.
                segmentCondition.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO segment_condition (segment_id, segment_field_id, field_type_id, operator_id, value) " +
                    "SELECT segment_id, segment_field_id, segment_field_type_id, @Operator, @Value FROM segment_field WHERE segment_field_id = @SegmentFieldId RETURNING segment_condition_id",
                    args);
            }
            else
            {
                // An update changes only operator and value; the condition stays on its rule.
                DataAccess.Execute("UPDATE segment_condition SET operator_id = @Operator, value = @Value WHERE segment_condition_id = @Id", args);
            }
        }

        public void DeleteSegmentCondition(int segmentConditionId)
        {
            DataAccess.Execute("DELETE FROM segment_condition WHERE segment_condition_id = @segmentConditionId", new { segmentConditionId });
        }

        /// <summary>
        /// Saves the segment as a new one with copies of the rules and their conditions.
        /// </summary>
        public void CloneExpressionTypeSegments(Segment segment, SegmentFieldCollection segmentFields)
        {
            // The whole copy runs in one scope, and the nested saves join it. SaveSegment inserts
            // only when segment.Id is 0; with another id that segment is updated and the copied
            // rules are added to it.
            using (TransactionScope scope = new TransactionScope())
            {
                this.SaveSegment(segment);
                foreach (SegmentField field in segmentFields)
                {
                    // The source rule's conditions are read by its old id before its copy exists.
                    SegmentConditionCollection conditions = this.GetSegmentConditions(field.Id);
                    // The copy has Id 0, so SaveSegmentField inserts it and sets copy.Id, which
                    // its conditions then point to.
                    SegmentField copy = new SegmentField { SegmentId = segment.Id, FieldId = field.FieldId, FieldType = field.FieldType };
                    this.SaveSegmentField(copy);
                    foreach (SegmentCondition condition in conditions)
                    {
                        // Only operator and value are copied; SaveSegmentCondition takes the
                        // segment and kind from the new rule.
                        this.SaveSegmentCondition(new SegmentCondition { SegmentFieldId = copy.Id, Operator = condition.Operator, Value = condition.Value });
                    }
                }

                scope.Complete();
            }
        }

        /// <summary>
        /// Saves the segment as a new one holding the addresses.
        /// </summary>
        public void SaveSegmentRecipients(Segment segment, StringEntityCollection emails)
        {
            using (TransactionScope scope = new TransactionScope())
            {
                // The Id is reset so a new segment is always created, even when the passed one was
                // saved before.
                segment.Id = 0;
                this.SaveSegment(segment);
                // Addresses that differ only in case are saved once, keeping the first spelling
                // met.
                foreach (string email in emails.Distinct(StringComparer.OrdinalIgnoreCase))
                {
                    this.SaveSegmentAdditionalEmail(new SegmentAdditionalEmail { SegmentId = segment.Id, Email = email });
                }

                scope.Complete();
            }
        }

        /// <summary>
        /// The segment's addresses of rows startRow to endRow (1-based), sorted by e-mail or id.
        /// </summary>
        public SegmentAdditionalEmailCollection GetSegmentAdditionalEmails(int segmentId, int startRow, int endRow, string sortExpression, string sortDirection)
        {
            // startRow and endRow are 1-based and inclusive as in the other grids. Sorting by
            // "email" ignores case; anything else sorts by id, which also breaks ties.
            var args = new { segmentId, offset = Math.Max(startRow - 1, 0), count = Math.Max(endRow - startRow + 1, 0) };
            string column = string.Equals(sortExpression, "email", StringComparison.OrdinalIgnoreCase) ? "lower(email)" : "segment_additional_email_id";
            SegmentAdditionalEmailCollection emails = new SegmentAdditionalEmailCollection();
            emails.AddRange(DataAccess.Query(
                "SELECT * FROM segment_additional_email WHERE segment_id = @segmentId ORDER BY " + column + " " + SortDirection(sortDirection) + ", segment_additional_email_id OFFSET @offset LIMIT @count",
                args,
                ReadSegmentAdditionalEmail));
            // The count covers all of the segment's addresses, not just this page.
            emails.TotalCount = Convert.ToInt32(DataAccess.ExecuteScalar("SELECT count(*) FROM segment_additional_email WHERE segment_id = @segmentId", args));
            return emails;
        }

        public SegmentAdditionalEmailCollection GetSegmentAdditionalEmailsBySegment(int segmentId)
        {
            SegmentAdditionalEmailCollection emails = new SegmentAdditionalEmailCollection();
            emails.AddRange(DataAccess.Query(
                "SELECT * FROM segment_additional_email WHERE segment_id = @segmentId ORDER BY segment_additional_email_id", new { segmentId }, ReadSegmentAdditionalEmail));
            return emails;
        }

        public SegmentAdditionalEmail GetSegmentAdditionalEmail(int segmentAdditionalEmailId)
        {
            return DataAccess.QuerySingle(
                "SELECT * FROM segment_additional_email WHERE segment_additional_email_id = @segmentAdditionalEmailId", new { segmentAdditionalEmailId }, ReadSegmentAdditionalEmail);
        }

        public void SaveSegmentAdditionalEmail(SegmentAdditionalEmail segmentAdditionalEmail)
        {
            // Always inserts, even when Id is already set, and does not check for duplicates;
            // RecipientsQuery later collapses repeated addresses.
            segmentAdditionalEmail.Id = (int)DataAccess.ExecuteScalar(
                "INSERT INTO segment_additional_email (segment_id, email) VALUES (@SegmentId, @Email) RETURNING segment_additional_email_id",
                new { segmentAdditionalEmail.SegmentId, segmentAdditionalEmail.Email });
        }

        public void DeleteSegmentAdditionalEmail(int segmentAdditionalEmailId)
        {
            DataAccess.Execute("DELETE FROM segment_additional_email WHERE segment_additional_email_id = @segmentAdditionalEmailId", new { segmentAdditionalEmailId });
        }

        public CampaignSegmentCollection GetCampaignSegments(int campaignId)
        {
            CampaignSegmentCollection segments = new CampaignSegmentCollection();
            // Every link is returned, enabled or not; BuildCampaignSegmentInformation is the one
            // that keeps only enabled links.
            segments.AddRange(DataAccess.Query(
                "SELECT * FROM campaign_segment WHERE campaign_id = @campaignId ORDER BY campaign_segment_id",
                new { campaignId },
                r => new CampaignSegment
                {
                    Id = r.Get<int>("campaign_segment_id"),
                    CampaignId = r.Get<int>("campaign_id"),
                    SegmentId = r.Get<int>("segment_id"),
                    Enabled = r.Get<bool>("enabled")
                }));
            return segments;
        }

        public void SaveCampaignSegment(CampaignSegment campaignSegment)
        {
            // Always inserts a new link; nothing here prevents linking the same segment to a
            // campaign twice.
            campaignSegment.Id = (int)DataAccess.ExecuteScalar(
                "INSERT INTO campaign_segment (campaign_id, segment_id, enabled) VALUES (@CampaignId, @SegmentId, @Enabled) RETURNING campaign_segment_id",
                new { campaignSegment.CampaignId, campaignSegment.SegmentId, campaignSegment.Enabled });
        }

        public void DeleteCampaignSegment(int campaignSegmentId)
        {
            // Removes one link only; the segment itself is untouched.
            DataAccess.Execute("DELETE FROM campaign_segment WHERE campaign_segment_id = @campaignSegmentId", new { campaignSegmentId });
        }

        /// <summary>
        /// The saved rules of the segments (a campaign's, or any chosen), with the site's fields, states and regions.
        /// </summary>
        public CampaignSegmentInformation RetrieveSegmentInformation(SegmentCollection segments, Campaign campaign, CampaignType campaignType)
        {
            // Each segment gets its rules, and each rule its conditions: two queries per segment
            // plus one per rule.
            CampaignSegmentInformation information = new CampaignSegmentInformation();
            foreach (Segment segment in segments)
            {
                // The segment is reloaded so its type and site come from the database; a segment
                // that is not stored falls back to the passed object and, having no stored rules,
                // gets none.
                SegmentInformation segmentInformation = new SegmentInformation { Segment = this.GetSegment(segment.Id) ?? segment };
                foreach (SegmentField field in this.GetSegmentFields(segment.Id))
                {
                    SegmentFieldInformation fieldInformation = new SegmentFieldInformation { SegmentField = field };
                    // Conditions are attached to their rule so DynamicSegmentQuery can OR them
                    // within the rule.
                    fieldInformation.SegmentConditions.AddRange(this.GetSegmentConditions(field.Id));
                    segmentInformation.SegmentFieldInformation.Add(fieldInformation);
                }

                information.SegmentInformation.Add(segmentInformation);
            }

            return information;
        }

        /// <summary>
        /// The addresses that the segments select, of rows startIndex to endIndex (1-based) that hold the search text, by e-mail.
        /// A dynamic segment selects its site's public users who meet every rule (a rule: any of its conditions; a field rule with
        /// no condition: the user filled in the field); a list segment selects its addresses. Exclusion (file upload) segments
        /// take their addresses away from those of the others; public users who opted out of e-mail are never selected.
        /// </summary>
        public StringEntityCollection GetCampaignRecipientsPreview(CampaignSegmentInformation segmentInformation, int startIndex, string searchText, int endIndex)
        {
            // RecipientsQuery fills this dictionary with p0, p1 ... first; the named keys below
            // come after and never clash with them.
            Dictionary<string, object> args = new Dictionary<string, object>();
            string recipients = RecipientsQuery(segmentInformation, args);
            // The search text is trimmed and matched anywhere in the address, ignoring case; blank
            // matches every address.
            args["search"] = "%" + (searchText ?? string.Empty).Trim() + "%";
            args["offset"] = Math.Max(startIndex - 1, 0);
            // Computed in long so large ranges cannot wrap: startIndex 0 with endIndex
            // int.MaxValue gives 2147483648, clamped to int.MaxValue instead of going negative.
            args["count"] = (int)Math.Min(int.MaxValue, Math.Max((long)endIndex - startIndex + 1, 0));
            // The search filters the final deduplicated list, after exclusions and opt-outs.
            string selected = "SELECT email FROM (" + recipients + ") r WHERE email ILIKE @search";

            StringEntityCollection emails = new StringEntityCollection();
            // Ordered by lowercased address, then the address itself, so the order is fixed.
            emails.AddRange(DataAccess.Query(selected + " ORDER BY lower(email), email OFFSET @offset LIMIT @count", args, r => r.Get<string>("email")));
            // Counts the searched list, not just the page, for the pager.
            emails.TotalCount = Convert.ToInt32(DataAccess.ExecuteScalar("SELECT count(*) FROM (" + selected + ") s", args));
            return emails;
        }

        /// <summary>
        /// The segment's recipients of rows startIndex to endIndex (1-based) as public users (Id 0 for an address of no public user).
        /// </summary>
        public PublicUserCollection GetSegmentRecipients(int segmentId, int startIndex, int endIndex)
        {
            // SegmentRecipientsQuery also puts segmentId into args, which the CROSS JOIN below
            // uses.
            Dictionary<string, object> args = new Dictionary<string, object>();
            string recipients = this.SegmentRecipientsQuery(segmentId, args);
            args["offset"] = Math.Max(startIndex - 1, 0);
            // Unlike the preview, this is plain int arithmetic.
            args["count"] = Math.Max(endIndex - startIndex + 1, 0);

            PublicUserCollection users = new PublicUserCollection();
            // Each address gets the lowest id of a public user on the segment's site with that
            // address, ignoring case, or 0 for an address of no user. The CROSS JOIN adds the
            // segment's site id to every row, so a segment that does not exist gives no rows.
            users.AddRange(DataAccess.Query(
                "SELECT r.email, coalesce((SELECT min(public_user_id) FROM public_user pu WHERE lower(pu.email) = lower(r.email) AND pu.site_id = s.site_id), 0) AS public_user_id, s.site_id " +
                "FROM (" + recipients + ") r CROSS JOIN (SELECT site_id FROM segment WHERE segment_id = @segmentId) s ORDER BY lower(r.email), r.email OFFSET @offset LIMIT @count",
                args,
                r => new PublicUser { Id = r.Get<int>("public_user_id"), SiteId = r.Get<int>("site_id"), Email = r.Get<string>("email") }));
            // The count comes from a separate call that loads the segment and its rules again and
            // counts the whole list.
            users.TotalCount = this.GetSegmentRecipientCount(segmentId);
            return users;
        }

        public int GetSegmentRecipientCount(int segmentId)
        {
            Dictionary<string, object> args = new Dictionary<string, object>();
            // Counts every address the segment selects; a segment that does not exist counts 0.
            return Convert.ToInt32(DataAccess.ExecuteScalar("SELECT count(*) FROM (" + this.SegmentRecipientsQuery(segmentId, args) + ") r", args));
        }

        /// <summary>
        /// Writes up to maximum of the segment's recipients (public user id, e-mail) on the user sheet, and their count on the summary sheet.
        /// </summary>
        public void RenderUserList(Segment segment, IWorksheet userSheet, IWorksheet summarySheet, int maximum)
        {
            // Row 1 holds the headers and recipients start on row 2; the caller supplies both
            // worksheets.
            userSheet.Name = "Segment Recipients";
            userSheet.Range[1, 1].Value = "Public User Id";
            userSheet.Range[1, 2].Value = "Email";
            // The first "maximum" recipients in address order; maximum 0 gives no rows but still
            // writes the total.
            PublicUserCollection users = this.GetSegmentRecipients(segment.Id, 1, maximum);
            int row = 2;
            foreach (PublicUser user in users)
            {
                // The id is written as invariant text; 0 marks an address that belongs to no
                // public user.
                userSheet.Range[row, 1].Value = user.Id.ToString(CultureInfo.InvariantCulture);
                userSheet.Range[row, 2].Value = user.Email;
                row++;
            }

            // The total is written to cell B14 and counts all recipients, even those beyond
            // maximum; an unset count shows as 0.
            summarySheet.Range["B14"].Value = "Total Number of recipients - " + users.TotalCount.GetValueOrDefault();
        }

        private string SegmentRecipientsQuery(int segmentId, Dictionary<string, object> args)
        {
            // segmentId is added before any generated parameter, so generated names start at p1,
            // not p0.
            args["segmentId"] = segmentId;
            Segment segment = this.GetSegment(segmentId);
            SegmentCollection segments = new SegmentCollection();
            // A missing segment leaves the collection empty, and RecipientsQuery then returns its
            // query that selects no rows.
            if (segment != null)
            {
                segments.Add(segment);
            }

            return RecipientsQuery(this.RetrieveSegmentInformation(segments, null, null), args);
        }

        /// <summary>
        /// The SQL (one column, email) of the addresses that the segments select; its parameters are added to args.
        /// </summary>
        private static string RecipientsQuery(CampaignSegmentInformation segmentInformation, Dictionary<string, object> args)
        {
            // Segments are sorted into included and excluded SQL parts, then joined into one
            // statement with one email column.
            List<string> included = new List<string>();
            List<string> excluded = new List<string>();
            List<int> siteIds = new List<int>();
            // Exclusion segments only subtract when at least one other segment is present:
            // [Dynamic A, Exclusion B] gives A minus B, while [Exclusion B] alone gives B's
            // addresses.
            bool anyIncluded = segmentInformation.SegmentInformation.Any(s => s.Segment.Type != SegmentType.Exclusion);
            foreach (SegmentInformation information in segmentInformation.SegmentInformation)
            {
                Segment segment = information.Segment;
                // The site ids are gathered for the opt-out filter at the end.
                siteIds.Add(segment.SiteId);
                // Every segment that is not dynamic, list or exclusion alike, reads its stored
                // addresses.
                string query = segment.Type == SegmentType.Dynamic ? DynamicSegmentQuery(information, args) : ListSegmentQuery(segment, args);
                (anyIncluded && segment.Type == SegmentType.Exclusion ? excluded : included).Add(query);
            }

            // With no segments, this still returns an email column but never a row, so the
            // callers' outer SELECTs and counts give empty results.
            if (included.Count == 0)
            {
                return "SELECT NULL::varchar AS email WHERE FALSE";
            }

            // Site ids are written as invariant integer literals, each once.
            string sites = siteIds.Count == 0 ? "0" : string.Join(", ", siteIds.Distinct().Select(id => id.ToString(CultureInfo.InvariantCulture)));
            // UNION removes exact duplicates and DISTINCT ON (lower(email)) keeps one row per
            // address ignoring case; with no ORDER BY, which spelling survives is not fixed. Null
            // or empty addresses are dropped, excluded addresses are compared ignoring case, and
            // opted-out public users of any segment's site are removed, list addresses included.
            return "SELECT DISTINCT ON (lower(email)) email FROM (" + string.Join(" UNION ", included) + ") i WHERE email IS NOT NULL AND email <> '' " +
                (excluded.Count == 0 ? string.Empty : "AND lower(email) NOT IN (SELECT lower(email) FROM (" + string.Join(" UNION ", excluded) + ") e WHERE email IS NOT NULL) ") +
                "AND lower(email) NOT IN (SELECT lower(email) FROM public_user WHERE email_opt_out AND email IS NOT NULL AND site_id IN (" + sites + "))";
        }

        private static string ListSegmentQuery(Segment segment, Dictionary<string, object> args)
        {
            // The segment id travels as a generated parameter so several segments can share one
            // dictionary.
            string name = Parameter(args, segment.Id);
            return "SELECT email FROM segment_additional_email WHERE segment_id = @" + name;
        }

        private static string DynamicSegmentQuery(SegmentInformation information, Dictionary<string, object> args)
        {
            // Rules are ANDed together; the conditions within one rule are ORed.
            List<string> rules = new List<string>();
            foreach (SegmentFieldInformation field in information.SegmentFieldInformation)
            {
                List<string> conditions = new List<string>();
                // Location rules compare the user's profile country or state with the locations of
                // regions.
                if (field.SegmentField.FieldType == SegmentFieldType.Location)
                {
                    foreach (SegmentCondition condition in field.SegmentConditions)
                    {
                        int regionId;
                        // Condition values that are not integers are skipped without an error.
                        if (int.TryParse(condition.Value, out regionId))
                        {
                            // A region of type 1 is matched on the profile's country, any other
                            // type on its state, and only through enabled region locations.
                            string inRegion = "EXISTS (SELECT 1 FROM public_user_profile p JOIN region rg ON rg.region_id = @" + Parameter(args, regionId) +
                                " JOIN region_location rl ON rl.region_id = rg.region_id AND rl.enabled WHERE p.public_user_id = pu.public_user_id " +
                                "AND rl.location_id = CASE rg.region_type_id WHEN 1 THEN p.country_id ELSE p.state_id END)";
                            // NotEquals and NotLike mean "outside the region"; any other operator
                            // means "inside". Conditions "= 5" and "<> 7" give: in region 5 OR not
                            // in region 7.
                            conditions.Add(condition.Operator == SegmentOperator.NotEquals || condition.Operator == SegmentOperator.NotLike ? "NOT " + inRegion : inRegion);
                        }
                    }

                    // A location rule with no usable condition adds nothing, so it does not narrow
                    // the segment.
                    if (conditions.Count > 0)
                    {
                        rules.Add("(" + string.Join(" OR ", conditions) + ")");
                    }
                }
                else
                {
                    foreach (SegmentCondition condition in field.SegmentConditions)
                    {
                        // A condition holds when the field's own value, or the value of any
                        // enabled option chosen for it, passes Comparison. Each Comparison call
                        // adds its own parameter, so the value is sent twice under two names.
                        conditions.Add("(" + Comparison("f.field_value", condition, args) + " OR EXISTS (SELECT 1 FROM public_user_field_option o JOIN field_option fo ON fo.field_option_id = o.field_option_id " +
                            "WHERE o.public_user_field_id = f.public_user_field_id AND o.enabled AND " + Comparison("fo.field_option_value", condition, args) + "))");
                    }

                    // Every rule needs a stored value for its field; a rule with no conditions is
                    // met by any value at all.
                    rules.Add("EXISTS (SELECT 1 FROM public_user_field f WHERE f.public_user_id = pu.public_user_id AND f.field_id = @" + Parameter(args, field.SegmentField.FieldId) +
                        (conditions.Count == 0 ? string.Empty : " AND (" + string.Join(" OR ", conditions) + ")") + ")");
                }
            }

            // A dynamic segment without rules selects nobody, not every user.
            if (rules.Count == 0)
            {
                return "SELECT NULL::varchar AS email WHERE FALSE";
            }

            // Only the segment's own site and users who have not opted out are searched, and every
            // rule must hold.
            return "SELECT pu.email FROM public_user pu WHERE pu.site_id = @" + Parameter(args, information.Segment.SiteId) + " AND NOT pu.email_opt_out AND " + string.Join(" AND ", rules);
        }

        /// <summary>
        /// The SQL that compares the column with the condition's value: as numbers when the value is one, else as text without case.
        /// </summary>
        private static string Comparison(string column, SegmentCondition condition, Dictionary<string, object> args)
        {
            decimal number;
            // NumberStyles.Number with the invariant culture reads "18", "-2.5" and "1,000" as
            // numbers; "1e3" or "abc" stay text.
            bool numeric = decimal.TryParse(condition.Value, NumberStyles.Number, CultureInfo.InvariantCulture, out number);
            // The parameter is a decimal or a string, so the database compares numbers with
            // numbers and text with text.
            string value = "@" + Parameter(args, numeric ? (object)number : condition.Value);
            // On the numeric path, only a stored plain integer or decimal (optional minus, spaces
            // around) becomes a number; anything else is NULL, and comparisons with NULL are never
            // true, so "n/a" fails even "<>". For "> 18", " 21 " passes and "9" does not. On the
            // text path, both sides are lowered, so case is ignored.
            string left = numeric ? "(CASE WHEN " + column + " ~ '^\\s*-?[0-9]+(\\.[0-9]+)?\\s*$' THEN trim(" + column + ")::numeric END)" : "lower(" + column + ")";
            string right = numeric ? value : "lower(" + value + ")";
            switch (condition.Operator)
            {
                case SegmentOperator.NotEquals:
                    return left + " <> " + right;
                case SegmentOperator.GreaterThan:
                    return left + " > " + right;
                case SegmentOperator.GreaterThanOrEqualTo:
                    return left + " >= " + right;
                case SegmentOperator.LessThan:
                    return left + " < " + right;
                case SegmentOperator.LessThanOrEqualTo:
                    return left + " <= " + right;
                case SegmentOperator.Like:
                    // Like matches the value anywhere in the column, ignoring case; the ::text
                    // cast lets a numeric parameter be used too, so Like "valve" matches "Ball
                    // Valves".
                    return column + " ILIKE '%' || " + value + "::text || '%'";
                case SegmentOperator.NotLike:
                    return column + " NOT ILIKE '%' || " + value + "::text || '%'";
                default:
                    // Equals and any operator not listed above compare for equality.
                    return left + " = " + right;
            }
        }

        /// <summary>
        /// Adds the value as a new parameter p0, p1 ... and gives its name.
        /// </summary>
        private static string Parameter(Dictionary<string, object> args, object value)
        {
            // The name comes from the number of keys already present, so each call adds a fresh
            // key: an empty dictionary yields p0, then p1, while one already holding segmentId
            // yields p1 first. Keys must only be added, never removed, for the names to stay
            // unique.
            string name = "p" + args.Count.ToString(CultureInfo.InvariantCulture);
            args[name] = value;
            return name;
        }

        public Campaign GetCampaign(int campaignId)
        {
            return DataAccess.QuerySingle("SELECT * FROM campaign WHERE campaign_id = @campaignId", new { campaignId }, ReadCampaign);
        }

        private static Campaign ReadCampaign(IDataRecord r)
        {
            // A whole campaign row; ReadPickerCampaign maps only part of it.
            return new Campaign
            {
                Id = r.Get<int>("campaign_id"),
                SiteId = r.Get<int>("site_id"),
                CampaignTypeId = r.Get<int>("campaign_type_id"),
                Name = r.Get<string>("campaign_name"),
                Status = (CampaignStatus)r.Get<int>("campaign_status_id"),
                NotifiedStatus = (CampaignStatus)r.Get<int>("notified_status_id"),
                ProviderCampaignId = r.Get<string>("provider_campaign_id"),
                FromName = r.Get<string>("from_name"),
                FromEmail = r.Get<string>("from_email"),
                Subject = r.Get<string>("subject"),
                PreHeaderText = r.Get<string>("pre_header_text"),
                HtmlTemplateId = r.Get<int>("html_template_id"),
                TextTemplateId = r.Get<int?>("text_template_id"),
                CampaignScheduledDate = r.Get<DateTime?>("campaign_scheduled_date"),
                CampaignRescheduledDate = r.Get<DateTime?>("campaign_rescheduled_date"),
                CampaignDeployedDate = r.Get<DateTime?>("campaign_deployed_date"),
                SpecialComments = r.Get<string>("special_comments"),
                Locked = r.Get<bool>("locked"),
                LockedTimestamp = r.Get<DateTime?>("locked_timestamp"),
                ErrorState = r.Get<bool>("error_state"),
                Private = r.Get<bool>("private"),
                CappedRecipients = r.Get<int>("capped_recipients"),
                Enabled = r.Get<bool>("enabled"),
                Created = r.Get<DateTime>("created"),
                Modified = r.Get<DateTime>("modified")
            };
        }

        private static Segment ReadSegment(IDataRecord r)
        {
            // The segment type's int id is cast straight to the enum that RecipientsQuery switches
            // on.
            return new Segment
            {
                Id = r.Get<int>("segment_id"),
                SiteId = r.Get<int>("site_id"),
                Name = r.Get<string>("segment_name"),
                Type = (SegmentType)r.Get<int>("segment_type_id"),
                CappedApplicable = r.Get<bool>("capped_applicable"),
                Enabled = r.Get<bool>("enabled"),
                Created = r.Get<DateTime>("created"),
                Modified = r.Get<DateTime>("modified")
            };
        }

        private static SegmentField ReadSegmentField(IDataRecord r)
        {
            return new SegmentField
            {
                Id = r.Get<int>("segment_field_id"),
                SegmentId = r.Get<int>("segment_id"),
                FieldId = r.Get<int?>("field_id").GetValueOrDefault(),
                FieldType = (SegmentFieldType)r.Get<int>("segment_field_type_id")
            };
        }

        private static SegmentCondition ReadSegmentCondition(IDataRecord r)
        {
            return new SegmentCondition
            {
                Id = r.Get<int>("segment_condition_id"),
                SegmentFieldId = r.Get<int>("segment_field_id"),
                FieldTypeId = r.Get<int>("field_type_id"),
                Operator = (SegmentOperator)r.Get<int>("operator_id"),
                Value = r.Get<string>("value")
            };
        }

        private static SegmentAdditionalEmail ReadSegmentAdditionalEmail(IDataRecord r)
        {
            // One address row of a segment, as stored.
            return new SegmentAdditionalEmail { Id = r.Get<int>("segment_additional_email_id"), SegmentId = r.Get<int>("segment_id"), Email = r.Get<string>("email") };
        }

        #endregion

        #region Campaign contents, content groups, owners, logs and statistics

        /// <summary>
        /// The content of the template's pane for the campaign or campaign type, or null.
        /// </summary>
        public CampaignContent GetTemplatePaneContent(ContentType contentType, int contentId, int emailTemplateId, string pane)
        {
            // The pane name must match exactly, as must content type, owner id and template.
            return DataAccess.QuerySingle(
                "SELECT * FROM campaign_content WHERE content_type_id = @contentType AND content_id = @contentId AND email_template_id = @emailTemplateId AND pane = @pane",
                new { contentType = (int)contentType, contentId, emailTemplateId, pane },
                ReadCampaignContent);
        }

        /// <summary>
        /// Inserts the pane's content (Id 0, which it then gets) or updates it.
        /// </summary>
        public void SaveCampaignContent(CampaignContent campaignContent)
        {
            // One argument object serves both statements; an update changes only the content,
            // never the template, pane or owner.
            var args = new { campaignContent.Id, ContentType = (int)campaignContent.ContentType, campaignContent.ContentId, campaignContent.EmailTemplateId, campaignContent.Pane, campaignContent.Content };
            if (campaignContent.Id == 0)
            {
                campaignContent.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO campaign_content (content_type_id, content_id, email_template_id, pane, content) VALUES (@ContentType, @ContentId, @EmailTemplateId, @Pane, @Content) RETURNING campaign_content_id",
                    args);
            }
            else
            {
                DataAccess.Execute("UPDATE campaign_content SET content = @Content WHERE campaign_content_id = @Id", args);
            }
        }

        public CampaignTypeContentGroupCollection GetCampaignTypeContentGroupsByCampaignTypeId(int campaignTypeId)
        {
            CampaignTypeContentGroupCollection groups = new CampaignTypeContentGroupCollection();
            // Groups in id order; ProcessCampaignTemplate reads them this way, so a later group
            // with the same name wins.
            groups.AddRange(DataAccess.Query(
                "SELECT * FROM campaign_type_content_group WHERE campaign_type_id = @campaignTypeId ORDER BY campaign_type_content_group_id",
                new { campaignTypeId },
                ReadCampaignTypeContentGroup));
            return groups;
        }

        public CampaignUserCollection GetCampaignUsers(int campaignId)
        {
            CampaignUserCollection users = new CampaignUserCollection();
            // Every owner link, enabled or not; MailOwners mails only the enabled ones.
            users.AddRange(DataAccess.Query(
                "SELECT * FROM campaign_user WHERE campaign_id = @campaignId ORDER BY campaign_user_id",
                new { campaignId },
                r => new CampaignUser { Id = r.Get<int>("campaign_user_id"), CampaignId = r.Get<int>("campaign_id"), UserId = r.Get<int>("user_id"), Enabled = r.Get<bool>("enabled") }));
            return users;
        }

        /// <summary>
        /// The campaign's log entries of the severity (INFO, ERROR), newest first.
        /// </summary>
        public CampaignLogCollection GetCampaignLogsByCampaignIdAndSeverity(int campaignId, string severity)
        {
            CampaignLogCollection logs = new CampaignLogCollection();
            // The severity must match the text that LogCampaignEvent writes, "ERROR" or "INFO";
            // campaign_log_id breaks ties between equal timestamps.
            logs.AddRange(DataAccess.Query(
                "SELECT * FROM campaign_log WHERE campaign_id = @campaignId AND severity = @severity ORDER BY log_timestamp DESC, campaign_log_id DESC",
                new { campaignId, severity },
                ReadCampaignLog));
            return logs;
        }

        /// <summary>
        /// The campaign's statistics, or null before it was deployed.
        /// </summary>
        public CampaignStatistic GetCampaignStatisticsForCampaign(int campaignId)
        {
            // Read as a single row per campaign.
            return DataAccess.QuerySingle("SELECT * FROM campaign_statistic WHERE campaign_id = @campaignId", new { campaignId }, ReadCampaignStatistic);
        }

        private static CampaignContent ReadCampaignContent(IDataRecord r)
        {
            // Holds one pane's content for a campaign or campaign type, told apart by ContentType.
            return new CampaignContent
            {
                Id = r.Get<int>("campaign_content_id"),
                ContentType = (ContentType)r.Get<int>("content_type_id"),
                ContentId = r.Get<int>("content_id"),
                EmailTemplateId = r.Get<int>("email_template_id"),
                Pane = r.Get<string>("pane"),
                Content = r.Get<string>("content")
            };
        }

        private static CampaignLog ReadCampaignLog(IDataRecord r)
        {
            // Event holds the enum member's name as written by LogCampaignEvent.
            return new CampaignLog
            {
                Id = r.Get<int>("campaign_log_id"),
                CampaignId = r.Get<int>("campaign_id"),
                Timestamp = r.Get<DateTime>("log_timestamp"),
                Severity = r.Get<string>("severity"),
                Event = r.Get<string>("event"),
                Status = (CampaignStatus)r.Get<int>("status_id"),
                ProviderId = r.Get<string>("provider_id"),
                Message = r.Get<string>("message")
            };
        }

        #endregion

        #region Campaign types, their schedules and content groups

        /// <summary>
        /// The site's campaign types, one page of pageSize (pageIndex from 1), sorted by id, name, created or modified.
        /// </summary>
        public CampaignTypeCollection GetCampaignTypes(int siteId, int pageSize, int pageIndex, string sortExpression, string sortDirection)
        {
            // 1-based pages: pageIndex 2 with pageSize 50 gives OFFSET 50 LIMIT 50. pageIndex 1
            // gives offset 0 whatever the size, so the unpaged overload's int.MaxValue page size
            // cannot overflow.
            var args = new { siteId, offset = Math.Max(pageIndex - 1, 0) * pageSize, count = pageSize };
            CampaignTypeCollection types = new CampaignTypeCollection();
            types.AddRange(DataAccess.Query(
                "SELECT * FROM campaign_type WHERE site_id = @siteId ORDER BY " + SortColumn(sortExpression, "campaign_type_id", "lower(campaign_type_name)") + " " +
                SortDirection(sortDirection) + ", campaign_type_id OFFSET @offset LIMIT @count",
                args,
                ReadCampaignType));
            // Counts every campaign type of the site for the pager.
            types.TotalCount = Convert.ToInt32(DataAccess.ExecuteScalar("SELECT count(*) FROM campaign_type WHERE site_id = @siteId", args));
            return types;
        }

        /// <summary>
        /// Inserts the campaign type (Id 0, which it then gets) or updates it.
        /// </summary>
        public void SaveCampaignType(CampaignType campaignType)
        {
            // One argument object serves both statements; the insert ignores Id and the update
            // ignores SiteId. ScheduleId is written on both, so saving a type whose ScheduleId is
            // null unlinks its schedule while the schedule row stays.
            var args = new
            {
                campaignType.Id,
                campaignType.SiteId,
                campaignType.BulkEmailTypeId,
                campaignType.Name,
                EmailProvider = (int)campaignType.EmailProvider,
                campaignType.FromName,
                campaignType.FromEmail,
                campaignType.EmailSubject,
                campaignType.ScheduleId,
                campaignType.EmailsPerUser,
                campaignType.UniquePerUser,
                campaignType.VendorSpecific,
                campaignType.SiteContentDriven,
                campaignType.Recurring,
                campaignType.RecipientsCappedEnabled,
                campaignType.Enabled,
                now = DateTime.UtcNow
            };
            if (campaignType.Id == 0)
            {
                campaignType.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO campaign_type (site_id, bulk_email_type_id, campaign_type_name, email_provider_id, from_name, from_email, email_subject, schedule_id, emails_per_user, " +
                    "unique_per_user, vendor_specific, site_content_driven, recurring, recipients_capped_enabled, enabled, created, modified) VALUES (@SiteId, @BulkEmailTypeId, @Name, " +
                    "@EmailProvider, @FromName, @FromEmail, @EmailSubject, @ScheduleId, @EmailsPerUser, @UniquePerUser, @VendorSpecific, @SiteContentDriven, @Recurring, " +
                    "@RecipientsCappedEnabled, @Enabled, @now, @now) RETURNING campaign_type_id",
                    args);
            }
            else
            {
                DataAccess.Execute(
                    "UPDATE campaign_type SET bulk_email_type_id = @BulkEmailTypeId, campaign_type_name = @Name, email_provider_id = @EmailProvider, from_name = @FromName, " +
                    "from_email = @FromEmail, email_subject = @EmailSubject, schedule_id = @ScheduleId, emails_per_user = @EmailsPerUser, unique_per_user = @UniquePerUser, " +
                    "vendor_specific = @VendorSpecific, site_content_driven = @SiteContentDriven, recurring = @Recurring, recipients_capped_enabled = @RecipientsCappedEnabled, " +
                    "enabled = @Enabled, modified = @now WHERE campaign_type_id = @Id",
                    args);
            }
        }

        /// <summary>
        /// Deletes the campaign type with its templates, content groups, pane contents and schedule; one that a campaign uses is
        /// refused (ConstraintException).
        /// </summary>
        public void DeleteCampaignType(int campaignTypeId)
        {
            using (TransactionScope scope = new TransactionScope())
            {
                // ContentType.CampaignType picks this type's pane contents out of
                // campaign_content, which also holds campaigns' contents.
                var args = new { campaignTypeId, contentType = (int)ContentType.CampaignType };
                DataAccess.Execute("DELETE FROM campaign_type_email_template WHERE campaign_type_id = @campaignTypeId", args);
                DataAccess.Execute("DELETE FROM campaign_type_content_group WHERE campaign_type_id = @campaignTypeId", args);
                DataAccess.Execute("DELETE FROM campaign_content WHERE content_type_id = @contentType AND content_id = @campaignTypeId", args);
                // The type is deleted before its schedule because the type points to the schedule;
                // RETURNING hands over the schedule id in the same statement.
                int? scheduleId = DataAccess.QuerySingle("DELETE FROM campaign_type WHERE campaign_type_id = @campaignTypeId RETURNING schedule_id", args, r => r.Get<int?>("schedule_id"));
                // When the type had no schedule, the id is null and "schedule_id = NULL" matches
                // no row, so nothing more is deleted.
                DataAccess.Execute("DELETE FROM schedule WHERE schedule_id = @scheduleId", new { scheduleId });
                scope.Complete();
            }
        }

        /// <summary>
        /// Copies the campaign type ("Copy of ...", without a schedule) with its templates, content groups and pane contents.
        /// </summary>
        public CampaignType CloneCampaignType(int campaignTypeId)
        {
            using (TransactionScope scope = new TransactionScope())
            {
                // The loaded type becomes the copy; zeroing Id makes SaveCampaignType insert it.
                CampaignType campaignType = this.GetCampaignType(campaignTypeId);
                campaignType.Id = 0;
                campaignType.Name = "Copy of " + campaignType.Name;
                // The copy gets no schedule, so the two types never share a schedule row, which
                // DeleteCampaignType would remove along with either of them.
                campaignType.ScheduleId = null;
                this.SaveCampaignType(campaignType);
                var args = new { campaignTypeId, newId = campaignType.Id, contentType = (int)ContentType.CampaignType };
                // Template links, content groups and pane contents are copied inside the database;
                // content groups get new ids.
                DataAccess.Execute(
                    "INSERT INTO campaign_type_email_template (campaign_type_id, email_template_id, enabled, default_html_template, default_text_template) " +
                    "SELECT @newId, email_template_id, enabled, default_html_template, default_text_template FROM campaign_type_email_template WHERE campaign_type_id = @campaignTypeId",
                    args);
                DataAccess.Execute(
                    "INSERT INTO campaign_type_content_group (campaign_type_id, group_name, title, content_type_id, min_content, max_content, truncation_length, enabled) " +
                    "SELECT @newId, group_name, title, content_type_id, min_content, max_content, truncation_length, enabled FROM campaign_type_content_group WHERE campaign_type_id = @campaignTypeId",
                    args);
                // Pane contents are found under ContentType.CampaignType and the old id, and
                // re-keyed to the new id.
                DataAccess.Execute(
                    "INSERT INTO campaign_content (content_type_id, content_id, email_template_id, pane, content) " +
                    "SELECT content_type_id, @newId, email_template_id, pane, content FROM campaign_content WHERE content_type_id = @contentType AND content_id = @campaignTypeId",
                    args);
                // Complete is called before the return; disposing the scope as the return leaves
                // the using block commits everything.
                scope.Complete();
                return campaignType;
            }
        }

        /// <summary>
        /// The site's e-mail templates by name.
        /// </summary>
        public EmailTemplateCollection GetEmailTemplates(int siteId)
        {
            // The same query as the grid, sorted by lowercased name ascending.
            return this.GetEmailTemplatesWithSorting(siteId, "name", "asc");
        }

        /// <summary>
        /// The templates that the campaign type offers.
        /// </summary>
        public EmailTemplateCollection GetEmailTemplatesByCampaignTypeId(int campaignTypeId)
        {
            EmailTemplateCollection templates = new EmailTemplateCollection();
            // Every template linked to the type is returned, whatever the link's enabled or
            // default flags say.
            templates.AddRange(DataAccess.Query(
                "SELECT " + EmailTemplateColumns + " FROM email_template WHERE email_template_id IN (SELECT email_template_id FROM campaign_type_email_template WHERE campaign_type_id = @campaignTypeId) " +
                "ORDER BY lower(template_name), email_template_id",
                new { campaignTypeId },
                ReadEmailTemplate));
            return templates;
        }

        /// <summary>
        /// The schedule in words, e.g. "Weekly on Monday at 10:00 AM (Pacific Standard Time)".
        /// </summary>
        public string GetScheduleDetail(int scheduleId)
        {
            // A SchedulerService is made through ServiceFactory on every call.
            SchedulerService schedulerService = ServiceFactory.CreateService<SchedulerService>();
            Schedule schedule = schedulerService.GetSchedule(scheduleId);
            if (schedule == null)
            {
                // A schedule that is not found gives an empty string, not an error.
                return string.Empty;
            }

            // Schedule types without a case below are shown by their enum name.
            string detail = schedule.ScheduleType.ToString();
            switch (schedule.ScheduleType)
            {
                case ScheduleType.Onetime:
                    OnetimeSchedule once = schedulerService.GetOnetimeSchedule(scheduleId);
                    // A 12-hour clock with AM/PM in the invariant culture, such as "Once on
                    // 2031/04/05 09:30 AM".
                    detail = "Once on " + once.DateTime.ToString("yyyy/MM/dd hh:mm tt", CultureInfo.InvariantCulture);
                    break;
                case ScheduleType.Daily:
                    DailySchedule daily = schedulerService.GetDailySchedule(scheduleId);
                    // For example interval 2 at half past nine in the morning gives "Every 2
                    // day(s) at 09:30 AM".
                    detail = "Every " + daily.RecurrenceInterval + " day(s) at " + daily.Time.ToString("hh:mm tt", CultureInfo.InvariantCulture);
                    break;
                case ScheduleType.Weekly:
                    WeeklySchedule weekly = schedulerService.GetWeeklySchedule(scheduleId);
                    // The weekday prints as its DayOfWeek name, such as "Monday".
                    detail = "Every " + weekly.RecurrenceInterval + " week(s) on " + weekly.Weekday + " at " + weekly.Time.ToString("hh:mm tt", CultureInfo.InvariantCulture);
                    break;
                case ScheduleType.Monthly:
                    MonthlySchedule monthly = schedulerService.GetMonthlySchedule(scheduleId);
                    detail = "Every " + monthly.RecurrenceInterval + " month(s) on day " + monthly.Day + " at " + monthly.Time.ToString("hh:mm tt", CultureInfo.InvariantCulture);
                    break;
            }

            // The time zone id is only appended in parentheses; no time is converted here.
            return detail + " (" + schedule.TimeZoneId + ")";
        }

        public void SaveCampaignTypeSchedule(CampaignType campaignType, Schedule schedule, OnetimeSchedule onetimeSchedule)
        {
            // Every overload fills all seven detail values and sets the ones its type does not use
            // to null, so SaveSchedule's single UPDATE clears stale columns when a schedule
            // changes type; going from weekly to daily sets weekday back to NULL.
            this.SaveSchedule(campaignType, schedule, new { oneTime = (DateTime?)onetimeSchedule.DateTime, timeOfDay = (DateTime?)null, interval = (int?)null, startDate = (DateTime?)null, endDate = (DateTime?)null, weekday = (int?)null, day = (int?)null });
        }

        public void SaveCampaignTypeSchedule(CampaignType campaignType, Schedule schedule, DailySchedule dailySchedule)
        {
            this.SaveSchedule(campaignType, schedule, new { oneTime = (DateTime?)null, timeOfDay = (DateTime?)dailySchedule.Time, interval = (int?)dailySchedule.RecurrenceInterval, startDate = (DateTime?)dailySchedule.StartDate, endDate = (DateTime?)dailySchedule.EndDate, weekday = (int?)null, day = (int?)null });
        }

        public void SaveCampaignTypeSchedule(CampaignType campaignType, Schedule schedule, WeeklySchedule weeklySchedule)
        {
            this.SaveSchedule(campaignType, schedule, new { oneTime = (DateTime?)null, timeOfDay = (DateTime?)weeklySchedule.Time, interval = (int?)weeklySchedule.RecurrenceInterval, startDate = (DateTime?)weeklySchedule.StartDate, endDate = (DateTime?)weeklySchedule.EndDate, weekday = (int?)weeklySchedule.Weekday, day = (int?)null });
        }

        public void SaveCampaignTypeSchedule(CampaignType campaignType, Schedule schedule, MonthlySchedule monthlySchedule)
        {
            this.SaveSchedule(campaignType, schedule, new { oneTime = (DateTime?)null, timeOfDay = (DateTime?)monthlySchedule.Time, interval = (int?)monthlySchedule.RecurrenceInterval, startDate = (DateTime?)monthlySchedule.StartDate, endDate = (DateTime?)monthlySchedule.EndDate, weekday = (int?)null, day = (int?)monthlySchedule.Day });
        }

        /// <summary>
        /// Inserts the schedule (Id 0, which it and the campaign type then get) or updates it, with the details of its type.
        /// </summary>
        private void SaveSchedule(CampaignType campaignType, Schedule schedule, object details)
        {
            // The anonymous object's property names become the parameter names, so they must match
            // the SQL: oneTime, timeOfDay, interval, startDate, endDate, weekday and day.
            Dictionary<string, object> args = new Dictionary<string, object>();
            foreach (System.Reflection.PropertyInfo property in details.GetType().GetProperties())
            {
                args[property.Name] = property.GetValue(details, null);
            }

            args["id"] = schedule.Id;
            // The schedule takes the campaign type's site.
            args["siteId"] = campaignType.SiteId;
            args["scheduleType"] = (int)schedule.ScheduleType;
            args["timeZoneId"] = schedule.TimeZoneId;
            args["enabled"] = schedule.Enabled;
            // The schedule and the type's link to it are written in one transaction.
            using (TransactionScope scope = new TransactionScope())
            {
                if (schedule.Id == 0)
                {
                    // A new schedule's id is written onto the schedule object and, below, onto the
                    // campaign type.
                    schedule.Id = (int)DataAccess.ExecuteScalar(
                        "INSERT INTO schedule (site_id, schedule_type_id, time_zone_id, time_of_day, recurrence_interval, start_date, end_date, weekday, day_of_month, one_time, enabled) " +
                        "VALUES (@siteId, @scheduleType, @timeZoneId, @timeOfDay, @interval, @startDate, @endDate, @weekday, @day, @oneTime, @enabled) RETURNING schedule_id",
                        args);
                }
                else
                {
                    DataAccess.Execute(
                        "UPDATE schedule SET schedule_type_id = @scheduleType, time_zone_id = @timeZoneId, time_of_day = @timeOfDay, recurrence_interval = @interval, start_date = @startDate, " +
                        "end_date = @endDate, weekday = @weekday, day_of_month = @day, one_time = @oneTime, enabled = @enabled WHERE schedule_id = @id",
                        args);
                }

                // The link is written on update as well. The campaign type must already be saved;
                // with Id 0 this UPDATE matches no row.
                campaignType.ScheduleId = schedule.Id;
                DataAccess.Execute("UPDATE campaign_type SET schedule_id = @scheduleId WHERE campaign_type_id = @campaignTypeId", new { scheduleId = schedule.Id, campaignTypeId = campaignType.Id });
                scope.Complete();
            }
        }

        public CampaignTypeContentGroup GetCampaignTypeContentGroup(int campaignTypeContentGroupId)
        {
            // One content group by its own id.
            return DataAccess.QuerySingle(
                "SELECT * FROM campaign_type_content_group WHERE campaign_type_content_group_id = @campaignTypeContentGroupId", new { campaignTypeContentGroupId }, ReadCampaignTypeContentGroup);
        }

        /// <summary>
        /// Inserts the content group (Id 0, which it then gets) or updates it.
        /// </summary>
        public void SaveCampaignTypeContentGroup(CampaignTypeContentGroup group)
        {
            // One argument object serves both statements; MaxContent is nullable and the content
            // type travels as its int value.
            var args = new { group.Id, group.CampaignTypeId, group.Name, group.Title, ContentType = (int)group.ContentType, group.MinContent, group.MaxContent, group.TruncationLength, group.Enabled };
            if (group.Id == 0)
            {
                group.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO campaign_type_content_group (campaign_type_id, group_name, title, content_type_id, min_content, max_content, truncation_length, enabled) " +
                    "VALUES (@CampaignTypeId, @Name, @Title, @ContentType, @MinContent, @MaxContent, @TruncationLength, @Enabled) RETURNING campaign_type_content_group_id",
                    args);
            }
            else
            {
                // An update can change everything except the campaign type the group belongs to.
                DataAccess.Execute(
                    "UPDATE campaign_type_content_group SET group_name = @Name, title = @Title, content_type_id = @ContentType, min_content = @MinContent, max_content = @MaxContent, " +
                    "truncation_length = @TruncationLength, enabled = @Enabled WHERE campaign_type_content_group_id = @Id",
                    args);
            }
        }

        /// <summary>
        /// Deletes the content group; one whose contents a campaign carries is refused (ConstraintException).
        /// </summary>
        public void DeleteCampaignTypeContentGroup(int campaignTypeContentGroupId)
        {
            // Removes only the group row; its campaign content items are not touched here.
            DataAccess.Execute("DELETE FROM campaign_type_content_group WHERE campaign_type_content_group_id = @campaignTypeContentGroupId", new { campaignTypeContentGroupId });
        }

        private static CampaignTypeContentGroup ReadCampaignTypeContentGroup(IDataRecord r)
        {
            // MaxContent is nullable; a TruncationLength of 0 or less leaves names whole in
            // ProcessCampaignTemplate.
            return new CampaignTypeContentGroup
            {
                Id = r.Get<int>("campaign_type_content_group_id"),
                CampaignTypeId = r.Get<int>("campaign_type_id"),
                Name = r.Get<string>("group_name"),
                Title = r.Get<string>("title"),
                ContentType = (ContentType)r.Get<int>("content_type_id"),
                MinContent = r.Get<int>("min_content"),
                MaxContent = r.Get<int?>("max_content"),
                TruncationLength = r.Get<int>("truncation_length"),
                Enabled = r.Get<bool>("enabled")
            };
        }

        #endregion

        #region Campaigns

        /// <summary>
        /// The site's campaigns (not deleted) that the filters keep, one page of pageSize (pageIndex from 1): the id (0: any),
        /// a part of the name, the statuses (a comma list of CampaignStatus values, or null), the type, private or public, the
        /// scheduled day (MM/dd/yyyy), the vendor, the year created and an associated content item; sorted by id, name,
        /// created, modified or scheduled.
        /// </summary>
        public CampaignCollection GetCampaigns(int campaignId, int siteId, string name, string statuses, int? campaignTypeId, bool? isPrivate, int pageSize, int pageIndex,
            string sortExpression, string sortOrder, string scheduledDate, int vendorId, int? year, int? associatedContentId)
        {
            DateTime day;
            // The day is read month-first with en-US; an empty or unreadable string just drops the
            // day filter.
            bool hasDay = DateTime.TryParse(scheduledDate, CultureInfo.GetCultureInfo("en-US"), DateTimeStyles.None, out day);
            // Statuses "2,5" become [2, 5], and null or empty gives null for no filter. Each part
            // goes through int.Parse, so a blank part, as in "2,", throws a FormatException.
            Dictionary<string, object> args = new Dictionary<string, object>
            {
                { "campaignId", campaignId },
                { "siteId", siteId },
                { "name", "%" + (name ?? string.Empty).Trim() + "%" },
                { "statuses", string.IsNullOrEmpty(statuses) ? null : statuses.Split(',').Select(s => int.Parse(s, CultureInfo.InvariantCulture)).ToArray() },
                { "campaignTypeId", campaignTypeId },
                { "isPrivate", isPrivate },
                { "day", hasDay ? (DateTime?)day.Date : null },
                { "vendorId", vendorId },
                { "year", year },
                { "contentId", associatedContentId },
                { "campaignContentType", (int)ContentType.Campaign },
                { "offset", Math.Max(pageIndex - 1, 0) * pageSize },
                { "count", pageSize }
            };
            // One filter serves page and count. Deleted campaigns are left out; campaignId 0 and
            // vendorId 0 mean any; the casts type the parameters that may be null. The day filter
            // compares the rescheduled date, or else the scheduled date, cut to the day; year is
            // the year of creation.
            const string Where = " WHERE NOT c.deleted AND c.site_id = @siteId AND (@campaignId = 0 OR c.campaign_id = @campaignId) AND c.campaign_name ILIKE @name " +
                "AND (@statuses::integer[] IS NULL OR c.campaign_status_id = ANY (@statuses)) AND (@campaignTypeId::integer IS NULL OR c.campaign_type_id = @campaignTypeId) " +
                "AND (@isPrivate::boolean IS NULL OR c.private = @isPrivate) " +
                "AND (@day::timestamp IS NULL OR date_trunc('day', coalesce(c.campaign_rescheduled_date, c.campaign_scheduled_date)) = @day) " +
                "AND (@year::integer IS NULL OR date_part('year', c.created) = @year) " +
                "AND (@vendorId = 0 OR EXISTS (SELECT 1 FROM content_to_content cc WHERE cc.content_type_id = @campaignContentType AND cc.content_id = c.campaign_id AND cc.associated_content_id = @vendorId)) " +
                "AND (@contentId::integer IS NULL OR EXISTS (SELECT 1 FROM campaign_content_data d WHERE d.campaign_id = c.campaign_id AND d.content_id = @contentId))";
            string column;
            // "scheduled" sorts on the rescheduled date, or else the scheduled date; any other key
            // goes through SortColumn with the campaign's own column names.
            switch ((sortExpression ?? string.Empty).ToLowerInvariant())
            {
                case "scheduled":
                    column = "coalesce(c.campaign_rescheduled_date, c.campaign_scheduled_date)";
                    break;
                default:
                    column = SortColumn(sortExpression, "c.campaign_id", "lower(c.campaign_name)");
                    break;
            }

            CampaignCollection campaigns = new CampaignCollection();
            // Ties fall to the newest campaign id first.
            campaigns.AddRange(DataAccess.Query("SELECT c.* FROM campaign c" + Where + " ORDER BY " + column + " " + SortDirection(sortOrder) + ", c.campaign_id DESC OFFSET @offset LIMIT @count", args, ReadCampaign));
            campaigns.TotalCount = Convert.ToInt32(DataAccess.ExecuteScalar("SELECT count(*) FROM campaign c" + Where, args));
            return campaigns;
        }

        /// <summary>
        /// The site's deleted campaigns, newest first, one page.
        /// </summary>
        public CampaignCollection GetSoftDeletedCampaigns(int siteId, int pageSize, int pageIndex)
        {
            // 1-based pages as elsewhere: pageIndex 3 with pageSize 10 gives OFFSET 20.
            var args = new { siteId, offset = Math.Max(pageIndex - 1, 0) * pageSize, count = pageSize };
            CampaignCollection campaigns = new CampaignCollection();
            // ToggleCampaignDeleteStatus stamps modified, so sorting on it lists the most recently
            // deleted first.
            campaigns.AddRange(DataAccess.Query("SELECT * FROM campaign WHERE deleted AND site_id = @siteId ORDER BY modified DESC, campaign_id DESC OFFSET @offset LIMIT @count", args, ReadCampaign));
            campaigns.TotalCount = Convert.ToInt32(DataAccess.ExecuteScalar("SELECT count(*) FROM campaign WHERE deleted AND site_id = @siteId", args));
            return campaigns;
        }

        /// <summary>
        /// Deletes the campaign softly (Deleted: it leaves the campaign list for the deleted campaigns' list) or restores it (Active).
        /// </summary>
        public void ToggleCampaignDeleteStatus(int campaignId, StatusType status)
        {
            // Any status other than Deleted sets deleted to false, restoring the campaign;
            // modified is always stamped.
            DataAccess.Execute("UPDATE campaign SET deleted = @deleted, modified = @now WHERE campaign_id = @campaignId", new { campaignId, deleted = status == StatusType.Deleted, now = DateTime.UtcNow });
        }

        /// <summary>
        /// Deletes the campaign with all that belongs to it.
        /// </summary>
        public void DeleteCampaign(int campaignId)
        {
            using (TransactionScope scope = new TransactionScope())
            {
                // ContentType.Campaign picks this campaign's rows out of the shared
                // campaign_content and content_to_content tables.
                var args = new { campaignId, contentType = (int)ContentType.Campaign };
                // Child rows go first in one transaction; the table names are fixed literals put
                // into the SQL text.
                foreach (string table in new[] { "campaign_segment", "campaign_user", "campaign_log", "campaign_statistic", "campaign_content_data", "campaign_recipient" })
                {
                    DataAccess.Execute("DELETE FROM " + table + " WHERE campaign_id = @campaignId", args);
                }

                DataAccess.Execute("DELETE FROM campaign_content WHERE content_type_id = @contentType AND content_id = @campaignId", args);
                // Links from this campaign to other content, such as its vendor, are removed as
                // well.
                DataAccess.Execute("DELETE FROM content_to_content WHERE content_type_id = @contentType AND content_id = @campaignId", args);
                DataAccess.Execute("DELETE FROM campaign WHERE campaign_id = @campaignId", args);
                scope.Complete();
            }
        }

        /// <summary>
        /// Inserts the campaign (Id 0, which it then gets) or updates it; Created and Modified are set here.
        /// </summary>
        public void SaveCampaign(Campaign campaign)
        {
            // One UTC timestamp serves created and modified; the dictionary keys must match the
            // statement's parameters.
            DateTime now = DateTime.UtcNow;
            Dictionary<string, object> args = new Dictionary<string, object>
            {
                { "id", campaign.Id }, { "siteId", campaign.SiteId }, { "campaignTypeId", campaign.CampaignTypeId }, { "name", campaign.Name },
                { "status", (int)campaign.Status }, { "notifiedStatus", (int)campaign.NotifiedStatus }, { "providerCampaignId", campaign.ProviderCampaignId },
                { "fromName", campaign.FromName }, { "fromEmail", campaign.FromEmail }, { "subject", campaign.Subject }, { "preHeaderText", campaign.PreHeaderText },
                { "htmlTemplateId", campaign.HtmlTemplateId }, { "textTemplateId", campaign.TextTemplateId }, { "scheduled", campaign.CampaignScheduledDate },
                { "rescheduled", campaign.CampaignRescheduledDate }, { "deployed", campaign.CampaignDeployedDate }, { "specialComments", campaign.SpecialComments },
                { "locked", campaign.Locked }, { "lockedTimestamp", campaign.LockedTimestamp }, { "errorState", campaign.ErrorState }, { "private", campaign.Private },
                { "cappedRecipients", campaign.CappedRecipients }, { "enabled", campaign.Enabled }, { "now", now }
            };
            if (campaign.Id == 0)
            {
                // Created is set only for a new campaign; the update never writes created or
                // site_id.
                campaign.Created = now;
                campaign.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO campaign (site_id, campaign_type_id, campaign_name, campaign_status_id, notified_status_id, provider_campaign_id, from_name, from_email, subject, " +
                    "pre_header_text, html_template_id, text_template_id, campaign_scheduled_date, campaign_rescheduled_date, campaign_deployed_date, special_comments, locked, " +
                    "locked_timestamp, error_state, private, capped_recipients, enabled, created, modified) VALUES (@siteId, @campaignTypeId, @name, @status, @notifiedStatus, " +
                    "@providerCampaignId, @fromName, @fromEmail, @subject, @preHeaderText, @htmlTemplateId, @textTemplateId, @scheduled, @rescheduled, @deployed, @specialComments, " +
                    "@locked, @lockedTimestamp, @errorState, @private, @cappedRecipients, @enabled, @now, @now) RETURNING campaign_id",
                    args);
            }
            else
            {
                DataAccess.Execute(
                    "UPDATE campaign SET campaign_type_id = @campaignTypeId, campaign_name = @name, campaign_status_id = @status, notified_status_id = @notifiedStatus, " +
                    "provider_campaign_id = @providerCampaignId, from_name = @fromName, from_email = @fromEmail, subject = @subject, pre_header_text = @preHeaderText, " +
                    "html_template_id = @htmlTemplateId, text_template_id = @textTemplateId, campaign_scheduled_date = @scheduled, campaign_rescheduled_date = @rescheduled, " +
                    "campaign_deployed_date = @deployed, special_comments = @specialComments, locked = @locked, locked_timestamp = @lockedTimestamp, error_state = @errorState, " +
                    "private = @private, capped_recipients = @cappedRecipients, enabled = @enabled, modified = @now WHERE campaign_id = @id",
                    args);
            }

            // Modified is set after either branch so the object matches what was written.
            campaign.Modified = now;
        }

        /// <summary>
        /// A copy of the campaign ("Copy of ...", in progress, not sent yet) with its templates' pane contents.
        /// </summary>
        public Campaign DuplicateCampaign(int campaignId)
        {
            // Only the pane contents come along; segments, owners and content items stay with the
            // original.
            return this.CopyCampaign(campaignId, false, false);
        }

        /// <summary>
        /// A copy of the campaign with its pane contents, segments and owners, and its content data.
        /// </summary>
        public Campaign CloneCampaign(int campaignId)
        {
            // Copies everything CopyCampaign can copy.
            return this.CopyCampaign(campaignId, true, true);
        }

        /// <summary>
        /// A copy of the campaign with its pane contents, segments and owners, without its content data.
        /// </summary>
        public Campaign CloneCampaignWithoutTheContentData(int campaignId)
        {
            // Segments and owners come along, content items do not.
            return this.CopyCampaign(campaignId, true, false);
        }

        /// <summary>
        /// The next campaign of a recurring campaign type: a copy of the deployed campaign with its content data, scheduled at the
        /// type's next date after it. Nothing for a type that does not recur or whose schedule has no next date.
        /// </summary>
        public void CreateNextCampaign(Campaign campaign)
        {
            CampaignType campaignType = this.GetCampaignType(campaign.CampaignTypeId);
            // Only recurring types get a next campaign; the next date is counted from the
            // campaign's scheduled date, or the current UTC time when it has none.
            DateTime? next = campaignType.Recurring ? this.NextCampaignScheduledDate(campaignType, campaign.CampaignScheduledDate ?? DateTime.UtcNow) : null;
            if (next.HasValue)
            {
                // The copy is complete, with segments, owners and content items, and is saved once
                // inside CopyCampaign's transaction.
                Campaign copy = this.CopyCampaign(campaign.Id, true, true);
                // CopyCampaign prefixes "Copy of", so the original name is put back.
                copy.Name = campaign.Name;
                copy.CampaignScheduledDate = next;
                // This second save runs outside CopyCampaign's transaction; if it fails, the copy
                // stays with the "Copy of" name and the old scheduled date.
                this.SaveCampaign(copy);
            }
        }

        private Campaign CopyCampaign(int campaignId, bool withSegmentsAndOwners, bool withContentData)
        {
            using (TransactionScope scope = new TransactionScope())
            {
                // The loaded campaign becomes the copy; zeroing Id makes SaveCampaign insert it.
                Campaign campaign = this.GetCampaign(campaignId);
                campaign.Id = 0;
                campaign.Name = "Copy of " + campaign.Name;
                // The copy starts in progress with no notified status, provider campaign,
                // reschedule or deploy date, lock or error. Type, sender, subject, templates,
                // scheduled date, privacy and cap are kept.
                campaign.Status = CampaignStatus.InProgress;
                campaign.NotifiedStatus = CampaignStatus.Unknown;
                campaign.ProviderCampaignId = null;
                campaign.CampaignRescheduledDate = null;
                campaign.CampaignDeployedDate = null;
                campaign.Locked = false;
                campaign.LockedTimestamp = null;
                campaign.ErrorState = false;
                this.SaveCampaign(campaign);
                var args = new { campaignId, newId = campaign.Id, contentType = (int)ContentType.Campaign };
                // Pane contents are always copied, re-keyed to the new campaign.
                DataAccess.Execute(
                    "INSERT INTO campaign_content (content_type_id, content_id, email_template_id, pane, content) " +
                    "SELECT content_type_id, @newId, email_template_id, pane, content FROM campaign_content WHERE content_type_id = @contentType AND content_id = @campaignId", args);
                if (withSegmentsAndOwners)
                {
                    // Segment and owner links are copied with their enabled flags.
                    DataAccess.Execute("INSERT INTO campaign_segment (campaign_id, segment_id, enabled) SELECT @newId, segment_id, enabled FROM campaign_segment WHERE campaign_id = @campaignId", args);
                    DataAccess.Execute("INSERT INTO campaign_user (campaign_id, user_id, enabled) SELECT @newId, user_id, enabled FROM campaign_user WHERE campaign_id = @campaignId", args);
                }

                if (withContentData)
                {
                    // Content items keep their group, content type, sort order and enabled flag.
                    DataAccess.Execute(
                        "INSERT INTO campaign_content_data (campaign_id, campaign_type_content_group_id, content_type_id, content_id, sort_order, enabled) " +
                        "SELECT @newId, campaign_type_content_group_id, content_type_id, content_id, sort_order, enabled FROM campaign_content_data WHERE campaign_id = @campaignId", args);
                }

                scope.Complete();
                return campaign;
            }
        }

        /// <summary>
        /// The site's campaign types by name.
        /// </summary>
        public CampaignTypeCollection GetCampaignTypes(int siteId)
        {
            // pageIndex 1 gives offset 0 and LIMIT int.MaxValue, so every campaign type of the
            // site comes back in one page, ordered by name.
            return this.GetCampaignTypes(siteId, int.MaxValue, 1, "name", "asc");
        }

        /// <summary>
        /// The site's campaign types that are vendor specific (or not), by name.
        /// </summary>
        public CampaignTypeCollection GetCampaignTypesVendorSpecific(int siteId, bool vendorSpecific)
        {
            CampaignTypeCollection types = new CampaignTypeCollection();
            // Ordered by lowercased name, with the id breaking ties.
            types.AddRange(DataAccess.Query(
                "SELECT * FROM campaign_type WHERE site_id = @siteId AND vendor_specific = @vendorSpecific ORDER BY lower(campaign_type_name), campaign_type_id", new { siteId, vendorSpecific }, ReadCampaignType));
            return types;
        }

        /// <summary>
        /// The first date of the campaign type's schedule after the date (null: now), or null when it has no schedule or no date is left.
        /// </summary>
        public DateTime? NextCampaignScheduledDate(CampaignType campaignType, DateTime? after)
        {
            // A type without a schedule never has a next date.
            if (campaignType == null || !campaignType.ScheduleId.HasValue)
            {
                return null;
            }

            SchedulerService schedulerService = ServiceFactory.CreateService<SchedulerService>();
            int scheduleId = campaignType.ScheduleId.Value;
            // A null "after" counts from DateTime.Now.
            DateTime from = after ?? DateTime.Now;
            Schedule schedule = schedulerService.GetSchedule(scheduleId);
            // A schedule that is not found is switched on as the enum's zero value.
            switch (schedule == null ? (ScheduleType)0 : schedule.ScheduleType)
            {
                case ScheduleType.Onetime:
                    DateTime once = schedulerService.GetOnetimeSchedule(scheduleId).DateTime;
                    // A one-time schedule only counts if it lies strictly after "from".
                    return once > from ? (DateTime?)once : null;
                case ScheduleType.Daily:
                    DailySchedule daily = schedulerService.GetDailySchedule(scheduleId);
                    // Days are counted from the start date and taken when divisible by the
                    // interval: interval 3 takes day 0, 3, 6 and so on. Math.Max turns an interval
                    // of 0 into 1 instead of dividing by zero.
                    return NextDate(from, daily.StartDate, daily.EndDate, daily.Time, d => ((d - daily.StartDate.Date).Days % Math.Max(daily.RecurrenceInterval, 1)) == 0);
                case ScheduleType.Weekly:
                    WeeklySchedule weekly = schedulerService.GetWeeklySchedule(scheduleId);
                    // The weekday must match and the whole seven-day blocks since the start date
                    // must be divisible by the interval; blocks run from the start date, not
                    // calendar weeks. With interval 2 and a start on a Wednesday, the Monday 5
                    // days later (block 0) is taken, the one 12 days later (block 1) skipped, and
                    // the one 19 days later (block 2) taken.
                    return NextDate(from, weekly.StartDate, weekly.EndDate, weekly.Time, d => d.DayOfWeek == weekly.Weekday && ((d - weekly.StartDate.Date).Days / 7) % Math.Max(weekly.RecurrenceInterval, 1) == 0);
                case ScheduleType.Monthly:
                    MonthlySchedule monthly = schedulerService.GetMonthlySchedule(scheduleId);
                    // The day of month must match and the month difference from the start must be
                    // divisible by the interval; with interval 3 that is the start month, then
                    // every third month. A Day of 31 never matches a shorter month, so such months
                    // are skipped.
                    return NextDate(from, monthly.StartDate, monthly.EndDate, monthly.Time, d => d.Day == monthly.Day && (((d.Year - monthly.StartDate.Year) * 12) + d.Month - monthly.StartDate.Month) % Math.Max(monthly.RecurrenceInterval, 1) == 0);
                default:
                    return null;
            }
        }

        /// <summary>
        /// The first day from start to end (at the time of day) after the date that the rule takes, or null.
        /// </summary>
        private static DateTime? NextDate(DateTime after, DateTime start, DateTime end, DateTime time, Func<DateTime, bool> takes)
        {
            // Walks one day at a time from the later of after's day and the start day up to and
            // including the end day, so the work grows with the span to the end date.
            for (DateTime day = (after.Date > start.Date ? after.Date : start.Date); day <= end.Date; day = day.AddDays(1))
            {
                // Only the time of day of "time" is used; its date part is ignored.
                DateTime at = day.Add(time.TimeOfDay);
                // A slot earlier on the same day as "after", or exactly at it, is skipped, so the
                // result is always strictly later.
                if (at > after && takes(day))
                {
                    return at;
                }
            }

            return null;
        }

        /// <summary>
        /// The pane contents of the campaign or campaign type (ContentType Campaign or CampaignType).
        /// </summary>
        public CampaignContentCollection GetCampaignContentList(ContentType contentType, int contentId)
        {
            CampaignContentCollection contents = new CampaignContentCollection();
            // The content type tells a campaign's pane contents from a campaign type's under the
            // same id.
            contents.AddRange(DataAccess.Query(
                "SELECT * FROM campaign_content WHERE content_type_id = @contentType AND content_id = @contentId ORDER BY campaign_content_id", new { contentType = (int)contentType, contentId }, ReadCampaignContent));
            return contents;
        }

        public void DeleteCampaignContent(int campaignContentId)
        {
            // Removes one pane content by its id.
            DataAccess.Execute("DELETE FROM campaign_content WHERE campaign_content_id = @campaignContentId", new { campaignContentId });
        }

        /// <summary>
        /// The campaign's content items of the content group, in their sort order.
        /// </summary>
        public CampaignContentDataCollection GetCampaignContentDataList(int campaignId, int campaignTypeContentGroupId)
        {
            CampaignContentDataCollection contents = new CampaignContentDataCollection();
            // Ordered by sort_order, then id, the order in which ProcessCampaignTemplate lists the
            // items.
            contents.AddRange(DataAccess.Query(
                "SELECT * FROM campaign_content_data WHERE campaign_id = @campaignId AND campaign_type_content_group_id = @campaignTypeContentGroupId ORDER BY sort_order, campaign_content_data_id",
                new { campaignId, campaignTypeContentGroupId },
                ReadCampaignContentData));
            return contents;
        }

        public CampaignContentData GetCampaignContentData(int campaignContentDataId)
        {
            // One content item by its own id.
            return DataAccess.QuerySingle("SELECT * FROM campaign_content_data WHERE campaign_content_data_id = @campaignContentDataId", new { campaignContentDataId }, ReadCampaignContentData);
        }

        /// <summary>
        /// Inserts the content item (Id 0, which it then gets) or updates it; its content type is its group's.
        /// </summary>
        public void SaveCampaignContentData(CampaignContentData contentData)
        {
            // One argument object serves both statements; the content type is never sent.
            var args = new { contentData.Id, contentData.CampaignId, contentData.CampaignTypeContentGroupId, contentData.ContentId, contentData.SortOrder, contentData.Enabled };
            if (contentData.Id == 0)
            {
                // The content type is copied from the content group; when the group id does not
                // exist, the SELECT yields no row and nothing is inserted.
                contentData.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO campaign_content_data (campaign_id, campaign_type_content_group_id, content_type_id, content_id, sort_order, enabled) " +
                    "SELECT @CampaignId, @CampaignTypeContentGroupId, content_type_id, @ContentId, @SortOrder, @Enabled FROM campaign_type_content_group " +
                    "WHERE campaign_type_content_group_id = @CampaignTypeContentGroupId RETURNING campaign_content_data_id",
                    args);
            }
            else
            {
                // An update can move the item to another group, content item or sort position, and
                // switch it on or off.
                DataAccess.Execute(
                    "UPDATE campaign_content_data SET campaign_type_content_group_id = @CampaignTypeContentGroupId, content_id = @ContentId, sort_order = @SortOrder, enabled = @Enabled " +
                    "WHERE campaign_content_data_id = @Id",
                    args);
            }
        }

        public void DeleteCampaignContentData(int campaignContentDataId)
        {
            // Removes one content item by its id.
            DataAccess.Execute("DELETE FROM campaign_content_data WHERE campaign_content_data_id = @campaignContentDataId", new { campaignContentDataId });
        }

        /// <summary>
        /// The campaign's owners with their admin users.
        /// </summary>
        public CampaignUserInformationCollection GetCampaignUserInformationList(int campaignId)
        {
            // Each owner costs one GetUser call through a UserService made here.
            UserService userService = ServiceFactory.CreateService<UserService>();
            CampaignUserInformationCollection information = new CampaignUserInformationCollection();
            foreach (CampaignUser campaignUser in this.GetCampaignUsers(campaignId))
            {
                information.Add(new CampaignUserInformation { CampaignUser = campaignUser, User = userService.GetUser(campaignUser.UserId) });
            }

            return information;
        }

        public void SaveCampaignUser(CampaignUser campaignUser)
        {
            // Always inserts a new owner link.
            campaignUser.Id = (int)DataAccess.ExecuteScalar(
                "INSERT INTO campaign_user (campaign_id, user_id, enabled) VALUES (@CampaignId, @UserId, @Enabled) RETURNING campaign_user_id",
                new { campaignUser.CampaignId, campaignUser.UserId, campaignUser.Enabled });
        }

        public void DeleteCampaignUser(int campaignUserId)
        {
            // Removes one owner link by its id.
            DataAccess.Execute("DELETE FROM campaign_user WHERE campaign_user_id = @campaignUserId", new { campaignUserId });
        }

        /// <summary>
        /// Writes the event in the campaign's log; errors and failures with the severity ERROR, the rest INFO.
        /// </summary>
        public void LogCampaignEvent(Campaign campaign, CampaignLogEvent logEvent, string message)
        {
            // Three events are logged as ERROR; every other event as INFO.
            bool error = logEvent == CampaignLogEvent.Error || logEvent == CampaignLogEvent.TestEmailSendingFailed || logEvent == CampaignLogEvent.CampaignDeploymentFailed;
            // The event is stored as the enum member's name; status and provider id come from the
            // passed object as it is, not reread from the database.
            DataAccess.Execute(
                "INSERT INTO campaign_log (campaign_id, log_timestamp, severity, event, status_id, provider_id, message) VALUES (@campaignId, @now, @severity, @logEvent, @status, @providerId, @message)",
                new
                {
                    campaignId = campaign.Id,
                    now = DateTime.UtcNow,
                    severity = error ? "ERROR" : "INFO",
                    logEvent = logEvent.ToString(),
                    status = (int)campaign.Status,
                    providerId = campaign.ProviderCampaignId,
                    message
                });
        }

        /// <summary>
        /// The campaign's log, newest first.
        /// </summary>
        public CampaignLogCollection GetCampaignLogsByCampaignId(int campaignId)
        {
            CampaignLogCollection logs = new CampaignLogCollection();
            logs.AddRange(DataAccess.Query("SELECT * FROM campaign_log WHERE campaign_id = @campaignId ORDER BY log_timestamp DESC, campaign_log_id DESC", new { campaignId }, ReadCampaignLog));
            return logs;
        }

        /// <summary>
        /// Tells the campaign's owners its new status (by e-mail) and keeps it as the status they know.
        /// </summary>
        public void SendCampaignStatusChangeEmail(Campaign campaign, User changedBy)
        {
            // Gives " by " and the trimmed first and last name, or nothing when no user is given.
            string by = changedBy == null ? string.Empty : " by " + (changedBy.FirstName + " " + changedBy.LastName).Trim();
            // The subject is plain text and left unencoded; in the body, the campaign name and the
            // user's name are HTML-encoded.
            this.MailOwners(campaign, "Campaign '" + campaign.Name + "' is " + EnumHelper.GetCampaignStatusName(campaign.Status),
                "<p>The status of the campaign '" + HttpUtility.HtmlEncode(campaign.Name) + "' was changed to " + EnumHelper.GetCampaignStatusName(campaign.Status) + HttpUtility.HtmlEncode(by) + ".</p>");
            // The notified status is only written after the mail went out; if MailOwners throws,
            // it stays as it was. Only notified_status_id is saved, no other change on the object.
            campaign.NotifiedStatus = campaign.Status;
            DataAccess.Execute("UPDATE campaign SET notified_status_id = @status WHERE campaign_id = @campaignId", new { status = (int)campaign.Status, campaignId = campaign.Id });
        }

        /// <summary>
        /// Tells the campaign's owners that its deployment failed, and why.
        /// </summary>
        public void SendDeploymentFailedMail(Campaign campaign, string message)
        {
            // The failure message is HTML-encoded into the body.
            this.MailOwners(campaign, "Campaign '" + campaign.Name + "' deployment failed", "<p>The deployment of the campaign '" + HttpUtility.HtmlEncode(campaign.Name) + "' failed: " + HttpUtility.HtmlEncode(message) + "</p>");
        }

        private void MailOwners(Campaign campaign, string subject, string body)
        {
            // Owners are the campaign's enabled users, joined through their admin and membership
            // accounts to a non-empty address.
            MailAddressCollection owners = new MailAddressCollection();
            foreach (string email in DataAccess.Query(
                "SELECT m.email FROM campaign_user cu JOIN admin_user u ON u.user_id = cu.user_id JOIN membership_user m ON m.user_id = u.aspnet_user_id " +
                "WHERE cu.campaign_id = @campaignId AND cu.enabled AND m.email IS NOT NULL AND m.email <> ''",
                new { campaignId = campaign.Id },
                r => r.Get<string>("email")))
            {
                // MailAddressCollection.Add parses the string and throws FormatException for a
                // malformed address.
                owners.Add(email);
            }

            // With no owner address, no mail is sent.
            if (owners.Count > 0)
            {
                // The campaign's from address is the sender; when it is empty, a fixed fallback
                // address is used.
                ServiceFactory.CreateService<EmailService>().SendMail(new MailAddress(string.IsNullOrEmpty(campaign.FromEmail) ? "evlarix@localhost" : campaign.FromEmail), owners, subject, body, true, false);
            }
        }

        /// <summary>
        /// The campaign's e-mail as HTML: its HTML template with each pane's content of the campaign (or else of its campaign type),
        /// each content group mark [[group]] filled with the campaign's content items of that group, and its preheader.
        /// </summary>
        public string ProcessHtmlTemplate(int campaignId)
        {
            Campaign campaign = this.GetCampaign(campaignId);
            // Renders with the campaign's HTML template and HTML encoding.
            return this.ProcessCampaignTemplate(campaign, campaign.HtmlTemplateId, true);
        }

        /// <summary>
        /// The campaign's e-mail as text, from its text template as ProcessHtmlTemplate does; a campaign without one is refused.
        /// </summary>
        public string ProcessTextTemplate(int campaignId)
        {
            Campaign campaign = this.GetCampaign(campaignId);
            // A campaign without a text template cannot be rendered as text.
            if (!campaign.TextTemplateId.HasValue)
            {
                throw new ServiceException("The campaign has no text template.");
            }

            return this.ProcessCampaignTemplate(campaign, campaign.TextTemplateId.Value, false);
        }

        private string ProcessCampaignTemplate(Campaign campaign, int emailTemplateId, bool html)
        {
            // A missing or empty template fails the render before any content is loaded.
            EmailTemplate emailTemplate = this.GetEmailTemplate(emailTemplateId);
            if (emailTemplate == null || string.IsNullOrEmpty(emailTemplate.Template))
            {
                throw new ServiceException("The email template has no content.");
            }

            // The campaign's own pane contents are used when any of them belongs to this template;
            // otherwise all of its campaign type's contents are. The choice is made per template,
            // not per pane, so a campaign that filled one pane gets empty text for the rest.
            CampaignContentCollection contents = this.GetCampaignContentList(ContentType.Campaign, campaign.Id);
            if (!contents.Any(c => c.EmailTemplateId == emailTemplateId))
            {
                contents = this.GetCampaignContentList(ContentType.CampaignType, campaign.CampaignTypeId);
            }

            ContentService contentService = ServiceFactory.CreateService<ContentService>();
            Dictionary<string, string> groups = new Dictionary<string, string>();
            // Every content group of the campaign type gets an entry, even one with no items.
            foreach (CampaignTypeContentGroup group in this.GetCampaignTypeContentGroupsByCampaignTypeId(campaign.CampaignTypeId))
            {
                // The group's enabled items in sort order, each by its content name, or its id
                // when it has no name, cut to TruncationLength characters; with 10, "Industrial
                // valves" becomes "Industrial", and 0 keeps names whole.
                IEnumerable<string> names = this.GetCampaignContentDataList(campaign.Id, group.Id).Where(d => d.Enabled)
                    .Select(d => contentService.GetContentName(group.ContentType, d.ContentId) ?? d.ContentId.ToString(CultureInfo.InvariantCulture))
                    .Select(name => group.TruncationLength > 0 && name.Length > group.TruncationLength ? name.Substring(0, group.TruncationLength) : name);
                // HTML output encodes each name and joins them with "<br />"; text output joins
                // them with line breaks. A later group with the same name replaces an earlier one.
                groups[group.Name] = html ? string.Join("<br />", names.Select(HttpUtility.HtmlEncode)) : string.Join(Environment.NewLine, names);
            }

            Dictionary<string, string> panes = new Dictionary<string, string>();
            foreach (EmailTemplatePane pane in this.GetEmailTemplatePanes(emailTemplateId))
            {
                // A pane's content is found by template and exact pane name.
                CampaignContent content = contents.FirstOrDefault(c => c.EmailTemplateId == emailTemplateId && c.Pane == pane.Pane);
                // A disabled pane, or one without content, renders empty.
                string text = pane.Enabled && content != null ? content.Content ?? string.Empty : string.Empty;
                // [[group]] marks inside the pane's content are filled before the pane goes into
                // the template; a mark naming no group is left as written.
                panes[pane.Pane] = Regex.Replace(text, @"\[\[([^\[\]]+)\]\]", m => groups.ContainsKey(m.Groups[1].Value) ? groups[m.Groups[1].Value] : m.Value);
            }

            // The preheader is HTML-encoded for HTML output and left raw for text; a null one
            // becomes empty in ReplacePanes.
            panes[PreheaderTextPlaceHolder] = html ? HttpUtility.HtmlEncode(campaign.PreHeaderText ?? string.Empty) : campaign.PreHeaderText;
            return ReplacePanes(emailTemplate.Template, panes);
        }

        /// <summary>
        /// The site's mailing list at the provider; the first request makes it (list id site-{site id}).
        /// </summary>
        public BulkEmailList GetBulkEmailList(int siteId, EmailProvider provider)
        {
            // The list's provider id and name come from the site id: site 42 gives "site-42" and
            // "Site 42".
            var args = new { siteId, provider = (int)provider, listId = "site-" + siteId.ToString(CultureInfo.InvariantCulture), listName = "Site " + siteId.ToString(CultureInfo.InvariantCulture) };
            // The site's oldest list for the provider is returned; only when there is none is one
            // inserted and returned through RETURNING *.
            return DataAccess.QuerySingle("SELECT * FROM bulk_email_list WHERE site_id = @siteId AND email_provider_id = @provider ORDER BY bulk_email_list_id", args, ReadBulkEmailList)
                ?? DataAccess.QuerySingle(
                    "INSERT INTO bulk_email_list (site_id, email_provider_id, provider_list_id, list_name) VALUES (@siteId, @provider, @listId, @listName) RETURNING *", args, ReadBulkEmailList);
        }

        /// <summary>
        /// The saved segments of the campaign with their rules.
        /// </summary>
        public CampaignSegmentInformation BuildCampaignSegmentInformation(int campaignId)
        {
            SegmentCollection segments = new SegmentCollection();
            // Only enabled links count, and a link to a segment that no longer exists is dropped.
            segments.AddRange(this.GetCampaignSegments(campaignId).Where(cs => cs.Enabled).Select(cs => this.GetSegment(cs.SegmentId)).Where(s => s != null));
            return this.RetrieveSegmentInformation(segments, this.GetCampaign(campaignId), null);
        }

        /// <summary>
        /// Keeps the addresses that the campaign's segments select (no more than its capped recipients, when it has a cap) as its
        /// recipients, waiting to be sent; each is of its segment's site.
        /// </summary>
        public void SaveCampaignRecipients(int campaignId)
        {
            Campaign campaign = this.GetCampaign(campaignId);
            Dictionary<string, object> args = new Dictionary<string, object>();
            // RecipientsQuery adds p0, p1 ... to args first; the named keys below come after.
            string recipients = RecipientsQuery(this.BuildCampaignSegmentInformation(campaignId), args);
            args["campaignId"] = campaignId;
            args["siteId"] = campaign.SiteId;
            args["status"] = (int)CampaignRecipientStatus.PendingToSend;
            // A cap of 0 or less becomes null, and LIMIT NULL sets no limit in PostgreSQL; a cap
            // of 500 keeps the first 500 addresses by lowercased address.
            args["cap"] = campaign.CappedRecipients > 0 ? (int?)campaign.CappedRecipients : null;
            // Each address is stored under the lowest site of a public user with that address
            // among the sites of the campaign's enabled segments, or else the campaign's site, and
            // waits to be sent. Rows already stored for the campaign are not removed;
            // DeleteCampaignRecipientsForCampaign does that.
            DataAccess.Execute(
                "INSERT INTO campaign_recipient (campaign_id, site_id, email, status_id) SELECT @campaignId, coalesce((SELECT min(pu.site_id) FROM public_user pu WHERE lower(pu.email) = lower(r.email) " +
                "AND pu.site_id IN (SELECT sg.site_id FROM campaign_segment cs JOIN segment sg ON sg.segment_id = cs.segment_id WHERE cs.campaign_id = @campaignId AND cs.enabled)), @siteId), " +
                "r.email, @status FROM (" + recipients + ") r ORDER BY lower(r.email) LIMIT @cap",
                args);
        }

        public void DeleteCampaignRecipientsForCampaign(int campaignId)
        {
            // Removes every recipient row of the campaign, whatever its status.
            DataAccess.Execute("DELETE FROM campaign_recipient WHERE campaign_id = @campaignId", new { campaignId });
        }

        /// <summary>
        /// The campaign's recipients.
        /// </summary>
        public CampaignRecipientCollection GetCampaignRecipients(int campaignId)
        {
            CampaignRecipientCollection recipients = new CampaignRecipientCollection();
            // Ordered by address ignoring case, each with the name CampaignRecipientColumns looks
            // up.
            recipients.AddRange(DataAccess.Query(CampaignRecipientColumns + " WHERE r.campaign_id = @campaignId ORDER BY lower(r.email)", new { campaignId }, ReadCampaignRecipient));
            return recipients;
        }

        /// <summary>
        /// The campaign's recipients of the site, each with its name and the site's campaigns that wait to be sent to it.
        /// </summary>
        public CampaignRecipientCollection GetCampaignRecipients(int siteId, int campaignId, int take)
        {
            CampaignRecipientCollection recipients = new CampaignRecipientCollection();
            // Only the campaign's recipients stored under the given site.
            recipients.AddRange(DataAccess.Query(
                CampaignRecipientColumns + " WHERE r.campaign_id = @campaignId AND r.site_id = @siteId ORDER BY lower(r.email)",
                new { campaignId, siteId },
                ReadCampaignRecipient));
            // One more query per recipient: the ids of the site's campaigns where the same
            // address, ignoring case, still waits to be sent, this campaign included when its row
            // is pending.
            foreach (CampaignRecipient recipient in recipients)
            {
                recipient.CampaignIds.AddRange(DataAccess.Query(
                    "SELECT DISTINCT campaign_id FROM campaign_recipient WHERE site_id = @siteId AND lower(email) = lower(@email) AND status_id = @pending ORDER BY campaign_id",
                    new { siteId, email = recipient.Email, pending = (int)CampaignRecipientStatus.PendingToSend },
                    r => r.Get<int>("campaign_id")));
            }

            return recipients;
        }

        /// <summary>
        /// The name is that of the lowest-id public user of the recipient's site with the same
        /// address ignoring case, first and last name trimmed; it is NULL when no user matches.
        /// </summary>
        private const string CampaignRecipientColumns =
            "SELECT r.*, (SELECT trim(coalesce(p.first_name, '') || ' ' || coalesce(p.last_name, '')) FROM public_user pu JOIN public_user_profile p ON p.public_user_id = pu.public_user_id " +
            "WHERE pu.site_id = r.site_id AND lower(pu.email) = lower(r.email) ORDER BY pu.public_user_id LIMIT 1) AS recipient_name FROM campaign_recipient r";

        private static CampaignRecipient ReadCampaignRecipient(IDataRecord r)
        {
            // recipient_name comes from CampaignRecipientColumns, so every query mapped here must
            // select through it.
            return new CampaignRecipient
            {
                Id = r.Get<int>("campaign_recipient_id"),
                CampaignId = r.Get<int>("campaign_id"),
                SiteId = r.Get<int>("site_id"),
                Email = r.Get<string>("email"),
                Name = r.Get<string>("recipient_name"),
                Status = (CampaignRecipientStatus)r.Get<int>("status_id")
            };
        }

        private static CampaignContentData ReadCampaignContentData(IDataRecord r)
        {
            // One content item as stored, with its group, type and sort order.
            return new CampaignContentData
            {
                Id = r.Get<int>("campaign_content_data_id"),
                CampaignId = r.Get<int>("campaign_id"),
                CampaignTypeContentGroupId = r.Get<int>("campaign_type_content_group_id"),
                ContentType = (ContentType)r.Get<int>("content_type_id"),
                ContentId = r.Get<int>("content_id"),
                SortOrder = r.Get<int>("sort_order"),
                Enabled = r.Get<bool>("enabled")
            };
        }

        #endregion

        #region Campaign reports

        /// <summary>
        /// The statistics of the site's campaigns that have them (the provider's counts, written by the statistics task), with the
        /// filters and sorting of the query; rows StartIndex to EndIndex.
        /// </summary>
        public CampaignStatisticCollection GetCampaignStatistics(CampaignStatisticsQueryParameter query)
        {
            // The nullable ids mean "any" when null; the name is trimmed and matched anywhere.
            // StartIndex and EndIndex are 1-based and inclusive.
            Dictionary<string, object> args = new Dictionary<string, object>
            {
                { "siteId", query.SiteId }, { "campaignTypeId", query.CampaignTypeId }, { "campaignId", query.CampaignId }, { "vendorId", query.VendorId },
                { "name", "%" + (query.CampaignName ?? string.Empty).Trim() + "%" }, { "campaignContentType", (int)ContentType.Campaign },
                { "offset", Math.Max(query.StartIndex - 1, 0) }, { "count", Math.Max(query.EndIndex - query.StartIndex + 1, 0) }
            };
            // Only campaigns that have a statistics row, are not deleted and belong to the site
            // are kept; the same text serves page and count.
            const string From = " FROM campaign_statistic s JOIN campaign c ON c.campaign_id = s.campaign_id JOIN campaign_type t ON t.campaign_type_id = c.campaign_type_id " +
                "WHERE c.site_id = @siteId AND NOT c.deleted AND (@campaignTypeId::integer IS NULL OR c.campaign_type_id = @campaignTypeId) " +
                "AND (@campaignId::integer IS NULL OR c.campaign_id = @campaignId) AND c.campaign_name ILIKE @name " +
                "AND (@vendorId::integer IS NULL OR EXISTS (SELECT 1 FROM content_to_content cc WHERE cc.content_type_id = @campaignContentType AND cc.content_id = c.campaign_id AND cc.associated_content_id = @vendorId))";
            string column;
            // Sort keys ignore case and an unknown key sorts by campaign id; "bounces" sorts on
            // soft plus hard bounces.
            switch ((query.SortBy ?? string.Empty).ToLowerInvariant())
            {
                case "name": column = "lower(c.campaign_name)"; break;
                case "type": column = "lower(t.campaign_type_name)"; break;
                case "deploy": column = "c.campaign_deployed_date"; break;
                case "total": column = "s.emails_sent"; break;
                case "bounces": column = "s.soft_bounces + s.hard_bounces"; break;
                case "opens": column = "s.opens"; break;
                case "clicks": column = "s.clicks"; break;
                case "unsubscribes": column = "s.unsubscribes"; break;
                default: column = "c.campaign_id"; break;
            }

            CampaignStatisticCollection statistics = new CampaignStatisticCollection();
            // The campaign id breaks ties, so pages stay in a fixed order.
            statistics.AddRange(DataAccess.Query("SELECT s.*" + From + " ORDER BY " + column + " " + SortDirection(query.SortOrder) + ", c.campaign_id OFFSET @offset LIMIT @count", args, ReadCampaignStatistic));
            statistics.TotalCount = Convert.ToInt32(DataAccess.ExecuteScalar("SELECT count(*)" + From, args));
            return statistics;
        }

        /// <summary>
        /// The statistics with their campaigns, types, deployment and rates (opens and bounces of the e-mails sent, clicks and
        /// unsubscribes of the opens).
        /// </summary>
        public CampaignStatisticInformationCollection GetCampaignStatisticInformationList(CampaignStatisticCollection statistics)
        {
            // TotalCount is carried over so the grid's pager still works on the enriched list.
            CampaignStatisticInformationCollection information = new CampaignStatisticInformationCollection { TotalCount = statistics.TotalCount };
            foreach (CampaignStatistic statistic in statistics)
            {
                // Each statistic costs two lookups, one for its campaign and one for its campaign
                // type.
                Campaign campaign = this.GetCampaign(statistic.CampaignId);
                information.Add(new CampaignStatisticInformation
                {
                    Campaign = campaign,
                    CampaignType = this.GetCampaignType(campaign.CampaignTypeId),
                    DeployDate = campaign.CampaignDeployedDate ?? campaign.Modified,
                    TotalSent = statistic.EmailsSent,
                    OpenRate = statistic.EmailsSent > 0 ? (double)statistic.Opens / statistic.EmailsSent : 0,
                    BounceRate = statistic.EmailsSent > 0 ? (double)(statistic.SoftBounces + statistic.HardBounces) / statistic.EmailsSent : 0,
                    ClickThroughRate = statistic.Opens > 0 ? (double)statistic.Clicks / statistic.Opens : 0,
                    UnsubscribeRate = statistic.Opens > 0 ? (double)statistic.Unsubscribes / statistic.Opens : 0
                });
            }

            return information;
        }

        /// <summary>
        /// The campaign's recipients of the statuses (a comma list of CampaignRecipientStatus values), rows startIndex to endIndex.
        /// </summary>
        public CampaignRecipientCollection GetCampaignRecipientsWithPaging(int campaignId, string statuses, int startIndex, int endIndex)
        {
            // Empty parts are dropped, so "1,,3" gives [1, 3] and null or empty gives an empty
            // array; any other non-number part makes int.Parse throw.
            var args = new
            {
                campaignId,
                statuses = (statuses ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(s => int.Parse(s, CultureInfo.InvariantCulture)).ToArray(),
                offset = Math.Max(startIndex - 1, 0),
                count = Math.Max(endIndex - startIndex + 1, 0)
            };
            // An empty status array keeps every recipient.
            const string Where = " WHERE r.campaign_id = @campaignId AND (cardinality(@statuses) = 0 OR r.status_id = ANY (@statuses))";
            CampaignRecipientCollection recipients = new CampaignRecipientCollection();
            recipients.AddRange(DataAccess.Query(CampaignRecipientColumns + Where + " ORDER BY lower(r.email) OFFSET @offset LIMIT @count", args, ReadCampaignRecipient));
            // The count skips the name lookup since it only needs rows.
            recipients.TotalCount = Convert.ToInt32(DataAccess.ExecuteScalar("SELECT count(*) FROM campaign_recipient r" + Where, args));
            return recipients;
        }

        /// <summary>
        /// The campaign's recipients who clicked the link, rows startIndex to endIndex.
        /// </summary>
        public CampaignRecipientCollection GetClickedCampaignRecipientsWithPaging(int campaignId, string clickUrl, int startIndex, int endIndex)
        {
            // The clicked link must match the stored URL exactly.
            var args = new { campaignId, clickUrl, offset = Math.Max(startIndex - 1, 0), count = Math.Max(endIndex - startIndex + 1, 0) };
            const string Where = " WHERE r.campaign_id = @campaignId AND EXISTS (SELECT 1 FROM campaign_recipient_click_url u WHERE u.campaign_recipient_id = r.campaign_recipient_id AND u.click_url = @clickUrl)";
            CampaignRecipientCollection recipients = new CampaignRecipientCollection();
            recipients.AddRange(DataAccess.Query(CampaignRecipientColumns + Where + " ORDER BY lower(r.email) OFFSET @offset LIMIT @count", args, ReadCampaignRecipient));
            recipients.TotalCount = Convert.ToInt32(DataAccess.ExecuteScalar("SELECT count(*) FROM campaign_recipient r" + Where, args));
            return recipients;
        }

        /// <summary>
        /// The links of the campaign's e-mail that the recipient clicked.
        /// </summary>
        public CampaignRecipientClickUrlCollection GetCampaignRecipientClickUrls(int campaignRecipientId)
        {
            CampaignRecipientClickUrlCollection urls = new CampaignRecipientClickUrlCollection();
            urls.AddRange(DataAccess.Query(
                "SELECT * FROM campaign_recipient_click_url WHERE campaign_recipient_id = @campaignRecipientId ORDER BY campaign_recipient_click_url_id",
                new { campaignRecipientId },
                r => new CampaignRecipientClickUrl { Id = r.Get<int>("campaign_recipient_click_url_id"), CampaignRecipientId = r.Get<int>("campaign_recipient_id"), ClickUrl = r.Get<string>("click_url") }));
            return urls;
        }

        /// <summary>
        /// The site's campaigns of the type (0: any) that carry the content item, one page.
        /// </summary>
        public CampaignCollection GetCampaignsBySiteIdCampaignTypeContentId(int siteId, int campaignTypeId, int contentId, int pageSize, int pageIndex)
        {
            // The content id is matched whatever its content type.
            return this.CampaignsCarrying(siteId, campaignTypeId, "d.content_id = @value", contentId, pageSize, pageIndex);
        }

        /// <summary>
        /// The site's campaigns of the type (0: any) that carry the content item of the content type (its name).
        /// </summary>
        public CampaignCollection GetCampaignsBySiteIdCampaignTypeFilteredContentId(int siteId, int campaignTypeId, int contentId, int pageSize, int pageIndex, string contentType)
        {
            // Enum.Parse is case-sensitive, takes a member name or a number string, and throws
            // ArgumentException for an unknown name; the type's int value is written into the SQL
            // as a literal.
            ContentType type = (ContentType)Enum.Parse(typeof(ContentType), contentType);
            return this.CampaignsCarrying(siteId, campaignTypeId, "d.content_id = @value AND d.content_type_id = " + ((int)type).ToString(CultureInfo.InvariantCulture), contentId, pageSize, pageIndex);
        }

        /// <summary>
        /// The site's campaigns of the type (0: any) that carry content items of the content group.
        /// </summary>
        public CampaignCollection GetCampaignsBySiteIdCampaignTypeContentGroupId(int siteId, int campaignTypeId, int contentGroupId, int pageSize, int pageIndex)
        {
            // Any item of the content group puts the campaign in the list.
            return this.CampaignsCarrying(siteId, campaignTypeId, "d.campaign_type_content_group_id = @value", contentGroupId, pageSize, pageIndex);
        }

        private CampaignCollection CampaignsCarrying(int siteId, int campaignTypeId, string condition, int value, int pageSize, int pageIndex)
        {
            var args = new { siteId, campaignTypeId, value, offset = Math.Max(pageIndex - 1, 0) * pageSize, count = pageSize };
            // The condition text goes straight into the SQL and comes only from the methods above,
            // as fixed text with @value and integer literals. Deleted campaigns are left out,
            // campaignTypeId 0 means any, and EXISTS counts each campaign once however many items
            // match.
            string where = " WHERE NOT c.deleted AND c.site_id = @siteId AND (@campaignTypeId = 0 OR c.campaign_type_id = @campaignTypeId) " +
                "AND EXISTS (SELECT 1 FROM campaign_content_data d WHERE d.campaign_id = c.campaign_id AND " + condition + ")";
            CampaignCollection campaigns = new CampaignCollection();
            // Newest campaign id first.
            campaigns.AddRange(DataAccess.Query("SELECT c.* FROM campaign c" + where + " ORDER BY c.campaign_id DESC OFFSET @offset LIMIT @count", args, ReadCampaign));
            campaigns.TotalCount = Convert.ToInt32(DataAccess.ExecuteScalar("SELECT count(*) FROM campaign c" + where, args));
            return campaigns;
        }

        /// <summary>
        /// The campaign's content items of the content type, of one content item (contentId; 0: all).
        /// </summary>
        public CampaignContentDataCollection GetCampaignContentDataByCampaignIdContentIdContentType(int campaignId, int contentId, ContentType contentType)
        {
            CampaignContentDataCollection contents = new CampaignContentDataCollection();
            // contentId 0 keeps every item of the content type; the rest are filtered to that one
            // content item.
            contents.AddRange(DataAccess.Query(
                "SELECT * FROM campaign_content_data WHERE campaign_id = @campaignId AND content_type_id = @contentType AND (@contentId = 0 OR content_id = @contentId) ORDER BY sort_order, campaign_content_data_id",
                new { campaignId, contentId, contentType = (int)contentType },
                ReadCampaignContentData));
            return contents;
        }

        private static CampaignStatistic ReadCampaignStatistic(IDataRecord r)
        {
            // The provider's counts as stored; GetCampaignStatisticInformationList turns them into
            // rates.
            return new CampaignStatistic
            {
                Id = r.Get<int>("campaign_statistic_id"),
                CampaignId = r.Get<int>("campaign_id"),
                EmailsSent = r.Get<int>("emails_sent"),
                Opens = r.Get<int>("opens"),
                Clicks = r.Get<int>("clicks"),
                Unsubscribes = r.Get<int>("unsubscribes"),
                SoftBounces = r.Get<int>("soft_bounces"),
                HardBounces = r.Get<int>("hard_bounces")
            };
        }

        #endregion

        #region A vendor's campaigns

        /// <summary>
        /// The site's campaigns of the vendor (the campaign's vendor, content_to_content), one page, by scheduled date (newest first).
        /// </summary>
        public CampaignCollection GetCampaignsVendorSpecificByVendorId(int siteId, int vendorId, int pageSize, int pageIndex)
        {
            // Only campaigns linked to the vendor directly.
            return this.VendorCampaigns(VendorSpecificCampaign, siteId, vendorId, null, null, pageSize, pageIndex);
        }

        /// <summary>
        /// The site's campaigns that carry the vendor's products (product_vendor) or the solutions associated with the vendor, one page,
        /// by scheduled date (newest first).
        /// </summary>
        public CampaignCollection GetCampaignWithVendorAssociatedContentsBySiteIdVendorId(int siteId, int vendorId, int pageSize, int pageIndex)
        {
            // Only campaigns that carry the vendor's products or solutions.
            return this.VendorCampaigns(VendorContentCampaign, siteId, vendorId, null, null, pageSize, pageIndex);
        }

        /// <summary>
        /// The site's campaigns related to the vendor (its own and those that carry its contents), one page, by scheduled date (newest first).
        /// </summary>
        public CampaignCollection GetCampaignsOrderedByScheduledDate(int siteId, int vendorId, int pageSize, int pageIndex)
        {
            // Campaigns linked to the vendor directly or through their contents.
            return this.VendorCampaigns(VendorRelatedCampaign, siteId, vendorId, null, null, pageSize, pageIndex);
        }

        /// <summary>
        /// The site's campaigns related to the vendor that are scheduled on a day from the start date to the end date, one page, by
        /// scheduled date (newest first).
        /// </summary>
        public CampaignCollection GetFilteredVendorRelatedCampaigns(int siteId, int vendorId, DateTime? startDate, DateTime? endDate, int pageSize, int pageIndex)
        {
            // Like GetCampaignsOrderedByScheduledDate, but limited to a range of scheduled days.
            return this.VendorCampaigns(VendorRelatedCampaign, siteId, vendorId, startDate, endDate, pageSize, pageIndex);
        }

        /// <summary>
        /// A campaign is the vendor's when content_to_content links it, as a campaign, to the
        /// vendor's id.
        /// </summary>
        private const string VendorSpecificCampaign =
            "EXISTS (SELECT 1 FROM content_to_content cc WHERE cc.content_type_id = @campaignType AND cc.content_id = c.campaign_id AND cc.associated_content_id = @vendorId)";

        /// <summary>
        /// A campaign carries the vendor's contents when it holds a product of the vendor through
        /// product_vendor, or a solution that content_to_content links to the vendor on the same
        /// site.
        /// </summary>
        private const string VendorContentCampaign =
            "EXISTS (SELECT 1 FROM campaign_content_data d WHERE d.campaign_id = c.campaign_id AND ((d.content_type_id = @productType " +
            "AND d.content_id IN (SELECT product_id FROM product_vendor WHERE vendor_id = @vendorId)) OR (d.content_type_id = @solutionType " +
            "AND d.content_id IN (SELECT content_id FROM content_to_content WHERE site_id = @siteId AND content_type_id = @solutionType " +
            "AND associated_content_type_id = @vendorType AND associated_content_id = @vendorId))))";

        /// <summary>
        /// Either of the two conditions above.
        /// </summary>
        private const string VendorRelatedCampaign = "(" + VendorSpecificCampaign + " OR " + VendorContentCampaign + ")";

        private CampaignCollection VendorCampaigns(string condition, int siteId, int vendorId, DateTime? startDate, DateTime? endDate, int pageSize, int pageIndex)
        {
            // Every parameter any of the three conditions uses is always sent.
            var args = new
            {
                siteId,
                vendorId,
                startDate,
                endDate,
                campaignType = (int)ContentType.Campaign,
                productType = (int)ContentType.Product,
                solutionType = (int)ContentType.Solution,
                vendorType = (int)ContentType.Vendor,
                offset = Math.Max(pageIndex - 1, 0) * pageSize,
                count = pageSize
            };
            // Both bounds are inclusive and compare the day of the rescheduled date, or else the
            // scheduled date; a campaign with neither date fails any bound that is set.
            string where = " WHERE NOT c.deleted AND c.site_id = @siteId AND " + condition +
                " AND (@startDate::timestamp IS NULL OR coalesce(c.campaign_rescheduled_date, c.campaign_scheduled_date)::date >= @startDate::date)" +
                " AND (@endDate::timestamp IS NULL OR coalesce(c.campaign_rescheduled_date, c.campaign_scheduled_date)::date <= @endDate::date)";
            CampaignCollection campaigns = new CampaignCollection();
            // Campaigns without a date come last, and ties fall to the newest id.
            campaigns.AddRange(DataAccess.Query(
                "SELECT c.* FROM campaign c" + where + " ORDER BY coalesce(c.campaign_rescheduled_date, c.campaign_scheduled_date) DESC NULLS LAST, c.campaign_id DESC OFFSET @offset LIMIT @count",
                args, ReadCampaign));
            campaigns.TotalCount = Convert.ToInt32(DataAccess.ExecuteScalar("SELECT count(*) FROM campaign c" + where, args));
            return campaigns;
        }

        #endregion

        #region Campaign pickers

        /// <summary>
        /// The five columns ReadPickerCampaign maps.
        /// </summary>
        private const string CampaignColumns = "SELECT c.campaign_id, c.site_id, c.campaign_type_id, c.campaign_name, c.enabled";

        /// <summary>
        /// One page (1-based pageIndex) of the site's campaigns, sorted by sortColumn (id, else the name) and sortOrder (asc, desc), that
        /// the filters keep: the id (0: any), the text in the name (or, for searchType "Id", the id), the type, enabled or not,
        /// the start of an associated vendor's name, the status (0: any) and the scheduled dates; with the count of all.
        /// </summary>
        public CampaignCollection GetCampaigns(int campaignId, int siteId, string searchText, string searchType, int? campaignTypeId, bool? enabled, int pageSize,
            int pageIndex, string sortColumn, string sortOrder, string vendor, int deliveryStatus, DateTime? deliveryStartDate, DateTime? deliveryEndDate)
        {
            // "id" sorts by campaign id, anything else by lowercased name; only "desc" reverses
            // the order.
            string orderBy = (string.Equals(sortColumn, "id", StringComparison.OrdinalIgnoreCase) ? "c.campaign_id" : "lower(c.campaign_name)") +
                (string.Equals(sortOrder, "desc", StringComparison.OrdinalIgnoreCase) ? " DESC" : " ASC");
            // searchType "Id" makes the search text match the campaign id instead of the name.
            bool byId = string.Equals(searchType, "Id", StringComparison.OrdinalIgnoreCase);
            // TotalCount starts at 0 and is only changed by rows that come back.
            CampaignCollection campaigns = new CampaignCollection { TotalCount = 0 };
            // An id search compares the id as text, so "12" matches 12 but not 120. The end date
            // is taken up to a day past it, so an end at midnight covers that whole day. The
            // vendor text matches the start of the vendor's name, and deliveryStatus 0 means any.
            campaigns.AddRange(DataAccess.Query(
                CampaignColumns + ", count(*) OVER () AS total_count FROM campaign c WHERE c.site_id = @siteId AND (@campaignId = 0 OR c.campaign_id = @campaignId) " +
                "AND (@searchText = '' OR (@byId AND c.campaign_id::text = @searchText) OR (NOT @byId AND c.campaign_name ILIKE '%' || @searchText || '%')) " +
                "AND (@campaignTypeId::integer IS NULL OR c.campaign_type_id = @campaignTypeId) AND (@enabled::boolean IS NULL OR c.enabled = @enabled) " +
                "AND (@deliveryStatus = 0 OR c.campaign_status_id = @deliveryStatus) " +
                "AND (@deliveryStartDate::timestamp IS NULL OR c.campaign_scheduled_date >= @deliveryStartDate) " +
                "AND (@deliveryEndDate::timestamp IS NULL OR c.campaign_scheduled_date < @deliveryEndDate + interval '1 day') " +
                "AND (@vendor = '' OR EXISTS (SELECT 1 FROM content_to_content cc JOIN vendor v ON v.vendor_id = cc.associated_content_id " +
                "WHERE cc.content_type_id = @campaign AND cc.content_id = c.campaign_id AND cc.associated_content_type_id = @vendorType AND v.vendor_name ILIKE @vendor || '%')) " +
                "ORDER BY " + orderBy + ", c.campaign_id OFFSET @skip LIMIT @take",
                new
                {
                    siteId,
                    campaignId,
                    searchText = (searchText ?? string.Empty).Trim(),
                    byId,
                    campaignTypeId,
                    enabled,
                    deliveryStatus,
                    deliveryStartDate,
                    deliveryEndDate,
                    vendor = (vendor ?? string.Empty).Trim(),
                    campaign = (int)ContentType.Campaign,
                    vendorType = (int)ContentType.Vendor,
                    skip = Math.Max(pageIndex - 1, 0) * pageSize,
                    take = pageSize
                },
                r =>
                {
                    // count(*) OVER () is the number of filtered rows before OFFSET and LIMIT, the
                    // same on every row and read as a long; a page past the end returns no rows
                    // and leaves TotalCount at 0.
                    campaigns.TotalCount = (int)r.Get<long>("total_count");
                    return ReadPickerCampaign(r);
                }));
            return campaigns;
        }

        /// <summary>
        /// At most pageSize of the site's campaigns whose names start with the text (any case), enabled or not (either for null), of
        /// the campaign type (any for null), by name.
        /// </summary>
        public CampaignCollection GetCampaignsBySiteIdCampaignTypeLikeCampaignName(int siteId, string campaignName, bool? enabled, int? campaignTypeId, int pageSize)
        {
            CampaignCollection campaigns = new CampaignCollection();
            // The name is matched as a prefix, ignoring case, and a null name matches every
            // campaign; at most pageSize rows come back.
            campaigns.AddRange(DataAccess.Query(
                CampaignColumns + " FROM campaign c WHERE c.site_id = @siteId AND c.campaign_name ILIKE @campaignName || '%' " +
                "AND (@enabled::boolean IS NULL OR c.enabled = @enabled) AND (@campaignTypeId::integer IS NULL OR c.campaign_type_id = @campaignTypeId) " +
                "ORDER BY c.campaign_name, c.campaign_id LIMIT @pageSize",
                new { siteId, campaignName = campaignName ?? string.Empty, enabled, campaignTypeId, pageSize },
                ReadPickerCampaign));
            return campaigns;
        }

        private static Campaign ReadPickerCampaign(IDataRecord r)
        {
            // Only five properties are filled; every other Campaign property keeps its default.
            return new Campaign
            {
                Id = r.Get<int>("campaign_id"),
                SiteId = r.Get<int>("site_id"),
                CampaignTypeId = r.Get<int>("campaign_type_id"),
                Name = r.Get<string>("campaign_name"),
                Enabled = r.Get<bool>("enabled")
            };
        }

        #endregion
    }
}
