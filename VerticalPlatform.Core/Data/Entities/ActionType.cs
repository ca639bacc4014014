namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// Kinds of actions (lead types, clickthrough types); the value is action.action_type_id.
    /// </summary>
    public enum ActionType
    {
        /// <summary>
        /// Only 1 to 5 are distinct values; every other name here is an alias, so two names cannot
        /// be told apart by value.
        /// </summary>
        Lead = 1,
        LeadType = Lead,
        Leads = Lead,
        Clickthrough = 2,
        ClickThrough = Clickthrough,
        DirectClickthrough = 3,
        LeadResponse = 4,
        CollectCustomerInformation = 5,

        // The lead types that a vendor's office set-up and its settings templates' action locations list.
        Submission = Lead,
        Display = Lead,
        LeadGeneration = Lead,

        // Product uploads: a clickthrough action, whose template columns add its URL and window.
        External = Clickthrough
    }
}
