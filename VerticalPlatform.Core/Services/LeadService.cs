/*
 * Reads and writes a site's actions (lead and clickthrough types), lead forms, leads, lead
 * deployment schedules and e-mail settings, and the per-content action settings and URLs, through
 * DataAccess and PostgreSQL SQL. ReadAction and ReadActionContent map plain rows and joined rows
 * alike, and all lead queries share LeadSelect and ReadLeadDeployInformation, which builds a lead
 * with its product, profile and login e-mail. Most saves insert when Id is not positive and copy
 * the RETURNING id back onto the entity. Schedules and action settings are saved by deleting the
 * current set and inserting the given one.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Transactions;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Entities;
using Action = VerticalPlatform.Core.Data.Entities.Action;

namespace VerticalPlatform.Core.Services
{
    /// <summary>
    /// Leads and the actions (lead types, clickthrough types) of a site.
    /// </summary>
    public class LeadService
    {
        /// <summary>
        /// Includes the FROM clause, so callers append only a WHERE clause and an ordering.
        /// </summary>
        private const string ActionColumns = "SELECT action_id, site_id, action_type_id, action_name, title, landing_page_id, alternate_link_text, enabled FROM action";

        public ActionCollection GetActionsBySiteIdActionType(int siteId, ActionType actionType)
        {
            ActionCollection actions = new ActionCollection();
            // The enum is stored as its integer value in action_type_id.
            actions.AddRange(DataAccess.Query(
                ActionColumns + " WHERE site_id = @siteId AND action_type_id = @actionTypeId ORDER BY title",
                new { siteId, actionTypeId = (int)actionType },
                ReadAction));
            return actions;
        }

        public Action GetActionByActionId(int actionId)
        {
            // The lookup is by id alone, with no site check.
            return DataAccess.QuerySingle(ActionColumns + " WHERE action_id = @actionId", new { actionId }, ReadAction);
        }

        public void SaveAction(Action action)
        {
            // The placeholders in both statements use these member names (@Id, @Name and so on),
            // so renaming a member means changing the SQL as well.
            object args = new
            {
                action.Id,
                action.SiteId,
                actionTypeId = (int)action.ActionType,
                action.Name,
                action.Title,
                action.LandingPageId,
                action.AlternateLinkText,
                action.Enabled
            };
            // The UPDATE leaves site_id and action_type_id as they are, so an action's site and
            // type are fixed once it is inserted.
            if (action.Id > 0)
            {
                DataAccess.Execute(
                    "UPDATE action SET action_name = @Name, title = @Title, landing_page_id = @LandingPageId, alternate_link_text = @AlternateLinkText, enabled = @Enabled " +
                    "WHERE action_id = @Id",
                    args);
            }
            else
            {
                // Any Id of 0 or below inserts a row, and the new id replaces it on the entity.
                action.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO action (site_id, action_type_id, action_name, title, landing_page_id, alternate_link_text, enabled) " +
                    "VALUES (@SiteId, @actionTypeId, @Name, @Title, @LandingPageId, @AlternateLinkText, @Enabled) RETURNING action_id",
                    args);
            }
        }

        /// <summary>
        /// action_type_id is cast straight to ActionType. landing_page_id may be null.
        /// </summary>
        private static Action ReadAction(IDataRecord record)
        {
            return new Action
            {
                Id = record.Get<int>("action_id"),
                SiteId = record.Get<int>("site_id"),
                ActionType = (ActionType)record.Get<int>("action_type_id"),
                Name = record.Get<string>("action_name"),
                Title = record.Get<string>("title"),
                LandingPageId = record.Get<int?>("landing_page_id"),
                AlternateLinkText = record.Get<string>("alternate_link_text"),
                Enabled = record.Get<bool>("enabled")
            };
        }

        public Action GetAction(int actionId)
        {
            // Same result as GetActionByActionId.
            return this.GetActionByActionId(actionId);
        }

        /// <summary>
        /// The lead form of the lead type for the content (for logged-in users or not), or null.
        /// </summary>
        public LeadForm GetLeadForm(int leadTypeId, ContentType contentType, int contentId, bool forLoggedInUser)
        {
            // For a lead form, the action_id column holds the lead type. All four keys must match,
            // so one form exists per lead type, content and login case.
            return DataAccess.QuerySingle(
                LeadFormColumns + " WHERE action_id = @leadTypeId AND content_type_id = @contentTypeId AND content_id = @contentId AND for_logged_in_user = @forLoggedInUser",
                new { leadTypeId, contentTypeId = (int)contentType, contentId, forLoggedInUser },
                ReadLeadForm);
        }

        #region Lead forms

        /// <summary>
        /// Declared after its first use; that is allowed because C# constants do not depend on
        /// declaration order.
        /// </summary>
        private const string LeadFormColumns = "SELECT lead_form_id, site_id, action_id, content_type_id, content_id, for_logged_in_user, title, definition, thank_msg, " +
            "email_subject, email_body, confirmation_email_template, enabled FROM lead_form";

        /// <summary>
        /// The lead form, or null.
        /// </summary>
        public LeadForm GetLeadForm(int leadFormId)
        {
            // The lookup is by id alone.
            return DataAccess.QuerySingle(LeadFormColumns + " WHERE lead_form_id = @leadFormId", new { leadFormId }, ReadLeadForm);
        }

        /// <summary>
        /// The application's lead form (of no site, lead type or content) for logged-in users or not, or null.
        /// </summary>
        public LeadForm GetApplicationLeadForm(bool isForLoggedInUser)
        {
            // The application form is the one with no site and no lead type. If several match, the
            // lowest lead_form_id wins.
            return DataAccess.QuerySingle(
                LeadFormColumns + " WHERE site_id IS NULL AND action_id IS NULL AND for_logged_in_user = @isForLoggedInUser ORDER BY lead_form_id LIMIT 1",
                new { isForLoggedInUser },
                ReadLeadForm);
        }

        /// <summary>
        /// Adds (Id 0) or updates the lead form.
        /// </summary>
        public void SaveLeadForm(LeadForm leadForm)
        {
            // Columns and Values are listed in the same order. The UPDATE uses PostgreSQL's row
            // form SET (a, b) = (x, y), which pairs them by position, so the two lists must stay
            // aligned.
            const string Columns = "site_id, action_id, content_type_id, content_id, for_logged_in_user, title, definition, thank_msg, email_subject, email_body, " +
                "confirmation_email_template, enabled";
            const string Values = "@SiteId, @ActionId, @ContentTypeId, @ContentId, @IsForLoggedInUser, @Title, @Definition, @ThankMsg, @EmailSubject, @EmailBody, " +
                "@ConfirmationEmailTemplate, @Enabled";
            // The entity itself is the parameter object, so the placeholders are its property
            // names. Any Id of 0 or below inserts a row.
            if (leadForm.Id > 0)
            {
                DataAccess.Execute("UPDATE lead_form SET (" + Columns + ") = (" + Values + ") WHERE lead_form_id = @Id", leadForm);
            }
            else
            {
                // The new id is written back, so a later save of the same object updates that row.
                leadForm.Id = (int)DataAccess.ExecuteScalar("INSERT INTO lead_form (" + Columns + ") VALUES (" + Values + ") RETURNING lead_form_id", leadForm);
            }
        }

        /// <summary>
        /// Makes the content's lead form of the lead type (for logged-in users or not) a copy of the site's own (SubSite) form.
        /// </summary>
        public void ImportLeadFormFromSite(int siteId, int leadTypeId, ContentType contentType, int contentId, bool isForLoggedInUser)
        {
            // The site's own form is stored against ContentType.SubSite, with the site id as its
            // content id. If the site has no such form, the lookup gives null and CopyLeadForm
            // changes nothing.
            this.CopyLeadForm(this.GetLeadForm(leadTypeId, ContentType.SubSite, siteId, isForLoggedInUser), siteId, leadTypeId, contentType, contentId, isForLoggedInUser);
        }

        /// <summary>
        /// Makes the content's lead form of the lead type (for logged-in users or not) a copy of the form given (nothing when null).
        /// </summary>
        internal void CopyLeadForm(LeadForm source, int siteId, int leadTypeId, ContentType contentType, int contentId, bool isForLoggedInUser)
        {
            // No source means the target content's form, if it has one, stays as it is.
            if (source == null)
            {
                return;
            }

            // An existing form for the same keys is reused, so its Id is kept and the save updates
            // it instead of adding a second form.
            LeadForm leadForm = this.GetLeadForm(leadTypeId, contentType, contentId, isForLoggedInUser) ?? new LeadForm();
            // The keys come from the arguments, and only the form's content and Enabled flag come
            // from the source, which is not changed.
            leadForm.SiteId = siteId;
            leadForm.ActionId = leadTypeId;
            leadForm.ContentTypeId = (int)contentType;
            leadForm.ContentId = contentId;
            leadForm.IsForLoggedInUser = isForLoggedInUser;
            leadForm.Title = source.Title;
            leadForm.Definition = source.Definition;
            leadForm.ThankMsg = source.ThankMsg;
            leadForm.EmailSubject = source.EmailSubject;
            leadForm.EmailBody = source.EmailBody;
            leadForm.ConfirmationEmailTemplate = source.ConfirmationEmailTemplate;
            leadForm.Enabled = source.Enabled;
            this.SaveLeadForm(leadForm);
        }

        /// <summary>
        /// site_id, action_id, content_type_id and content_id are nullable, since the application
        /// form has no site or lead type.
        /// </summary>
        private static LeadForm ReadLeadForm(IDataRecord r)
        {
            return new LeadForm
            {
                Id = r.Get<int>("lead_form_id"),
                SiteId = r.Get<int?>("site_id"),
                ActionId = r.Get<int?>("action_id"),
                ContentTypeId = r.Get<int?>("content_type_id"),
                ContentId = r.Get<int?>("content_id"),
                IsForLoggedInUser = r.Get<bool>("for_logged_in_user"),
                Title = r.Get<string>("title"),
                Definition = r.Get<string>("definition"),
                ThankMsg = r.Get<string>("thank_msg"),
                EmailSubject = r.Get<string>("email_subject"),
                EmailBody = r.Get<string>("email_body"),
                ConfirmationEmailTemplate = r.Get<string>("confirmation_email_template"),
                Enabled = r.Get<bool>("enabled")
            };
        }

        #endregion

        #region Leads

        /// <summary>
        /// The LEFT JOINs keep leads that have no product or profile, with nulls in those columns.
        /// The e-mail subquery takes the public user's login with the lowest id, or null when the
        /// user has none.
        /// </summary>
        private const string LeadSelect =
            "SELECT l.lead_id, l.site_id, l.action_id, l.vendor_id, l.product_id, l.public_user_id, l.lead_status_id, l.created, p.product_name, " +
            "pp.public_user_profile_id, pp.first_name, pp.last_name, pp.address, pp.city, pp.phone_number, " +
            "(SELECT pl.email FROM public_user_login pl WHERE pl.public_user_id = l.public_user_id ORDER BY pl.public_user_login_id LIMIT 1) AS email " +
            "FROM lead l LEFT JOIN product p ON p.product_id = l.product_id LEFT JOIN public_user_profile pp ON pp.public_user_id = l.public_user_id";

        /// <summary>
        /// The lead, or null.
        /// </summary>
        public Lead GetLead(int leadId)
        {
            // Only the Lead part of the joined row is returned; the product, profile and e-mail
            // are dropped.
            LeadDeployInformation lead = DataAccess.QuerySingle(LeadSelect + " WHERE l.lead_id = @leadId", new { leadId }, ReadLeadDeployInformation);
            return lead == null ? null : lead.Lead;
        }

        /// <summary>
        /// Saves the lead's status (the public sites make the leads).
        /// </summary>
        public void SaveLead(Lead lead)
        {
            // Only the status is written; every other lead column stays as it is.
            DataAccess.Execute("UPDATE lead SET lead_status_id = @status WHERE lead_id = @Id", new { lead.Id, status = (int)lead.LeadStatus });
        }

        /// <summary>
        /// Gives the leads of the comma separated ids the status.
        /// </summary>
        public void UpdateLeadList(string leadIds, LeadStatus leadStatus)
        {
            // The ids are parsed before any update, so a part that is empty or not a number (for
            // example "3,,5") throws FormatException and nothing changes. Spaces around ids are
            // trimmed, so "3, 5" works.
            int[] ids = leadIds.Split(',').Select(id => int.Parse(id.Trim(), CultureInfo.InvariantCulture)).ToArray();
            // The C# int[] becomes an array parameter for ANY, so all the listed leads are updated
            // in one statement.
            DataAccess.Execute("UPDATE lead SET lead_status_id = @status WHERE lead_id = ANY (@ids)", new { ids, status = (int)leadStatus });
        }

        /// <summary>
        /// The count of the vendor's leads of the status.
        /// </summary>
        public int GetLeadCount(int vendorId, LeadStatus leadStatus)
        {
            // count returns bigint, so the value is converted to int.
            return Convert.ToInt32(DataAccess.ExecuteScalar(
                "SELECT count(*) FROM lead WHERE vendor_id = @vendorId AND lead_status_id = @status", new { vendorId, status = (int)leadStatus }));
        }

        /// <summary>
        /// The leads (newest first) from startIndex to endIndex (1-based) of the lead id, vendor (-1: any), lead type, product, days
        /// (created from startDate, before the day after endDate) and statuses given (null: any), with the count of all in TotalCount.
        /// contentTypeId tells that productId is given; the products' leads are found by productId.
        /// </summary>
        public LeadDeployInformationCollection GetFilteredLeadsWithPageList(int? leadId, int vendorId, int? actionId, int? contentTypeId, int? productId,
            DateTime? startDate, DateTime? endDate, LeadStatus[] leadStatuses, int startIndex, int endIndex)
        {
            // endDate is moved to midnight at the start of the next day, so every lead from the
            // whole endDate passes the "<" test. startDate is used as given, time included. offset
            // and count turn the 1-based inclusive range into paging. For example, 21..40 gives
            // offset 20 and count 20.
            var args = new
            {
                leadId,
                vendorId,
                actionId,
                productId,
                startDate,
                endDate = endDate.HasValue ? (DateTime?)endDate.Value.Date.AddDays(1) : null,
                statuses = leadStatuses == null ? null : leadStatuses.Select(status => (int)status).ToArray(),
                offset = Math.Max(startIndex - 1, 0),
                count = Math.Max(endIndex - startIndex + 1, 0)
            };
            // The casts give types to parameters that may be null. A null filter, or a vendorId of
            // -1, drops that condition. A null statuses array means any status, but an empty array
            // matches no lead.
            const string Where = " WHERE (@leadId::integer IS NULL OR l.lead_id = @leadId::integer) AND (@vendorId = -1 OR l.vendor_id = @vendorId) " +
                "AND (@actionId::integer IS NULL OR l.action_id = @actionId::integer) AND (@productId::integer IS NULL OR l.product_id = @productId::integer) " +
                "AND (@startDate::timestamp IS NULL OR l.created >= @startDate::timestamp) AND (@endDate::timestamp IS NULL OR l.created < @endDate::timestamp) " +
                "AND (@statuses::integer[] IS NULL OR l.lead_status_id = ANY (@statuses::integer[]))";

            LeadDeployInformationCollection leads = new LeadDeployInformationCollection();
            // The count query runs the same filters on lead alone, before the page is read. It is
            // a separate statement from the page query.
            leads.TotalCount = Convert.ToInt32(DataAccess.ExecuteScalar("SELECT count(*) FROM lead l" + Where, args));
            // Leads are ordered newest first, with lead_id breaking ties so the pages are stable.
            leads.AddRange(DataAccess.Query(LeadSelect + Where + " ORDER BY l.created DESC, l.lead_id DESC OFFSET @offset LIMIT @count", args, ReadLeadDeployInformation));
            return leads;
        }

        /// <summary>
        /// The leads of the ids, by vendor.
        /// </summary>
        public LeadDeployInformationCollection GetLeadDeployInformation(IEnumerable<int> leadIds)
        {
            LeadDeployInformationCollection leads = new LeadDeployInformationCollection();
            // leadIds is enumerated once into an array parameter. The results are grouped by
            // vendor, then ordered by lead id.
            leads.AddRange(DataAccess.Query(LeadSelect + " WHERE l.lead_id = ANY (@ids) ORDER BY l.vendor_id, l.lead_id", new { ids = leadIds.ToArray() }, ReadLeadDeployInformation));
            return leads;
        }

        /// <summary>
        /// Builds one lead with whatever product, profile and login e-mail the LeadSelect row
        /// carries.
        /// </summary>
        private static LeadDeployInformation ReadLeadDeployInformation(IDataRecord r)
        {
            LeadDeployInformation information = new LeadDeployInformation
            {
                Lead = new Lead
                {
                    Id = r.Get<int>("lead_id"),
                    SiteId = r.Get<int>("site_id"),
                    ActionId = r.Get<int>("action_id"),
                    VendorId = r.Get<int>("vendor_id"),
                    ProductId = r.Get<int?>("product_id"),
                    PublicUserId = r.Get<int?>("public_user_id"),
                    LeadStatus = (LeadStatus)r.Get<int>("lead_status_id"),
                    Created = r.Get<DateTime>("created")
                }
            };
            // A lead without a product leaves Product unset. Only the id, site and name are
            // filled.
            if (information.Lead.ProductId.HasValue)
            {
                information.Product = new Product { Id = information.Lead.ProductId.Value, SiteId = information.Lead.SiteId, Name = r.Get<string>("product_name") };
            }

            // A profile is joined only through l.public_user_id, so a profile id implies the lead
            // has a public user and .Value is safe here. Enabled is set to true instead of being
            // read from a column.
            if (r.Get<int?>("public_user_profile_id").HasValue)
            {
                information.Profile = new PublicUserProfile
                {
                    Id = r.Get<int>("public_user_profile_id"),
                    PublicUserId = information.Lead.PublicUserId.Value,
                    FirstName = r.Get<string>("first_name"),
                    LastName = r.Get<string>("last_name"),
                    Address = r.Get<string>("address"),
                    City = r.Get<string>("city"),
                    PhoneNumber = r.Get<string>("phone_number"),
                    Enabled = true
                };
            }

            // The e-mail subquery also keys on l.public_user_id, so a non-null e-mail implies that
            // PublicUserId has a value.
            if (r.Get<string>("email") != null)
            {
                information.User = new PublicUserLogin { PublicUserId = information.Lead.PublicUserId.Value, SiteId = information.Lead.SiteId, Email = r.Get<string>("email") };
            }

            return information;
        }

        #endregion

        #region Lead deployment

        /// <summary>
        /// The site's deployment times, by weekday and time.
        /// </summary>
        public LeadDeployScheduleCollection GetLeadDeploySchedules(int siteId)
        {
            LeadDeployScheduleCollection schedules = new LeadDeployScheduleCollection();
            // weekday is stored as the DayOfWeek integer (0 is Sunday in .NET), and deploy_time is
            // kept as text.
            schedules.AddRange(DataAccess.Query(
                "SELECT lead_deploy_schedule_id, site_id, weekday, deploy_time, enabled FROM lead_deploy_schedule WHERE site_id = @siteId ORDER BY weekday, deploy_time",
                new { siteId },
                r => new LeadDeploySchedule
                {
                    Id = r.Get<int>("lead_deploy_schedule_id"),
                    SiteId = r.Get<int>("site_id"),
                    Weekday = (DayOfWeek)r.Get<int>("weekday"),
                    Time = r.Get<string>("deploy_time"),
                    Enabled = r.Get<bool>("enabled")
                }));
            return schedules;
        }

        /// <summary>
        /// Makes the site's deployment times those given.
        /// </summary>
        public void SaveLeadSchedules(LeadDeployScheduleCollection schedules, int siteId)
        {
            // The delete and the inserts share the scope, so the site's schedules are either
            // replaced as a whole or left as they were.
            using (TransactionScope scope = new TransactionScope())
            {
                DataAccess.Execute("DELETE FROM lead_deploy_schedule WHERE site_id = @siteId", new { siteId });
                foreach (LeadDeploySchedule schedule in schedules)
                {
                    // Each schedule gets a new id. The ids of the deleted rows no longer exist
                    // afterwards.
                    schedule.Id = (int)DataAccess.ExecuteScalar(
                        "INSERT INTO lead_deploy_schedule (site_id, weekday, deploy_time, enabled) VALUES (@siteId, @weekday, @Time, @Enabled) RETURNING lead_deploy_schedule_id",
                        new { siteId, weekday = (int)schedule.Weekday, schedule.Time, schedule.Enabled });
                }

                scope.Complete();
            }
        }

        /// <summary>
        /// The site's deployment e-mail, or null.
        /// </summary>
        public LeadDeployData GetLeadDeployData(int siteId)
        {
            // A missing row gives null. At most one row is expected per site, as
            // SaveLeadDeployData keeps it.
            return DataAccess.QuerySingle(
                "SELECT lead_deploy_data_id, site_id, from_name, from_email, subject, body, smtp_server FROM lead_deploy_data WHERE site_id = @siteId",
                new { siteId },
                r => new LeadDeployData
                {
                    Id = r.Get<int>("lead_deploy_data_id"),
                    SiteId = r.Get<int>("site_id"),
                    FromName = r.Get<string>("from_name"),
                    FromEmail = r.Get<string>("from_email"),
                    Subject = r.Get<string>("subject"),
                    Body = r.Get<string>("body"),
                    SmtpServer = r.Get<string>("smtp_server")
                });
        }

        /// <summary>
        /// Adds or updates the site's deployment e-mail (one a site).
        /// </summary>
        public void SaveLeadDeployData(LeadDeployData leadDeployData)
        {
            // ON CONFLICT (site_id) updates the site's existing row instead of adding one, which
            // needs a unique index on site_id. RETURNING yields the row's id either way, so Id is
            // set for inserts and updates alike. The entity's own Id is not used in the SQL.
            leadDeployData.Id = (int)DataAccess.ExecuteScalar(
                "INSERT INTO lead_deploy_data (site_id, from_name, from_email, subject, body, smtp_server) VALUES (@SiteId, @FromName, @FromEmail, @Subject, @Body, @SmtpServer) " +
                "ON CONFLICT (site_id) DO UPDATE SET from_name = EXCLUDED.from_name, from_email = EXCLUDED.from_email, subject = EXCLUDED.subject, body = EXCLUDED.body, " +
                "smtp_server = EXCLUDED.smtp_server RETURNING lead_deploy_data_id",
                leadDeployData);
        }

        #endregion

        /// <summary>
        /// The site's actions (lead types, and the clickthroughs that a product's actions tab lists beside them), each with its settings
        /// on the content (ActionContent null where it has none).
        /// </summary>
        public ActionContentInformationCollection GetActionContentInformation(int siteId, ContentType contentType, int contentId)
        {
            ActionContentInformationCollection information = new ActionContentInformationCollection();
            // The content's conditions sit in the LEFT JOIN's ON clause and not in WHERE, so every
            // action of the site appears, of any type, with null action_content columns where the
            // content has no setting. Actions without a setting sort as order 0, then by title.
            // action_content's enabled is aliased content_enabled so it does not clash with the
            // action's enabled column.
            information.AddRange(DataAccess.Query(
                "SELECT a.action_id, a.site_id, a.action_type_id, a.action_name, a.title, a.landing_page_id, a.alternate_link_text, a.enabled, " +
                "ac.action_content_id, ac.content_type_id, ac.content_id, ac.default_action, ac.sort_order, ac.enabled AS content_enabled FROM action a " +
                "LEFT JOIN action_content ac ON ac.action_id = a.action_id AND ac.content_type_id = @contentType AND ac.content_id = @contentId " +
                "WHERE a.site_id = @siteId ORDER BY coalesce(ac.sort_order, 0), a.title",
                new { siteId, contentType = (int)contentType, contentId },
                r => new ActionContentInformation
                {
                    Action = ReadAction(r),
                    ActionContent = r.Get<int?>("action_content_id").HasValue ? ReadActionContent(r) : null
                }));
            return information;
        }

        /// <summary>
        /// Makes the content's lead type settings those of the list (a setting whose ActionContent is null is removed).
        /// </summary>
        public void SaveActionContents(ContentType contentType, int contentId, ActionContentInformationCollection information)
        {
            // The content's settings are deleted before the new ones are inserted, with no
            // transaction scope here. Entries whose ActionContent is null are not re-inserted,
            // which is how a setting is removed.
            DataAccess.Execute("DELETE FROM action_content WHERE content_type_id = @contentType AND content_id = @contentId", new { contentType = (int)contentType, contentId });
            foreach (ActionContent actionContent in information.Where(i => i.ActionContent != null).Select(i => i.ActionContent))
            {
                // The entity's content keys are overwritten with the arguments, and its Id is
                // replaced by the new row's, so the caller sees exactly what was stored.
                actionContent.ContentType = contentType;
                actionContent.ContentId = contentId;
                actionContent.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO action_content (action_id, content_type_id, content_id, default_action, sort_order, enabled) " +
                    "VALUES (@ActionId, @contentType, @contentId, @DefaultAction, @SortOrder, @Enabled) RETURNING action_content_id",
                    new { actionContent.ActionId, contentType = (int)contentType, contentId, actionContent.DefaultAction, actionContent.SortOrder, actionContent.Enabled });
            }
        }

        private static ActionContent ReadActionContent(IDataRecord record)
        {
            // Enabled is read from the content_enabled alias, which only the
            // GetActionContentInformation query supplies.
            return new ActionContent
            {
                Id = record.Get<int>("action_content_id"),
                ActionId = record.Get<int>("action_id"),
                ContentType = (ContentType)record.Get<int>("content_type_id"),
                ContentId = record.Get<int>("content_id"),
                DefaultAction = record.Get<bool>("default_action"),
                SortOrder = record.Get<int>("sort_order"),
                Enabled = record.Get<bool>("content_enabled")
            };
        }

        /// <summary>
        /// The vendor's leads recorded between the two days (both included).
        /// </summary>
        public LeadCollection GetLeadListByVendorAndDateRange(int vendorId, DateTime fromDate, DateTime toDate)
        {
            LeadCollection leads = new LeadCollection();
            // Both days are cut to midnight, and toDate is pushed to the next day. When fromDate
            // and toDate fall on the same day, this covers exactly that whole day. Only the Lead
            // part of each LeadSelect row is kept.
            leads.AddRange(DataAccess.Query(
                LeadSelect + " WHERE l.vendor_id = @vendorId AND l.created >= @fromDate AND l.created < @toDate ORDER BY l.created",
                new { vendorId, fromDate = fromDate.Date, toDate = toDate.Date.AddDays(1) },
                r => ReadLeadDeployInformation(r).Lead));
            return leads;
        }

        public void DeleteLeadForm(int leadFormId)
        {
            // Removes the form row by id only.
            DataAccess.Execute("DELETE FROM lead_form WHERE lead_form_id = @leadFormId", new { leadFormId });
        }

        /// <summary>
        /// The site's actions (lead and clickthrough types) by title.
        /// </summary>
        public ActionCollection GetActionsForSite(int siteId)
        {
            ActionCollection actions = new ActionCollection();
            // action_id breaks ties between equal titles so the order is stable.
            actions.AddRange(DataAccess.Query(ActionColumns + " WHERE site_id = @siteId ORDER BY title, action_id", new { siteId }, ReadAction));
            return actions;
        }

        #region Products

        /// <summary>
        /// Includes the FROM clause, so callers append only a WHERE clause and an ordering.
        /// </summary>
        private const string ActionUrlColumns = "SELECT action_url_id, action_id, content_type_id, content_id, url, new_window, enabled FROM action_url";

        /// <summary>
        /// The content's own settings of actions.
        /// </summary>
        public ActionContentCollection GetActionContents(ContentType contentType, int contentId)
        {
            ActionContentCollection actionContents = new ActionContentCollection();
            // Only the content's own rows are returned, ordered as they are stored, with no
            // entries for actions that have no setting.
            actionContents.AddRange(DataAccess.Query(
                "SELECT action_content_id, action_id, content_type_id, content_id, enabled, default_action, sort_order FROM action_content " +
                "WHERE content_type_id = @contentType AND content_id = @contentId ORDER BY sort_order, action_content_id",
                new { contentType = (int)contentType, contentId },
                r => new ActionContent
                {
                    Id = r.Get<int>("action_content_id"),
                    ActionId = r.Get<int>("action_id"),
                    ContentType = (ContentType)r.Get<int>("content_type_id"),
                    ContentId = r.Get<int>("content_id"),
                    Enabled = r.Get<bool>("enabled"),
                    DefaultAction = r.Get<bool>("default_action"),
                    SortOrder = r.Get<int>("sort_order")
                }));
            return actionContents;
        }

        /// <summary>
        /// The site's clickthrough actions, each with the URLs (and their locations) that the content gives it.
        /// </summary>
        public ContentActionUrlInformationCollection GetContentActionUrlInformationList(int siteId, ContentType contentType, int contentId)
        {
            ContentActionUrlInformationCollection actions = new ContentActionUrlInformationCollection();
            // Every clickthrough action of the site is listed, including those without URLs for
            // this content.
            actions.AddRange(this.GetActionsBySiteIdActionType(siteId, ActionType.Clickthrough).Select(a => new ContentActionUrlInformation { Action = a }));
            // One LocationService serves all the lookups below. The method runs one URL query per
            // action and one location call per URL.
            LocationService locationService = new LocationService();
            foreach (ContentActionUrlInformation action in actions)
            {
                action.ActionUrlInformationList.AddRange(DataAccess.Query(
                    ActionUrlColumns + " WHERE action_id = @actionId AND content_type_id = @contentType AND content_id = @contentId ORDER BY action_url_id",
                    new { actionId = action.Action.Id, contentType = (int)contentType, contentId },
                    r => new ActionUrlInformation { ActionUrl = ReadActionUrl(r) }));
                foreach (ActionUrlInformation url in action.ActionUrlInformationList)
                {
                    // Locations are keyed by ContentType.ActionUrl and the URL's id.
                    url.UpdatedLocations.AddRange(locationService.GetContentLocations(ContentType.ActionUrl, url.ActionUrl.Id));
                }
            }

            return actions;
        }

        /// <summary>
        /// Adds (Id 0 or below; Id is set to the new row's) or updates the action URL.
        /// </summary>
        public void SaveActionUrl(ActionUrl actionUrl)
        {
            // A null Url is stored as an empty string.
            var args = new { actionUrl.Id, actionUrl.ActionId, actionUrl.ContentTypeId, actionUrl.ContentId, url = actionUrl.Url ?? string.Empty, actionUrl.NewWindow, actionUrl.Enabled };
            // Any Id of 0 or below inserts a row, and the new id is written back.
            if (actionUrl.Id > 0)
            {
                DataAccess.Execute(
                    "UPDATE action_url SET action_id = @ActionId, content_type_id = @ContentTypeId, content_id = @ContentId, url = @url, new_window = @NewWindow, " +
                    "enabled = @Enabled WHERE action_url_id = @Id",
                    args);
            }
            else
            {
                // A new row is always stored enabled, whatever actionUrl.Enabled holds, and the
                // entity's Enabled is left as it was.
                actionUrl.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO action_url (action_id, content_type_id, content_id, url, new_window, enabled) VALUES (@ActionId, @ContentTypeId, @ContentId, @url, " +
                    "@NewWindow, TRUE) RETURNING action_url_id",
                    args);
            }
        }

        /// <summary>
        /// ReadActionUrl needs exactly the columns of ActionUrlColumns.
        /// </summary>
        private static ActionUrl ReadActionUrl(IDataRecord record)
        {
            return new ActionUrl
            {
                Id = record.Get<int>("action_url_id"),
                ActionId = record.Get<int>("action_id"),
                ContentTypeId = record.Get<int>("content_type_id"),
                ContentId = record.Get<int>("content_id"),
                Url = record.Get<string>("url"),
                NewWindow = record.Get<bool>("new_window"),
                Enabled = record.Get<bool>("enabled")
            };
        }

        #endregion
    }
}
