/*
 * Creates or edits one link between a piece of content (type and id) and an associated piece of
 * content, with a sort order and an enabled flag. On init, the page fills both type dropdowns,
 * loads the existing link when the query string carries a valid id, and shows only the settings
 * rows that fit the selected type pair. Saving checks the pair, finds the associated content's
 * site, stores the link, then stores per-pair settings. For article-to-product links it can also
 * add article links to the product's vendors and categories. The dropdown change handlers rebuild
 * the associated type list and recompute which settings rows are visible.
 */
using System;
using System.Globalization;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Data.Entities.Settings;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;

namespace EvlaRix.ModuleAdmin.Content
{
	public class ContentToContentManagement : PageBase
	{
		/// <summary>
		/// Setting names used as keys for per-link settings: FeaturedLevel is stored only for
		/// article-to-category links, AssociateVendor only for article-to-product links.
		/// </summary>
		private const string FeaturedLevelSetting = "FeaturedLevel";
		private const string AssociateVendorSetting = "AssociateVendor";

		protected DropDownList ddlContentType;
		protected TextBox txtContentId;
		protected RequiredFieldValidator rfvContentId;
		protected CompareValidator cvContentId;
		protected DropDownList ddlAssociatedContentType;
		protected TextBox txtAssociatedContentId;
		protected RequiredFieldValidator rfvAssociatedContentId;
		protected CompareValidator cvAssociatedContentId;
		protected HiddenField hdnAssociatedSiteId;
		protected TextBox sortOrderInput;
		protected RequiredFieldValidator sortOrderRequired;
		protected CompareValidator sortOrderNumberValidation;
		protected CheckBox chkEnabled;
		protected System.Web.UI.HtmlControls.HtmlTableRow trFeaturedSettings;
		protected Literal ltrFeaturedSettings;
		protected CheckBoxList chklFeaturedSettings;
		protected System.Web.UI.HtmlControls.HtmlTableRow trAssociateVendor;
		protected CheckBox chkAssociateVendors;
		protected System.Web.UI.HtmlControls.HtmlTableRow trAssociateProductCategories;
		protected CheckBox chkProductCategories;
		protected Button btnSave;
		protected Button btnSaveAndAddSettings;
		protected HyperLink lnkReturnToList;
        /// <summary>
        /// Each page instance gets its own service objects from the factory; every data read and
        /// write below goes through these.
        /// </summary>
        private ContentService _contentService = ServiceFactory.CreateService<ContentService>();
		private ArticleService _articleService = ServiceFactory.CreateService<ArticleService>();
		private ProductService _productService = ServiceFactory.CreateService<ProductService>();
		private CategoryService _categoryService = ServiceFactory.CreateService<CategoryService>();

		protected override AdminSubsystem Subsystem
		{
			get { return AdminSubsystem.ContentManager; }
		}

		protected override AdminOperation Operation
		{
			get { return AdminOperation.Editor; }
		}

		/// <summary>
		/// Reads "ccid" from the query string and returns 0 when it is missing, empty or not an
		/// integer. Save passes this value as the link Id, so a page opened without a valid ccid
		/// submits Id 0, and OnInit loads a record only when it is positive.
		/// </summary>
		private int ContentToContentId
		{
			get
			{
				var contentToContentId = 0;
				var ccId = Request.QueryString["ccid"];

				if (!string.IsNullOrEmpty(ccId))
				{
					if (int.TryParse(ccId, out contentToContentId))
					{
						return contentToContentId;
					}

					return 0;
				}

				return 0;
			}
		}

		/// <summary>
		/// Order matters: the source list must be bound before BindAssociateContentTypes reads its
		/// selected value, and both lists need their items before LoadContentToContent sets
		/// SelectedValue. DisplayDynamicSettings runs last so the visible rows match the loaded
		/// types.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);

			BindContentTypes(ddlContentType);
			BindAssociateContentTypes(ddlAssociatedContentType);

			if (ContentToContentId > 0)
			{
				LoadContentToContent(ContentToContentId);
				// The "ctcp" query value is passed on to the list page URL only when an existing
				// link is being edited.
				lnkReturnToList.NavigateUrl = Navigation.GetContentToContentListPageUrl(Request.QueryString["ctcp"]);
			}
			else
			{
				lnkReturnToList.NavigateUrl = Navigation.GetContentToContentListPageUrl();
			}

			DisplayDynamicSettings();
		}

