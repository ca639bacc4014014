using System.Data;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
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
    }
}
