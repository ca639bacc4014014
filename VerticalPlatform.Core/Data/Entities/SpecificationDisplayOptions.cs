namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// The bits of a specification's display options (Specification.DisplayOptions): where it is shown.
    /// </summary>
    public static class SpecificationDisplayOptions
    {
        public const int VerticalDescriptionMatrix = 1;

        public const int LeadForm = 2;

        public const int ServicesList = 4;

        public const int VendorCard = 8;
    }
}