		/// <summary>
		/// Copies the stored link into the form controls, then ticks the settings checkboxes that
		/// belong to its type pair.
		/// </summary>
		private void LoadContentToContent(int contentToContentId)
		{
			var contentToContent = _contentService.GetContentToContent(contentToContentId);

			txtAssociatedContentId.Text = contentToContent.AssociatedContentId.ToString(CultureInfo.InvariantCulture);
			txtContentId.Text = contentToContent.ContentId.ToString(CultureInfo.InvariantCulture);

			// The enum values are written as invariant integer strings to match the item values
			// from BindContentTypes; ASP.NET throws if SelectedValue names an item the list does
			// not contain, and Site is present only when the source list was bound as Article.
			ddlAssociatedContentType.SelectedValue =
				Convert.ToInt32(contentToContent.AssociatedContentType, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
			ddlContentType.SelectedValue = Convert.ToInt32(contentToContent.ContentType, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);

			sortOrderInput.Text = contentToContent.SortOrder.ToString(CultureInfo.InvariantCulture);

			chkEnabled.Checked = contentToContent.Enabled;

			LoadDynamicSettings(contentToContent);
		}

		/// <summary>
		/// Adds six content types, each with its display name as text and its enum integer as
		/// value; Save and DisplayDynamicSettings turn these values back into ContentType with
		/// Enum.Parse, which accepts numeric strings.
		/// </summary>
		private void BindContentTypes(DropDownList ddlControl)
		{
			ddlControl.Items.Add(new ListItem(EnumHelper.GetContentTypeName(ContentType.Article), ((int)ContentType.Article).ToString(CultureInfo.InvariantCulture)));
			ddlControl.Items.Add(new ListItem(EnumHelper.GetContentTypeName(ContentType.Category), ((int)ContentType.Category).ToString(CultureInfo.InvariantCulture)));
			ddlControl.Items.Add(new ListItem(EnumHelper.GetContentTypeName(ContentType.ProductReview), ((int)ContentType.ProductReview).ToString(CultureInfo.InvariantCulture)));
			ddlControl.Items.Add(new ListItem(EnumHelper.GetContentTypeName(ContentType.Product), ((int)ContentType.Product).ToString(CultureInfo.InvariantCulture)));
			ddlControl.Items.Add(new ListItem(EnumHelper.GetContentTypeName(ContentType.Vendor), ((int)ContentType.Vendor).ToString(CultureInfo.InvariantCulture)));
			ddlControl.Items.Add(new ListItem(EnumHelper.GetContentTypeName(ContentType.ArticleType), ((int)ContentType.ArticleType).ToString(CultureInfo.InvariantCulture)));
		}

		/// <summary>
		/// Clears the list first so repeated calls on a type change do not duplicate items; Site is
		/// offered as an associated type only when the source type is Article.
		/// </summary>
		private void BindAssociateContentTypes(DropDownList ddlControl)
		{
			ddlControl.Items.Clear();
			BindContentTypes(ddlControl);

			if (ddlContentType.SelectedValue == ((int)ContentType.Article).ToString(CultureInfo.InvariantCulture))
			{
				ddlControl.Items.Add(new ListItem(EnumHelper.GetContentTypeName(ContentType.Site), ((int)ContentType.Site).ToString(CultureInfo.InvariantCulture)));
			}
		}

		protected void btnSave_Click(object sender, EventArgs e)
		{
			Save();
		}

		/// <summary>
		/// Redirects to the list page with the link id under "ccid" only when Save returned a link
		/// with a positive Id; Save returns null when validation fails or no associated site is
		/// found.
		/// </summary>
		protected void btnSaveAndAddSettings_Click(object sender, EventArgs e)
		{
			var contentToContent = Save();

			if (contentToContent != null && contentToContent.Id > 0)
			{
				string redirectUrl = "ContentToContentList.aspx?" + "ccid" + "=" + contentToContent.Id.ToString(CultureInfo.InvariantCulture);

				Response.Redirect(redirectUrl);
			}
		}

		/// <summary>
		/// Returns the link it built, or null when validation fails or the associated content has
		/// no site; messages for the user are posted through NotifyHelper in every path.
		/// </summary>
		private ContentToContent Save()
		{
			ContentToContent contentToContent = null;

			var contentType = (ContentType)Enum.Parse(typeof(ContentType), ddlContentType.SelectedValue);
			var associatedContentType = (ContentType)Enum.Parse(typeof(ContentType), ddlAssociatedContentType.SelectedValue);

			if (IsValidAssociation(contentType, associatedContentType))
			{
				// The content ids are parsed only after IsValidAssociation passes, but that check
				// covers the sort order and not the ids, so int.Parse throws on a non-numeric id.
				var contentId = int.Parse(txtContentId.Text.Trim(), CultureInfo.InvariantCulture);
				var associatedContentId = int.Parse(txtAssociatedContentId.Text.Trim(), CultureInfo.InvariantCulture);
				var associatedContentSiteId = _contentService.GetAssociatedContentSiteId(associatedContentType, associatedContentId);

				var order = int.Parse(sortOrderInput.Text, CultureInfo.InvariantCulture);

				// For a Site association the associated id is itself the site id, so it replaces
				// the looked-up value.
				if (associatedContentType == ContentType.Site)
				{
					associatedContentSiteId = associatedContentId;
				}

				// A site id of zero or less is reported as invalid associated content; nothing is
				// saved and null is returned.
				if (associatedContentSiteId > 0)
				{
					contentToContent = new ContentToContent {ContentType = contentType, ContentId = contentId, AssociatedContentType = associatedContentType, AssociatedContentId = associatedContentId, Enabled = chkEnabled.Checked, SiteId = SiteId, AssociatedSiteId = associatedContentSiteId, Id = ContentToContentId, SortOrder = order};

					try
					{
						// The follow-up steps all read contentToContent.Id after
						// SaveContentToContent, so they run only when that call returns without
						// throwing; a ConstraintException or ServiceException thrown by any of
						// them is caught below.
						_contentService.SaveContentToContent(contentToContent);

						SaveDynamicSettings(contentToContent.Id);
						AssociateProductVendors(contentToContent);
						AssociateProductCategories(contentToContent);
						_contentService.UpdateSearchContentModifiedData(contentToContent.Id);

						var message = ("The " + contentType.ToString() + " (id: " + contentId.ToString() + ") " + "is associated with " + associatedContentType.ToString() + " (id : " + associatedContentId.ToString() + ".).");

						NotifyHelper.SetMessage(message, "ok");
					}
					catch (ConstraintException)
					{
						NotifyHelper.SetMessage("These contents are already associated.", "error");
					}
					catch (ServiceException ex)
					{
						NotifyHelper.SetMessage(ex.Message, "error");
					}
				}
				else
				{
					NotifyHelper.SetMessage("Associated content is invalid.", "error");
				}
			}

			return contentToContent;
		}

		/// <summary>
		/// Checks every rule and posts a message for each failure instead of stopping at the first.
		/// Same-type links are allowed only for Article and ArticleType, so Category to Category
		/// fails while Article to Article passes.
		/// </summary>
		private bool IsValidAssociation(ContentType contentType, ContentType associatedContentType)
		{
			var isValidAssociation = true;

			if (contentType == associatedContentType && contentType != ContentType.Article && contentType != ContentType.ArticleType)
			{
				isValidAssociation = false;
				NotifyHelper.SetMessage("Content type and associated content type should be different.", "error");
			}

			// For an ArticleType source, whatever associated type is chosen, this looks up
			// existing ArticleType-to-ArticleType links for the entered id on this site and
			// ignores the record being edited. Example: editing link 12 when only link 12 exists
			// gives a count of 0 and passes.
			if (contentType == ContentType.ArticleType)
			{
				var contentToContentCollection = _contentService.GetContentToContentCollection(ContentType.ArticleType, ContentType.ArticleType, txtContentId.Text.Trim(), SiteId);

				var otherAssociationCount = 0;
				foreach (var existingContentToContent in contentToContentCollection)
				{
					if (existingContentToContent.Id != ContentToContentId)
					{
						otherAssociationCount++;
					}
				}

				if (otherAssociationCount > 0)
				{
					isValidAssociation = false;
					NotifyHelper.SetMessage("Article Type already associated with another Article Type.", "error");
				}
			}

			var order = 0;
			// Save parses the sort order again with int.Parse once this check passes.
			if (!int.TryParse(sortOrderInput.Text, out order))
			{
				isValidAssociation = false;
				NotifyHelper.SetMessage("Please enter a numeric value for sort order.", "error");
			}

			return isValidAssociation;
		}

		/// <summary>
		/// Reads the type pair from the dropdowns rather than from the saved link, then upserts the
		/// one setting that belongs to that pair; other pairs store no setting.
		/// </summary>
		private void SaveDynamicSettings(int contentToContentId)
		{
			var contentType = (ContentType)Enum.Parse(typeof(ContentType), ddlContentType.SelectedValue);
			var associatedContentType = (ContentType)Enum.Parse(typeof(ContentType), ddlAssociatedContentType.SelectedValue);
                
            if (contentType == ContentType.Article && associatedContentType == ContentType.Category)
            {
                // The three checkbox items are passed in order; LoadDynamicSettings reads the
                // stored value back as bits 4, 2 and 1 for items 0, 1 and 2, so a stored 6 ticks
                // items 0 and 1.
                var featuredLevel = _articleService.GetFeaturedIdentifier(false,chklFeaturedSettings.Items[0].Selected,  chklFeaturedSettings.Items[1].Selected, chklFeaturedSettings.Items[2].Selected);

                // When no box is ticked the result is 0, and the value computed from the first
                // flag alone is stored instead of 0.
                if (featuredLevel == 0)
                {
                    featuredLevel = _articleService.GetFeaturedIdentifier(true, false, false, false);
                }

                // Updates the existing setting when there is one, otherwise creates it; name,
                // value and owner are overwritten, and Enabled is always set to true.
                var ctcSetting = _contentService.GetContentToContentSetting(contentToContentId, FeaturedLevelSetting) ?? new VerticalPlatform.Core.Data.Entities.Settings.ContentToContentSetting();

                ctcSetting.ContentToContentId = contentToContentId;
                ctcSetting.SettingName = FeaturedLevelSetting;
                ctcSetting.SettingValue = featuredLevel.ToString(CultureInfo.InvariantCulture);
                ctcSetting.Enabled = true;

                _contentService.SaveContentToContentSetting(ctcSetting);
            }
			else if (contentType == ContentType.Article && associatedContentType == ContentType.Product)
			{
				var ctcSetting = _contentService.GetContentToContentSetting(contentToContentId, AssociateVendorSetting) ?? new VerticalPlatform.Core.Data.Entities.Settings.ContentToContentSetting();

				ctcSetting.ContentToContentId = contentToContentId;
				ctcSetting.SettingName = AssociateVendorSetting;
				// bool.ToString gives "True" or "False", which Boolean.TryParse accepts when the
				// page loads the setting.
				ctcSetting.SettingValue = chkAssociateVendors.Checked.ToString();
				ctcSetting.Enabled = true;

				_contentService.SaveContentToContentSetting(ctcSetting);
			}
		}

		/// <summary>
		/// Only ticks boxes, never clears them; a missing or unparsable setting leaves the
		/// checkboxes in their default state.
		/// </summary>
		private void LoadDynamicSettings(ContentToContent contentToContent)
		{
			if (contentToContent.ContentType == ContentType.Article && contentToContent.AssociatedContentType == ContentType.Category)
            {
                var ctcSetting = _contentService.GetContentToContentSetting(contentToContent.Id, FeaturedLevelSetting);

                int featuredLevelId;
                if (ctcSetting != null && int.TryParse(ctcSetting.SettingValue, out featuredLevelId))
                {
                    // Each mask keeps one bit of the stored level; for example, 5 keeps 4 and 1
                    // and leaves the middle box unticked.
                    var displayFeaturedHome = featuredLevelId & 4;
                    var displayFeaturencCategory = featuredLevelId & 2;
                    var displayFeaturedBrand = featuredLevelId & 1;

                    if (displayFeaturedHome == 4)
                    {
                        chklFeaturedSettings.Items[0].Selected = true;
                    }

                    if (displayFeaturencCategory == 2)
                    {
                        chklFeaturedSettings.Items[1].Selected = true;
                    }

                    if (displayFeaturedBrand == 1)
                    {
                        chklFeaturedSettings.Items[2].Selected = true;
                    }
                }
			}
			else if (contentToContent.ContentType == ContentType.Article && contentToContent.AssociatedContentType == ContentType.Product)
			{
				var ctcSetting = _contentService.GetContentToContentSetting(contentToContent.Id, AssociateVendorSetting);
				var displayAssociatedVendor = false;
				
				if (ctcSetting != null && Boolean.TryParse(ctcSetting.SettingValue, out displayAssociatedVendor))
				{
					chkAssociateVendors.Checked = displayAssociatedVendor;
				}
			}
		}

		/// <summary>
		/// Article-to-category shows the featured row, article-to-product shows the vendor and
		/// category rows, and every other pair hides all three. It reads both dropdowns, so they
		/// must already hold items.
		/// </summary>
		private void DisplayDynamicSettings()
		{
			var isDisplayFeaturedProductBrand = false;
			var isDisplayAssociateVendor = false;
			var isDisplayAssociateProductCategory = false;

			var contentType = (ContentType)Enum.Parse(typeof(ContentType), ddlContentType.SelectedValue);
			var associatedContentType = (ContentType)Enum.Parse(typeof(ContentType), ddlAssociatedContentType.SelectedValue);

			if (contentType == ContentType.Article && associatedContentType == ContentType.Category)
            {
                isDisplayFeaturedProductBrand = true;
            } 
			else if (contentType == ContentType.Article && associatedContentType == ContentType.Product)
			{
				isDisplayAssociateVendor = isDisplayAssociateProductCategory = true;
			}

			trFeaturedSettings.Visible = isDisplayFeaturedProductBrand;
			trAssociateVendor.Visible = isDisplayAssociateVendor;
			trAssociateProductCategories.Visible = isDisplayAssociateProductCategory;
		}

		/// <summary>
		/// For article-to-product links with the vendor box ticked, adds an Article-to-Vendor link
		/// for each vendor of the product that has no such link on this site yet. Existing links
		/// are left as they are, and unticking the box removes nothing.
		/// </summary>
		private void AssociateProductVendors(ContentToContent contentToContent)
		{
			if (contentToContent.ContentType == ContentType.Article && contentToContent.AssociatedContentType == ContentType.Product)
			{
                VendorCollection vendorCollection = _productService.GetVendorsByProductId(contentToContent.AssociatedContentId);
				// Every new vendor link gets the product's site as its associated site, looked up
				// once before the loop.
				int associatedContentSiteId = _contentService.GetAssociatedContentSiteId(contentToContent.AssociatedContentType, contentToContent.AssociatedContentId);

				foreach (var vendor in vendorCollection)
				{
					var ctc = _contentService.GetContentToContent(ContentType.Article, contentToContent.ContentId, ContentType.Vendor, vendor.Id, SiteId);

					if (chkAssociateVendors.Checked && ctc == null)
					{
						var ctcTemp = new ContentToContent
						              	{
						              		ContentType = ContentType.Article,
						              		ContentId = contentToContent.ContentId,
						              		AssociatedContentType = ContentType.Vendor,
						              		AssociatedContentId = vendor.Id,
						              		Enabled = true,
						              		SiteId = SiteId,
						              		AssociatedSiteId = associatedContentSiteId
						              	};

						_contentService.SaveContentToContent(ctcTemp);
					}
				}
			}
		}

		/// <summary>
		/// Works like AssociateProductVendors but for the product's categories, driven by
		/// chkProductCategories; unlike the vendor choice, this checkbox is not stored as a
		/// setting, so it is not restored when the link is reloaded.
		/// </summary>
		private void AssociateProductCategories(ContentToContent contentToContent)
		{
			if (contentToContent.ContentType == ContentType.Article && contentToContent.AssociatedContentType == ContentType.Product)
			{
				CategoryCollection categoryCollection = _categoryService.GetCategoriesByProductId(contentToContent.AssociatedContentId);
				int associatedContentSiteId = _contentService.GetAssociatedContentSiteId(contentToContent.AssociatedContentType, contentToContent.AssociatedContentId);

				foreach (var category in categoryCollection)
				{
					var ctc = _contentService.GetContentToContent(ContentType.Article, contentToContent.ContentId, ContentType.Category, category.Id, SiteId);

					if (chkProductCategories.Checked && ctc == null)
					{
						var ctcTemp = new ContentToContent
						              	{
						              		ContentType = ContentType.Article,
						              		ContentId = contentToContent.ContentId,
						              		AssociatedContentType = ContentType.Category,
						              		AssociatedContentId = category.Id,
						              		Enabled = true,
						              		SiteId = SiteId,
						              		AssociatedSiteId = associatedContentSiteId
						              	};

						_contentService.SaveContentToContent(ctcTemp);
					}
				}
			}
		}

		/// <summary>
		/// Rebuilding the associated list clears its items, so its selection returns to the first
		/// entry, and Site is added or removed to match the new source type.
		/// </summary>
		protected void ddlContentType_SelectedIndexChanged(object sender, EventArgs e)
		{
			DisplayDynamicSettings();
			BindAssociateContentTypes(ddlAssociatedContentType);
		}

		/// <summary>
		/// Only the visibility of the settings rows depends on the associated type, so nothing is
		/// rebound here.
		/// </summary>
		protected void ddlAssociatedContentType_SelectedIndexChanged(object sender, EventArgs e)
		{
			DisplayDynamicSettings();
		}
	}
}
