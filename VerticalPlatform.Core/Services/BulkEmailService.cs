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

        /// <summary>
        /// The campaign contents that are the content item.
        /// </summary>
        public CampaignContentDataCollection GetCampaignContentDataByContentIdContentType(int contentId, ContentType contentType)
        {
            CampaignContentDataCollection contents = new CampaignContentDataCollection();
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

        #region E-mail templates (J32)

        private const string EmailTemplateColumns = "email_template_id, site_id, template_name, template, enabled, created, modified";

        /// <summary>
        /// The site's e-mail templates, sorted by the grid's sort expression (id, name, created, modified, enabled) and order (asc, desc).
        /// </summary>
        public EmailTemplateCollection GetEmailTemplatesWithSorting(int siteId, string sortExpression, string sortOrder)
        {
            string column;
            switch ((sortExpression ?? string.Empty).ToLowerInvariant())
            {
                case "name":
                case "templatename":
                    column = "lower(template_name)";
                    break;
                case "created":
                case "modified":
                case "enabled":
                    column = sortExpression.ToLowerInvariant();
                    break;
                default:
                    column = "email_template_id";
                    break;
            }

            string direction = string.Equals(sortOrder, "desc", StringComparison.OrdinalIgnoreCase) ? "DESC" : "ASC";
            EmailTemplateCollection templates = new EmailTemplateCollection();
            templates.AddRange(DataAccess.Query(
                "SELECT " + EmailTemplateColumns + " FROM email_template WHERE site_id = @siteId ORDER BY " + column + " " + direction + ", email_template_id",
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
                Name = r.Get<string>("campaign_type_name")
            };
        }

        #endregion

        #region Campaign pickers (J33)

        private const string CampaignColumns = "SELECT c.campaign_id, c.site_id, c.campaign_type_id, c.campaign_name, c.enabled";

        /// <summary>
        /// One page (1-based pageIndex) of the site's campaigns, sorted by sortColumn (id, else the name) and sortOrder (asc, desc), that
        /// the filters keep: the id (0: any), the text in the name (or, for searchType "Id", the id), the type, enabled or not,
        /// the start of an associated vendor's name, the status (0: any) and the scheduled dates; with the count of all.
        /// </summary>
        public CampaignCollection GetCampaigns(int campaignId, int siteId, string searchText, string searchType, int? campaignTypeId, bool? enabled, int pageSize,
            int pageIndex, string sortColumn, string sortOrder, string vendor, int deliveryStatus, DateTime? deliveryStartDate, DateTime? deliveryEndDate)
        {
            string orderBy = (string.Equals(sortColumn, "id", StringComparison.OrdinalIgnoreCase) ? "c.campaign_id" : "lower(c.campaign_name)") +
                (string.Equals(sortOrder, "desc", StringComparison.OrdinalIgnoreCase) ? " DESC" : " ASC");
            bool byId = string.Equals(searchType, "Id", StringComparison.OrdinalIgnoreCase);
            CampaignCollection campaigns = new CampaignCollection { TotalCount = 0 };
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
