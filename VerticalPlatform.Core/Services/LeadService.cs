using System.Data;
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
                LeadFormColumns + " WHERE action_id = @leadTypeId AND content_type_id = @contentTypeId AND content_id = @contentId AND for_logged_in_user = @forLoggedInUser",
                new { leadTypeId, contentTypeId = (int)contentType, contentId, forLoggedInUser },
                ReadLeadForm);
        }

        private const string LeadFormColumns =
            "SELECT lead_form_id, site_id, action_id, content_type_id, content_id, for_logged_in_user, title, thank_msg, email_subject, email_body, definition, enabled FROM lead_form";

        /// <summary>
        /// The lead form, or null.
        /// </summary>
        public LeadForm GetLeadForm(int leadFormId)
        {
            return DataAccess.QuerySingle(LeadFormColumns + " WHERE lead_form_id = @leadFormId", new { leadFormId }, ReadLeadForm);
        }

        /// <summary>
        /// The application's lead form (of no site) for logged-in users or not, or null.
        /// </summary>
        public LeadForm GetApplicationLeadForm(bool isForLoggedInUser)
        {
            return DataAccess.QuerySingle(
                LeadFormColumns + " WHERE site_id IS NULL AND action_id IS NULL AND for_logged_in_user = @isForLoggedInUser ORDER BY lead_form_id LIMIT 1",
                new { isForLoggedInUser },
                ReadLeadForm);
        }

        /// <summary>
        /// Adds the lead form (its Id is set) or updates it.
        /// </summary>
        public void SaveLeadForm(LeadForm leadForm)
        {
            object args = new
            {
                leadForm.Id,
                leadForm.SiteId,
                leadForm.ActionId,
                leadForm.ContentTypeId,
                leadForm.ContentId,
                leadForm.IsForLoggedInUser,
                leadForm.Title,
                leadForm.ThankMsg,
                leadForm.EmailSubject,
                leadForm.EmailBody,
                leadForm.Definition,
                leadForm.Enabled
            };
            if (leadForm.Id > 0)
            {
                DataAccess.Execute(
                    "UPDATE lead_form SET site_id = @SiteId, action_id = @ActionId, content_type_id = @ContentTypeId, content_id = @ContentId, " +
                    "for_logged_in_user = @IsForLoggedInUser, title = @Title, thank_msg = @ThankMsg, email_subject = @EmailSubject, email_body = @EmailBody, " +
                    "definition = @Definition, enabled = @Enabled WHERE lead_form_id = @Id",
                    args);
            }
            else
            {
                leadForm.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO lead_form (site_id, action_id, content_type_id, content_id, for_logged_in_user, title, thank_msg, email_subject, email_body, definition, enabled) " +
                    "VALUES (@SiteId, @ActionId, @ContentTypeId, @ContentId, @IsForLoggedInUser, @Title, @ThankMsg, @EmailSubject, @EmailBody, @Definition, @Enabled) " +
                    "RETURNING lead_form_id",
                    args);
            }
        }

        public void DeleteLeadForm(int leadFormId)
        {
            DataAccess.Execute("DELETE FROM lead_form WHERE lead_form_id = @leadFormId", new { leadFormId });
        }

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
                ThankMsg = r.Get<string>("thank_msg"),
                EmailSubject = r.Get<string>("email_subject"),
                EmailBody = r.Get<string>("email_body"),
                Definition = r.Get<string>("definition"),
                Enabled = r.Get<bool>("enabled")
            };
        }

        #region Products (J19)

        /// <summary>
        /// The site's actions, each with the content's own setting of it (null where the content has none), in the content's order.
        /// </summary>
        public ActionContentInformationCollection GetActionContentInformation(int siteId, ContentType contentType, int contentId)
        {
            ActionContentInformationCollection actions = new ActionContentInformationCollection();
            actions.AddRange(DataAccess.Query(
                "SELECT a.action_id, a.site_id, a.action_type_id, a.action_name, a.title, a.landing_page_id, a.alternate_link_text, a.enabled, " +
                "ac.action_content_id, ac.enabled AS content_enabled, ac.default_action, ac.sort_order FROM action a LEFT JOIN action_content ac " +
                "ON ac.action_id = a.action_id AND ac.content_type_id = @contentType AND ac.content_id = @contentId WHERE a.site_id = @siteId " +
                "ORDER BY ac.sort_order NULLS LAST, a.title, a.action_id",
                new { siteId, contentType = (int)contentType, contentId },
                r => new ActionContentInformation
                {
                    Action = ReadAction(r),
                    ActionContent = r.Get<int?>("action_content_id") == null ? null : new ActionContent
                    {
                        Id = r.Get<int>("action_content_id"),
                        ActionId = r.Get<int>("action_id"),
                        ContentType = contentType,
                        ContentId = contentId,
                        Enabled = r.Get<bool>("content_enabled"),
                        DefaultAction = r.Get<bool>("default_action"),
                        SortOrder = r.Get<int>("sort_order")
                    }
                }));
            return actions;
        }

        #endregion

        /// <summary>
        /// The site's actions (lead and clickthrough types) by title.
        /// </summary>
        public ActionCollection GetActionsForSite(int siteId)
        {
            ActionCollection actions = new ActionCollection();
            actions.AddRange(DataAccess.Query(ActionColumns + " WHERE site_id = @siteId ORDER BY title, action_id", new { siteId }, ReadAction));
            return actions;
        }
    }
}
