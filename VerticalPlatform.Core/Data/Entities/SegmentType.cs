namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// Kinds of bulk email segments (segment.segment_type_id): a dynamic segment selects the public users by its rules, an
    /// e-mail list or file upload segment holds its addresses. The pages name each kind in several ways; each group is one value.
    /// </summary>
    public enum SegmentType
    {
        Dynamic = 1,
        UserDefined = Dynamic,
        Query = Dynamic,
        Expression = Dynamic,
        EmailList = 2,
        Static = EmailList,
        ConstantContact = EmailList,
        Paste = EmailList,
        Inclusion = EmailList,
        FileUpload = 3,
        StaticTemplate = FileUpload,
        ICONTACT = FileUpload,
        CVS = FileUpload,
        Exclusion = FileUpload
    }
}
