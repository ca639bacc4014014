namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// What a segment rule looks at (segment_field.segment_field_type_id): the user's location (its conditions are regions),
    /// a field of the user's profile (the site's registration form), or a field of the site's other forms.
    /// </summary>
    public enum SegmentFieldType
    {
        Location = 1,
        Profile = 2,
        Dynamic = 3
    }
}
