using System;
using System.Collections.Generic;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Collections.ParameterCollections;
using VerticalPlatform.Core.Data.Collections.SettingCollections;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.CompositeEntities
{
    /// <summary>
    /// A product with everything that the tabs of Add/Edit Product change, kept in the session until the product is saved
    /// (ProductService.SaveProductTabInformation). Items not saved yet have ids of 0 or below.
    /// </summary>
    [Serializable]
    public class ProductTabInformation
    {
        public Product Product { get; set; }

        public FixedUrl FixedUrl { get; set; }

        public ProductParameterCollection ProductParameterList { get; } = new ProductParameterCollection();

        public ProductCategoryInformationCollection ProductCategoryInformationList { get; } = new ProductCategoryInformationCollection();

        public ProductVendorInformationCollection ProductVendorList { get; } = new ProductVendorInformationCollection();

        public SpecificationInformationCollection CurrentSpecificationInformation { get; } = new SpecificationInformationCollection();

        public ModelInformationCollection ModelInformationList { get; } = new ModelInformationCollection();

        public ProductToProductInformationCollection ProductToProductList { get; } = new ProductToProductInformationCollection();

        public ProductUrlInformationCollection ProductUrlInformationList { get; } = new ProductUrlInformationCollection();

        public ProductSearchOptionCollection SearchOptions { get; } = new ProductSearchOptionCollection();

        public ProductDisplayStatusCollection ProductDisplayStatusList { get; } = new ProductDisplayStatusCollection();

        public ContentToContentCollection ContentToContentList { get; } = new ContentToContentCollection();

        /// <summary>
        /// The settings of each association of ContentToContentList, by the association's id.
        /// </summary>
        public Dictionary<int, ContentToContentSettingCollection> ContentToContentSettings { get; } = new Dictionary<int, ContentToContentSettingCollection>();

        public ContentMetadata Metadata { get; set; }

        public ContentMetadataPageCollection ContentMetadataPageCollection { get; } = new ContentMetadataPageCollection();

        public ActionContentInformationCollection ProductActionContentInformationCollection { get; set; } = new ActionContentInformationCollection();

        /// <summary>
        /// The product's own action settings are to go (the Actions tab is set to take the site's).
        /// </summary>
        public bool DeleteActionContent { get; set; }

        public ContentActionUrlInformationCollection ContentActionUrlInformationList { get; } = new ContentActionUrlInformationCollection();

        public ContentLocationCollection ModifiedLocations { get; set; } = new ContentLocationCollection();

        public ContentLocationCollection DeletedLocations { get; } = new ContentLocationCollection();

        public ContentLeadActionLocationInformationCollection LeadActionLocationInformation { get; set; } = new ContentLeadActionLocationInformationCollection();

        public bool VisitedActionsTab { get; set; }

        public bool VisitedLocationsTab { get; set; }

        public bool VisitedActionsLocationsTab { get; set; }

        /// <summary>
        /// Whether categories whose matrix type does not match the product's type are disabled on save (null: not asked yet).
        /// </summary>
        public bool? DisableCategories { get; set; }

        public bool ArticleSearchContentModified { get; set; }

        public bool ChildProductSearchContentModified { get; set; }

        public string SaveErrorMessage { get; set; }
    }
}
