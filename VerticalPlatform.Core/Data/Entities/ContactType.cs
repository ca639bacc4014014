namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// The kind of an e-mail, address or phone (contact_type_id).
    /// </summary>
    public enum ContactType
    {
        CompanyAddress = 1,
        HomePhone = 2,
        MainEmail = 3,
        Work = 4,
        CompanyDepartmentEmail = 5
    }
}
