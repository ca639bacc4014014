/*
 * Holds a vendor's edit state as settable properties with no logic of its own. Every collection
 * and id list starts empty, so code can add to it at once. The single entities and the three
 * summaries start null, and each flag starts false. Because the class is [Serializable], binary
 * serialization of it fails unless every type it holds is serializable as well.
 */
using System;
using System.Collections.Generic;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Collections.ParameterCollections;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.CompositeEntities
{
    /// <summary>
    /// Everything that the tabs of a vendor show and edit (VendorInfo.aspx), kept in the session until the vendor is saved; a new
    /// vendor has no Vendor until its first tab is saved.
    /// </summary>
    [Serializable]
    public class VendorTabInformation
    {
        /// <summary>
        /// Null by default: unlike the collections below, it is not created here, so code that
        /// reads it must check for null first.
        /// </summary>
        public Vendor Vendor { get; set; }

        public FixedUrl FixedUrl { get; set; }

        public ContentMetadata Metadata { get; set; }

        public AdminUserToVendorCollection AdminUserToVendors { get; set; } = new AdminUserToVendorCollection();

        public ContactInformationCollection ContactInformationList { get; set; } = new ContactInformationCollection();

        public VendorParameterCollection ParameterList { get; set; } = new VendorParameterCollection();

        public SpecificationCollection SpecificationList { get; set; } = new SpecificationCollection();

        public VendorToContentAssociationCollection ContentAssociationList { get; set; } = new VendorToContentAssociationCollection();

        public ContentLocationCollection ModifiedLocations { get; set; } = new ContentLocationCollection();

        /// <summary>
        /// Removed locations are listed apart from ModifiedLocations, and nothing here keeps one
        /// location out of both lists.
        /// </summary>
        public ContentLocationCollection DeletedLocations { get; set; } = new ContentLocationCollection();

        public VendorCurrencyLocationCollection ModifiedCurrencyLocations { get; set; } = new VendorCurrencyLocationCollection();

        public VendorOfficeSetupCollection ModifiedOfficeSetups { get; set; } = new VendorOfficeSetupCollection();

        public VendorSettingsTemplateInformationCollection ModifiedVendorSettingsTemplateInformationList { get; set; } = new VendorSettingsTemplateInformationCollection();

        public ContentToContentCollection VendorTopTenContent { get; set; } = new ContentToContentCollection();

        public ContentToContentCollection ManualProductCategories { get; set; } = new ContentToContentCollection();

        /// <summary>
        /// ChildVendorList and RemovedChildVendorList are concrete List&lt;int&gt;, while
        /// ModifiedChildVendors is typed IList&lt;int&gt;. That property can therefore be set to
        /// any list implementation, including a read-only one whose Add throws.
        /// </summary>
        public List<int> ChildVendorList { get; set; } = new List<int>();

        public List<int> RemovedChildVendorList { get; set; } = new List<int>();

        public IList<int> ModifiedChildVendors { get; set; } = new List<int>();

        /// <summary>
        /// The three summaries are not initialised and stay null until assigned.
        /// </summary>
        public VendorProductCounts ProductSummary { get; set; }

        public VendorLeadCountCollection LeadSummary { get; set; }

        public VendorArticleCountCollection ArticleSummary { get; set; }

        public bool ModifyVendorProductStatuses { get; set; }

        public bool DisableChildVendors { get; set; }

        public bool UpdateAllProductsLocation { get; set; }

        public bool UpdateAllProductsCurrency { get; set; }

        public bool ArticleSearchContentModified { get; set; }

        public bool ProductSearchContentModified { get; set; }
    }
}
