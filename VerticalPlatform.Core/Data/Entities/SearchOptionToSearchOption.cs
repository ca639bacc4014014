namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A link from a parent search option (of the parent group) to a child option (table search_option_to_search_option).
    /// </summary>
    public class SearchOptionToSearchOption
    {
        public int Id { get; set; }

        public int ParentSearchOptionId { get; set; }

        public int ChildSearchOptionId { get; set; }
    }
}
