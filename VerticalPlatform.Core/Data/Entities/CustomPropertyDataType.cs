namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// Data types of custom properties (EnumHelper.GetCustomPropertyDataType gives the stored name).
    /// </summary>
    public enum CustomPropertyDataType
    {
        TextType,
        NumberType,
        DateType,
        RatingType,
        Rating,
        RatingsControl
    }
}
