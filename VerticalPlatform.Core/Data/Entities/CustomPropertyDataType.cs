namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// Data types of custom properties; EnumHelper.GetCustomPropertyDataType gives the value kept in custom_property.property_data_type.
    /// </summary>
    public enum CustomPropertyDataType
    {
        TextType = 1,
        NumberType = 2,
        DateType = 3,
        RatingType = 4,
        Rating = 5,
        RatingsControl = 6,
        Dropdown = 7
    }
}
