namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// Kinds of lead actions (table action).
    /// </summary>
    public enum ActionType
    {
        Clickthrough,
        CollectCustomerInformation
    }
}
