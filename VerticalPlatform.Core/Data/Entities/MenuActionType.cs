namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// The actions of a site's navigation menu; the value is menu_action.menu_action_type_id.
    /// </summary>
    public enum MenuActionType
    {
        Google = 1,
        LinkedIn = 2,
        Facebook = 3,
        Twitter = 4
    }
}
