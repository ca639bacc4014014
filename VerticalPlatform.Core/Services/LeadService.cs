using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Services
{
    /// <summary>
    /// Lead actions and lead forms.
    /// </summary>
    public class LeadService
    {
        /// <summary>
        /// The site's enabled actions of the kind, by name.
        /// </summary>
        public ActionCollection GetActionsBySiteIdActionType(int siteId, ActionType actionType)
        {
            ActionCollection actions = new ActionCollection();
            actions.AddRange(DataAccess.Query(
                "SELECT action_id, site_id, action_name, action_title, action_type_id, enabled FROM action " +
                "WHERE site_id = @siteId AND action_type_id = @actionType AND enabled ORDER BY action_name",
                new { siteId, actionType = (int)actionType },
                r => new Action
                {
                    Id = r.Get<int>("action_id"),
                    SiteId = r.Get<int>("site_id"),
                    Name = r.Get<string>("action_name"),
                    Title = r.Get<string>("action_title") ?? r.Get<string>("action_name"),
                    ActionType = (ActionType)r.Get<int>("action_type_id"),
                    Enabled = r.Get<bool>("enabled")
                }));
            return actions;
        }
    }
}
