namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// Content types; the value is a content type id. Holds the members that the joined files name; Article is 16 (main's value).
    /// The content picker's SQL (ArticleResultsBuilder) joins content_to_content rows of type 16 on article.article_type_id for
    /// cross-posted articles, where associations of article types are kept as ArticleType (40): the content picker is to
    /// compare with ArticleType's id. The form field designer (Field.aspx) is reached with the names of its callers (LeadField, LeadForm,
    /// Registration, ReviewFormField) and tells its cases apart by the names of its own switch: each pair is one value.
    /// The search relevance list names Products, ProductTabs and SearchGroups what its dialog names Product, Specification and SearchGroup.
    /// A review type's form is designed under ExpertReviewStandardField (Navigation) and cloned under ReviewType: one value.
    /// </summary>
    public enum ContentType
    {
        /// <summary>
        /// Many names below alias another member's value; such names cannot be separate cases of
        /// one switch, and ToString may give either name.
        /// </summary>
        Product = 1,
        ExpertReviewStandardField = 2,
        Site = 3,
        Home = 4,
        Category = 5,
        Vendor = 6,
        Page = 7,
        Specification = 8,
        CompletenessFactor = 9,
        ProductCompressionGroup = 10,
        LeadType = 11,
        LeadField = LeadType,
        LeadForm = LeadType,
        RegistrationPageFields = 12,
        Registration = RegistrationPageFields,
        ReviewPageFields = 13,
        ReviewFormField = ReviewPageFields,
        Mailinglist = 14,
        Article = 16,
        News = 17,
        ShortArticle = 18,
        Blog = 19,
        Event = 20,
        Html = 21,
        Link = 22,
        Media = 23,
        File = 24,
        Image = 25,
        VendorListResults = 26,
        Slide = 27,
        Post = 28,
        Review = 29,
        Editorial = 30,
        /// <summary>
        /// BulkEmailCampaignContent and TemplateContent refer ahead to Campaign (81); C# allows
        /// this as long as no reference is circular.
        /// </summary>
        BulkEmailCampaignContent = Campaign,
        CampaignType = 95,
        CmpContentPane = CampaignType,
        TemplateContent = Campaign,
        StandardContent = CampaignType,
        /// <summary>
        /// None is Unknown's 0, the value of an unset ContentType.
        /// </summary>
        None = Unknown,
        ArticleGallery = 104,
        PressRelease = 105,
        MemberArticle = 106,
        ExpertOpinion = 107,
        ContentPage = 108,
        /// <summary>
        /// Members are not in numeric order; a new member given a value already in use becomes an
        /// alias without any compiler warning.
        /// </summary>
        Date = 96,
        HyperLink = 97,
        Number = 98,
        Asset = 31,
        Unknown = 0,
        ArticleType = 40,
        Articles = Article,
        Authors = 42,
        Collection = 43,
        ForumThread = 44,
        ForumTopic = 45,
        Content = 47,
        Tag = 48,
        ContentList = 49,
        ContentCategory = 50,
        SubCategory = 51,
        ProductReview = 52,
        Library = 53,
        Subscription = 54,
        Brand = 55,
        Template = 57,
        VerityResult = 58,
        VerityField = 59,
        HomePage = 60,
        /// <summary>
        /// ReviewType is 2, ExpertReviewStandardField, not a value of its own.
        /// </summary>
        ReviewType = ExpertReviewStandardField,
        ArticleAuthor = 62,
        Catalog = 15,
        FixedGuidedBrowse = 63,
        GuidedBrowse = 64,
        Instruction = 65,
        Manual = 66,
        ProductProperty = 67,
        Resource = 68,
        SearchGroup = 69,
        SearchOption = 70,
        SpecificationType = 71,
        Text = 72,
        /// <summary>
        /// These three are 73, 74 and 75, distinct from Specification (8) and SearchGroup (69).
        /// </summary>
        Product_Specifications = 73,
        Product_Search_Groups = 74,
        Product_Properties = 75,
        /// <summary>
        /// Products is 1, ProductTabs 8 and SearchGroups 69.
        /// </summary>
        Products = Product,
        ProductTabs = Specification,
        SearchGroups = SearchGroup,
        Web = 80,
        Campaign = 81,
        Exhibition = 82,
        ExhibitionCategory = 83,
        ExhibitionVendorSpecial = 84,
        SubSite = 85,
        Author = Authors,
        Password = 90,
        GalleryPhoto = 91,
        ContentSelectionsAllContentTypes = 92,
        SelectedItem = 93,
        Catalogues = Catalog,

        // The vendors' area: VendorInfoModel and VendorTopTenContent name the vendor, product, article and campaign types
        // Vendors, Products, Articles and BulkEmails (the same values); a vendor contact's and a settings template's locations, a
        // price group's.
        Vendors = Vendor,
        BulkEmails = Campaign,
        Contact = 100,
        VendorSettingsTemplate = 101,
        VendorPage = VendorSettingsTemplate,
        VendorCurrencyLocation = 102,
        Solution = 103,

        // The pages' web services: FormService names the user (registration) fields and the lead form's fields User and
        // Affiliate; the autocompletes name the tags, campaigns and compression groups ContentTag, CampaignFolder and ProductCompression.
        User = RegistrationPageFields,
        Affiliate = LeadType,
        ContentTag = Tag,
        CampaignFolder = Campaign,
        ProductCompression = ProductCompressionGroup,
        BonusAddOn = 400,

        // Products: the contents that a product's tabs keep beside it. A vendor settings template and the locations of its
        // currencies are named VendorSettings and VendorSettingsTemplateCurrency by the product's action and price dialogs.
        Model = 300,
        ProductVendorPrice = 301,
        ProductUrl = 302,
        ActionUrl = 303,
        ClickthroughUrl = 304,
        ContentLeadActionLocation = 305,
        /// <summary>
        /// ContentProductDetails is Product's 1, not 306 as its neighbours' numbering suggests.
        /// </summary>
        ContentProductDetails = Product,
        FeaturedProduct = 307,
        PageToContent = 308,
        Coupon = 309,
        ProductLabel = 310,
        Attribute = 311,
        VendorSettings = VendorSettingsTemplate,
        /// <summary>
        /// VendorSettings is 101 and VendorSettingsTemplateCurrency is 102.
        /// </summary>
        VendorSettingsTemplateCurrency = VendorCurrencyLocation,

        // The content associations: the lead action locations dialog names the type of an action location's locations
        // ContentLocation, and the product tab opens it and saves the product's action locations as ContentProductDetails, which the
        // product is loaded with as Product: each pair is one value.
        ContentLocation = ContentLeadActionLocation,

        // Module instance settings: the media folders that a product list module filters its products by automatically
        // (ProductListSettings).
        VideoFolder = 109,
        ImageFolder = 110
    }
}
