namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// Kinds of bulk email segments.
    /// </summary>
    public enum SegmentType
    {
        CVS = 1,
        ConstantContact = 2,
        Dynamic = 3,
        EmailList = 4,
        Exclusion = 5,
        Expression = 6,
        FileUpload = 7,
        ICONTACT = 8,
        Inclusion = 9,
        MergeSuppression = 10,
        Paste = 11,
        Query = 12,
        Static = 13,
        StaticTemplate = 14,
        UserDefined = 15
    }
}
