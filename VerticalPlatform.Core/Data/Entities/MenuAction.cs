namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// An action of a site's navigation menu (table menu_action).
    /// </summary>
    public class MenuAction
    {
        public int Id { get; set; }

        public int SiteId { get; set; }

        public MenuActionType MenuActionType { get; set; }

        public string MenuActionText { get; set; }

        public string MenuActionCustomCss { get; set; }

        public bool Enabled { get; set; }
    }
}
