using System;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;
using System.Transactions;
using System.Web;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Services
{
    /// <summary>
    /// Bulk e-mail types, campaigns and their segments.
    /// </summary>
    public class BulkEmailService
    {
        /// <summary>
        /// The site's bulk e-mail types by name.
        /// </summary>
        public BulkEmailTypeCollection GetBulkEmailTypes(int siteId)
        {
            BulkEmailTypeCollection bulkEmailTypes = new BulkEmailTypeCollection();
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
            conditions.AddRange(DataAccess.Query(
                "SELECT segment_condition_id, field_type_id, value FROM segment_condition WHERE field_type_id = @fieldTypeId ORDER BY segment_condition_id",
                new { fieldTypeId },
                r => new SegmentCondition { Id = r.Get<int>("segment_condition_id"), FieldTypeId = r.Get<int>("field_type_id"), Value = r.Get<string>("value") }));
            return conditions;
        }

        #region E-mail templates (J32)

        private const string EmailTemplateColumns = "email_template_id, site_id, template_name, template, enabled, created, modified";

        /// <summary>
        /// The site's e-mail templates, sorted by the grid's sort expression (id, name, created, modified, enabled) and order (asc, desc).
        /// </summary>
        public EmailTemplateCollection GetEmailTemplatesWithSorting(int siteId, string sortExpression, string sortOrder)
        {
            EmailTemplateCollection templates = new EmailTemplateCollection();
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
            DateTime now = DateTime.UtcNow;
            if (emailTemplate.Id == 0)
            {
                emailTemplate.Created = now;
                emailTemplate.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO email_template (site_id, template_name, template, enabled, created, modified) VALUES (@SiteId, @TemplateName, @Template, @Enabled, @now, @now) RETURNING email_template_id",
                    new { emailTemplate.SiteId, emailTemplate.TemplateName, Template = emailTemplate.Template ?? string.Empty, emailTemplate.Enabled, now });
            }
            else
            {
                DataAccess.Execute(
                    "UPDATE email_template SET template_name = @TemplateName, template = @Template, enabled = @Enabled, modified = @now WHERE email_template_id = @Id",
                    new { emailTemplate.Id, emailTemplate.TemplateName, Template = emailTemplate.Template ?? string.Empty, emailTemplate.Enabled, now });
            }

            emailTemplate.Modified = now;
        }

        /// <summary>
        /// Deletes the template with its panes; a template that a campaign type or campaign uses is refused (ConstraintException).
        /// </summary>
        public void DeleteEmailTemplateAndPane(int emailTemplateId)
        {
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
            EmailTemplate emailTemplate = this.GetEmailTemplate(emailTemplateId);
            emailTemplate.Id = 0;
            emailTemplate.TemplateName = "Copy of " + emailTemplate.TemplateName;
            this.SaveEmailTemplate(emailTemplate);
            DataAccess.Execute(
                "INSERT INTO email_template_pane (email_template_id, pane, enabled) SELECT @newId, pane, enabled FROM email_template_pane WHERE email_template_id = @emailTemplateId ORDER BY email_template_pane_id",
                new { newId = emailTemplate.Id, emailTemplateId });
            return emailTemplate;
        }

        public EmailTemplatePaneCollection GetEmailTemplatePanes(int emailTemplateId)
        {
            EmailTemplatePaneCollection panes = new EmailTemplatePaneCollection();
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
            DataAccess.Execute("DELETE FROM email_template_pane WHERE email_template_pane_id = @emailTemplatePaneId", new { emailTemplatePaneId });
        }

        /// <summary>
        /// The template's HTML as it is laid out: each enabled pane's mark [Pane] shows the pane's name in its place, and
        /// the preheader mark is emptied. A template that has no HTML, or marks a pane that it has not, is refused.
        /// </summary>
        public string ProcessEmailTemplate(int emailTemplateId)
        {
            EmailTemplate emailTemplate = this.GetEmailTemplate(emailTemplateId);
            if (emailTemplate == null || string.IsNullOrEmpty(emailTemplate.Template))
            {
                throw new ServiceException("The email template has no content.");
            }

            Dictionary<string, string> paneContents = new Dictionary<string, string>();
            foreach (EmailTemplatePane pane in this.GetEmailTemplatePanes(emailTemplateId))
            {
                paneContents[pane.Pane] = pane.Enabled
                    ? "<div style=\"border:1px dashed #999;padding:10px;\">" + HttpUtility.HtmlEncode(pane.Pane) + "</div>"
                    : string.Empty;
            }

            return ReplacePanes(emailTemplate.Template, paneContents);
        }

        /// <summary>
        /// Puts each pane's content in place of its mark [Pane]; the preheader mark [##PreheaderTextPlaceHolder##] takes the
        /// content of the key PreheaderTextPlaceHolder (else nothing). A mark of no pane is refused.
        /// </summary>
        private static string ReplacePanes(string template, IDictionary<string, string> paneContents)
        {
            string preheader;
            paneContents.TryGetValue(PreheaderTextPlaceHolder, out preheader);
            string html = template.Replace("[##" + PreheaderTextPlaceHolder + "##]", preheader ?? string.Empty);
            return Regex.Replace(html, @"\[([^\[\]<>""]+)\]", match =>
            {
                string content;
                if (!paneContents.TryGetValue(match.Groups[1].Value, out content))
                {
                    throw new ServiceException("The template marks the pane '" + match.Groups[1].Value + "' that it has not.");
                }

                return content;
            });
        }

        private const string PreheaderTextPlaceHolder = "PreheaderTextPlaceHolder";

        private static EmailTemplate ReadEmailTemplate(IDataRecord r)
        {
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

        #region Campaign types (J30, J32)

        public CampaignType GetCampaignType(int campaignTypeId)
        {
            return DataAccess.QuerySingle("SELECT * FROM campaign_type WHERE campaign_type_id = @campaignTypeId", new { campaignTypeId }, ReadCampaignType);
        }

        public CampaignTypeEmailTemplateCollection GetCampaignTypeEmailTemplates(int campaignTypeId)
        {
            CampaignTypeEmailTemplateCollection templates = new CampaignTypeEmailTemplateCollection();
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

        #region Bulk e-mail types, their fields and lists (J29)

        /// <summary>
        /// The site's bulk e-mail types of rows startRow to endRow (1-based), sorted by the grid's expression (id, name, created, modified).
        /// </summary>
        public BulkEmailTypeCollection GetBulkEmailTypes(int siteId, int startRow, int endRow, string sortExpression, string sortDirection)
        {
            var args = new { siteId, offset = Math.Max(startRow - 1, 0), count = Math.Max(endRow - startRow + 1, 0) };
            BulkEmailTypeCollection types = new BulkEmailTypeCollection();
            types.AddRange(DataAccess.Query(
                "SELECT * FROM bulk_email_type WHERE site_id = @siteId ORDER BY " + SortColumn(sortExpression, "bulk_email_type_id", "lower(bulk_email_type_name)") + " " +
                SortDirection(sortDirection) + ", bulk_email_type_id OFFSET @offset LIMIT @count",
                args,
                ReadBulkEmailType));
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
            fields.AddRange(DataAccess.Query(
                "SELECT f.* FROM bulk_email_type_field f JOIN bulk_email_type t ON t.bulk_email_type_id = f.bulk_email_type_id WHERE t.site_id = @siteId ORDER BY f.bulk_email_type_field_id",
                new { siteId },
                ReadBulkEmailTypeField));
            return fields;
        }

        public void SaveBulkEmailTypeField(BulkEmailTypeField bulkEmailTypeField)
        {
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
            var args = new { bulkEmailTypeId, offset = Math.Max(pageNumber - 1, 0) * pageSize, count = pageSize };
            CampaignTypeCollection types = new CampaignTypeCollection();
            types.AddRange(DataAccess.Query(
                "SELECT * FROM campaign_type WHERE bulk_email_type_id = @bulkEmailTypeId ORDER BY " + SortColumn(sortCriteria, "campaign_type_id", "lower(campaign_type_name)") + " " +
                SortDirection(sortDirection) + ", campaign_type_id OFFSET @offset LIMIT @count",
                args,
                ReadCampaignType));
            types.TotalCount = Convert.ToInt32(DataAccess.ExecuteScalar("SELECT count(*) FROM campaign_type WHERE bulk_email_type_id = @bulkEmailTypeId", args));
            return types;
        }

        /// <summary>
        /// The mailing lists that the site keeps at its e-mail providers.
        /// </summary>
        public BulkEmailListCollection GetBulkEmailLists(int siteId)
        {
            BulkEmailListCollection lists = new BulkEmailListCollection();
            lists.AddRange(DataAccess.Query("SELECT * FROM bulk_email_list WHERE site_id = @siteId ORDER BY bulk_email_list_id", new { siteId }, ReadBulkEmailList));
            return lists;
        }

        /// <summary>
        /// The ORDER BY column of a grid's sort expression: id, name, created, modified, enabled (else the id).
        /// </summary>
        private static string SortColumn(string sortExpression, string idColumn, string nameColumn)
        {
            switch ((sortExpression ?? string.Empty).ToLowerInvariant())
            {
                case "name":
                    return nameColumn;
                case "created":
                case "modified":
                case "enabled":
                    return sortExpression.ToLowerInvariant();
                default:
                    return idColumn;
            }
        }

        private static string SortDirection(string sortDirection)
        {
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
    }
}
