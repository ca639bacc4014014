using System.Data;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using System.Linq;
using VerticalPlatform.Core.Data.CompositeEntities;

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

        #region Products (J19)

        private const string ActionUrlColumns = "SELECT action_url_id, action_id, content_type_id, content_id, url, new_window, enabled FROM action_url";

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

        /// <summary>
        /// The content's own settings of actions.
        /// </summary>
        public ActionContentCollection GetActionContents(ContentType contentType, int contentId)
        {
            ActionContentCollection actionContents = new ActionContentCollection();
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
            actions.AddRange(this.GetActionsBySiteIdActionType(siteId, ActionType.Clickthrough).Select(a => new ContentActionUrlInformation { Action = a }));
            LocationService locationService = new LocationService();
            foreach (ContentActionUrlInformation action in actions)
            {
                action.ActionUrlInformationList.AddRange(DataAccess.Query(
                    ActionUrlColumns + " WHERE action_id = @actionId AND content_type_id = @contentType AND content_id = @contentId ORDER BY action_url_id",
                    new { actionId = action.Action.Id, contentType = (int)contentType, contentId },
                    r => new ActionUrlInformation { ActionUrl = ReadActionUrl(r) }));
                foreach (ActionUrlInformation url in action.ActionUrlInformationList)
                {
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
            var args = new { actionUrl.Id, actionUrl.ActionId, actionUrl.ContentTypeId, actionUrl.ContentId, url = actionUrl.Url ?? string.Empty, actionUrl.NewWindow, actionUrl.Enabled };
            if (actionUrl.Id > 0)
            {
                DataAccess.Execute(
                    "UPDATE action_url SET action_id = @ActionId, content_type_id = @ContentTypeId, content_id = @ContentId, url = @url, new_window = @NewWindow, " +
                    "enabled = @Enabled WHERE action_url_id = @Id",
                    args);
            }
            else
            {
                actionUrl.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO action_url (action_id, content_type_id, content_id, url, new_window, enabled) VALUES (@ActionId, @ContentTypeId, @ContentId, @url, " +
                    "@NewWindow, TRUE) RETURNING action_url_id",
                    args);
            }
        }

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
