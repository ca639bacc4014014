namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// Product properties that count for a product's completeness, beside specifications and articles.
    /// </summary>
    public enum CompletenessFactor
    {
        Images = 1,
        InstructionSet = 2
    }
}
