using System.Data;
using System.Linq;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Services
{
    /// <summary>
    /// Leads and the actions (lead types, clickthrough types) of a site.
    /// </summary>
    public class LeadService
    {
        private const string ActionColumns = "SELECT action_id, site_id, action_type_id, action_name, title, landing_page_id, alternate_link_text, enabled FROM action";

        public ActionCollection GetActionsBySiteIdActionType(int siteId, ActionType actionType)
        {
            ActionCollection actions = new ActionCollection();
            actions.AddRange(DataAccess.Query(
                ActionColumns + " WHERE site_id = @siteId AND action_type_id = @actionTypeId ORDER BY title",
                new { siteId, actionTypeId = (int)actionType },
                ReadAction));
            return actions;
        }

        public Action GetActionByActionId(int actionId)
        {
            return DataAccess.QuerySingle(ActionColumns + " WHERE action_id = @actionId", new { actionId }, ReadAction);
        }

        public void SaveAction(Action action)
        {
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
            if (action.Id > 0)
            {
                DataAccess.Execute(
                    "UPDATE action SET action_name = @Name, title = @Title, landing_page_id = @LandingPageId, alternate_link_text = @AlternateLinkText, enabled = @Enabled " +
                    "WHERE action_id = @Id",
                    args);
            }
            else
            {
                action.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO action (site_id, action_type_id, action_name, title, landing_page_id, alternate_link_text, enabled) " +
                    "VALUES (@SiteId, @actionTypeId, @Name, @Title, @LandingPageId, @AlternateLinkText, @Enabled) RETURNING action_id",
                    args);
            }
        }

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
            return this.GetActionByActionId(actionId);
        }

        /// <summary>
        /// The lead form of the lead type for the content (for logged-in users or not), or null.
        /// </summary>
        public LeadForm GetLeadForm(int leadTypeId, ContentType contentType, int contentId, bool forLoggedInUser)
        {
            return DataAccess.QuerySingle(
                "SELECT lead_form_id, action_id, content_type_id, content_id, for_logged_in_user, title, thank_msg, email_subject, email_body, enabled FROM lead_form " +
                "WHERE action_id = @leadTypeId AND content_type_id = @contentTypeId AND content_id = @contentId AND for_logged_in_user = @forLoggedInUser",
                new { leadTypeId, contentTypeId = (int)contentType, contentId, forLoggedInUser },
                r => new LeadForm
                {
                    Id = r.Get<int>("lead_form_id"),
                    ActionId = r.Get<int>("action_id"),
                    ContentType = (ContentType)r.Get<int>("content_type_id"),
                    ContentId = r.Get<int>("content_id"),
                    ForLoggedInUser = r.Get<bool>("for_logged_in_user"),
                    Title = r.Get<string>("title"),
                    ThankMsg = r.Get<string>("thank_msg"),
                    EmailSubject = r.Get<string>("email_subject"),
                    EmailBody = r.Get<string>("email_body"),
                    Enabled = r.Get<bool>("enabled")
                });
        }

        /// <summary>
        /// The site's lead types, each with its settings on the content (ActionContent null where it has none).
        /// </summary>
        public ActionContentInformationCollection GetActionContentInformation(int siteId, ContentType contentType, int contentId)
        {
            ActionContentInformationCollection information = new ActionContentInformationCollection();
            information.AddRange(DataAccess.Query(
                "SELECT a.action_id, a.site_id, a.action_type_id, a.action_name, a.title, a.landing_page_id, a.alternate_link_text, a.enabled, " +
                "ac.action_content_id, ac.content_type_id, ac.content_id, ac.default_action, ac.sort_order, ac.enabled AS content_enabled FROM action a " +
                "LEFT JOIN action_content ac ON ac.action_id = a.action_id AND ac.content_type_id = @contentType AND ac.content_id = @contentId " +
                "WHERE a.site_id = @siteId AND a.action_type_id = @lead ORDER BY coalesce(ac.sort_order, 0), a.title",
                new { siteId, contentType = (int)contentType, contentId, lead = (int)ActionType.Lead },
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
            DataAccess.Execute("DELETE FROM action_content WHERE content_type_id = @contentType AND content_id = @contentId", new { contentType = (int)contentType, contentId });
            foreach (ActionContent actionContent in information.Where(i => i.ActionContent != null).Select(i => i.ActionContent))
            {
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
        public LeadCollection GetLeadListByVendorAndDateRange(int vendorId, System.DateTime fromDate, System.DateTime toDate)
        {
            LeadCollection leads = new LeadCollection();
            leads.AddRange(DataAccess.Query(
                "SELECT lead_id, site_id, action_id, content_type_id, content_id, vendor_id, created FROM lead WHERE vendor_id = @vendorId " +
                "AND created >= @fromDate AND created < @toDate ORDER BY created",
                new { vendorId, fromDate = fromDate.Date, toDate = toDate.Date.AddDays(1) },
                r => new Lead
                {
                    Id = r.Get<int>("lead_id"),
                    SiteId = r.Get<int>("site_id"),
                    ActionId = r.Get<int>("action_id"),
                    ContentType = (ContentType)r.Get<int>("content_type_id"),
                    ContentId = r.Get<int>("content_id"),
                    VendorId = r.Get<int?>("vendor_id"),
                    Created = r.Get<System.DateTime>("created")
                }));
            return leads;
        }
    }
}
