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
        CompanyDepartmentEmail = 5,

        // A vendor contact's kind (contact.contact_type_id: GeneralVendorContact or SalesVendorContact) and the kinds of its
        // addresses, e-mails, phones and websites; Business and Email are the names that the vendor pages give the values above.
        Business = CompanyAddress,
        Email = MainEmail,
        Phones = 6,
        SupportPhone = 7,
        General = 8,
        WebSite = 9,
        Website = WebSite,
        SalesWebsite = 10,
        ManufacturerWebsite = 11,
        TwitterWebsite = 12,
        FacebookWebsite = 13,
        GeneralVendorContact = 14,
        SalesVendorContact = 15,
        BlogWebsite = 16,
        Default = 17
    }
}
