/*
 * Builds and saves the settings dialog for a product listing module. On the first request it fills
 * the drop-downs and checkbox lists, then walks the stored module settings, pushing each value
 * into its control and keeping the setting's Id in a matching hidden field. Postback handlers edit
 * the lists in place: they reorder display settings and featured products, add categories and
 * products by numeric id after a lookup, and swap between automatic and manual filtering panels.
 * OnSave validates, turns each control back into a string, and passes it with its hidden Id to
 * AddModuleSettingToCollection before the base save. Lists must be populated before stored values
 * are applied, because selecting a value needs its item to exist.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using System.Web.UI.WebControls;
using EvlaRix.Platform;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Helpers;
using System.Globalization;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Core.Web.UI;
using VerticalPlatform.Core.Web.UI.Extensions;
using VerticalPlatform.Admin.Web;

namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public partial class ProductListSettings : DialogSettingBase
    {
        /// <summary>
        /// Separator for multi-value settings. GetCategories, GetRanks and GetAutomaticFilterValues
        /// join with it, and the matching Set methods split on it. For example, category ids 12 and
        /// 40 are stored as "12|40".
        /// </summary>
        private const char Delimiter = '|';
        /// <summary>
        /// Service instances are created with the control and used for product, category and
        /// image-size lookups during load, add buttons and population.
        /// </summary>
        private ProductService _productService = ServiceFactory.CreateService<ProductService>();
        private CategoryService _categoryService = ServiceFactory.CreateService<CategoryService>();
        private MediaService _mediaService = ServiceFactory.CreateService<MediaService>();

        public override string Title
        {
            get { return "Product Listing"; }
        }

        /// <summary>
        /// Returns true when the collection already holds an item whose text (when text is true) or
        /// value (when false) equals listDataItem. The new ListItem assigned first is always
        /// replaced by the Find result, which is null when there is no match. Callers use it to
        /// reject duplicates: the display list is checked by text, and featured products and
        /// categories by value.
        /// </summary>
        private static bool IsItemAdded(string listDataItem, ListItemCollection listItemCollection, bool text)
        {
            ListItem itm = new ListItem();
            if (text)
            {
                itm = listItemCollection.FindByText(listDataItem);
            }
            else
            {
                itm = listItemCollection.FindByValue(listDataItem);
            }
            bool rslt = false;

            if (itm != null)
            {
                rslt = true;
            }

            return rslt;
        }

        /// <summary>
        /// Items are added by text only, so each entry's value equals its text. The display list
        /// later turns that text back into the enum, so these names are the storage key.
        /// </summary>
        private void PopulateProductListSettingsDropDown()
        {
            ddlProductListSetting.Items.Add(EnumHelper.GetProductDisplaySetting(ProductDisplaySetting.Image));
            ddlProductListSetting.Items.Add(EnumHelper.GetProductDisplaySetting(ProductDisplaySetting.SKUNumber));
            ddlProductListSetting.Items.Add(EnumHelper.GetProductDisplaySetting(ProductDisplaySetting.Description));
            ddlProductListSetting.Items.Add(EnumHelper.GetProductDisplaySetting(ProductDisplaySetting.Specification));
            ddlProductListSetting.Items.Add(EnumHelper.GetProductDisplaySetting(ProductDisplaySetting.Title));
            ddlProductListSetting.Items.Add(EnumHelper.GetProductDisplaySetting(ProductDisplaySetting.PricingAndAvailability));
        }

        /// <summary>
        /// All population and loading runs only on the first request; on postbacks the controls
        /// keep their state and the handlers below edit it. Each case copies the stored setting Id
        /// into a hidden field so OnSave can send it back with the new value. A setting absent from
        /// Settings leaves its hidden field as the markup default.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            if (!IsPostBack)
            {
                PopulateProductListSettingsDropDown();
                PopulateFilteringModeList();
                PopulateAutomaticFilteringCheckboxList();
                PopulateRankCheckboxList();
                PopulateThumbnailImageSize();
                PopulateProductListSortingDropDown();

                // Seeds Image as the default display setting. SetProductListDisplaySettings clears
                // the list when a stored value exists, so Image stays only for a module without
                // that setting.
                lstProductListDisplaySetting.Items.Add(new ListItem(EnumHelper.GetProductDisplaySetting(ProductDisplaySetting.Image)));

                if (Settings != null)
                {
                    // Unrecognised names are ignored. If a name repeats, later entries overwrite
                    // text boxes and hidden Ids, while SetFilterCategories appends to the category
                    // list instead of replacing it.
                    foreach (ModuleInstanceSetting nvSetting in Settings)
                    {
                        switch (nvSetting.Name)
                        {
                            case "ProductListItemDetailPage":
                                SetItemDetailPage(nvSetting.Value);
                                hdnRedirectionPageSettingId.Value = nvSetting.Id.ToString(CultureInfo.InvariantCulture);
                                break;
                            case "ProductListProductDescriptionLength":
                                SetProductDescriptionLength(nvSetting.Value);
                                hdnDescriptionLength.Value = nvSetting.Id.ToString(CultureInfo.InvariantCulture);
                                break;
                            case "ProductListDisplaySettings":
                                SetProductListDisplaySettings(nvSetting);
                                break;
                            case "ProductListDisplayFeaturedProducts":
                                // No setting is passed. SetDisplayFeaturedProducts reads the value
                                // by name through ShowCheckBoxSetting, which also receives the
                                // hidden field.
                                SetDisplayFeaturedProducts();
                                break;
                            case "ProductListPageSize":
                                txtPageSize.Text = nvSetting.Value;
                                hdnPagingSize.Value = nvSetting.Id.ToString(CultureInfo.InvariantCulture);
                                break;
                            case "ProductListFeaturedProducts":
                                SetFeaturedProducts(nvSetting);
                                break;
                            case "ProductListAutomaticFilter":
                                SetAutomaticFilter(nvSetting);
                                break;
                            case "ProductListCategories":
                                SetFilterCategories(nvSetting);
                                break;
                            case "ProductListRank":
                                SetFilterRanks(nvSetting);
                                break;
                            case "ProductListThumbnailImageSize":
                                SetThumbnailImageSize(nvSetting);
                                break;
                            case "ProductListFilteringMethod":
                                SetFilteringMode(nvSetting);
                                break;
                            case "ProductListEnablePaging":
                                hdnEnablePaging.Value = nvSetting.Id.ToString(CultureInfo.InvariantCulture);
                                SetCheckBoxState(chkEnablePaging, hdnEnablePaging, nvSetting);
                                break;
                            case "ProductListDisplaySubHomePrefix":
                                hdnSubhomeTitle.Value = nvSetting.Id.ToString(CultureInfo.InvariantCulture);
                                SetCheckBoxState(chkSubhomeTitle, hdnSubhomeTitle, nvSetting);
                                break;
                            case "ProductListSubHomeFiltering":
                                hdnSubHomeFilter.Value = nvSetting.Id.ToString(CultureInfo.InvariantCulture);
                                SetCheckBoxState(chkSubHomeFilter, hdnSubHomeFilter, nvSetting);
                                break;
                            case "ProductListDefaultTitlePrefix":
                                txtDefaultTitlePrefix.Text = nvSetting.Value;
                                hdnDefaultTitlePrefix.Value = nvSetting.Id.ToString(CultureInfo.InvariantCulture);
                                break;
                            case "ProductListSortingParameters":
                                SetProductListSortingParameterSettings(nvSetting);
                                break;
                            case "ProductListMaxNumberOfProducts":
                                maxNumberOfProducts.Text = nvSetting.Value;
                                hiddenFieldMaxProducts.Value = nvSetting.Id.ToString(CultureInfo.InvariantCulture);
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The Id is recorded even when the value is unusable. Only a positive integer selects an
        /// entry, so "0" or a non-numeric value leaves the drop-down on its default selection.
        /// </summary>
        private void SetProductListSortingParameterSettings(ModuleInstanceSetting setting)
        {
            int number = 0;
            hdnSortParameter.Value = setting.Id.ToString(CultureInfo.InvariantCulture);
            if (int.TryParse(setting.Value, out number) && number > 0)
            {
                ddlProductSorting.SelectedValue = setting.Value;
            }
        }

        /// <summary>
        /// Automatic is the initial mode, with the same panel visibility as the Automatic branches
        /// of SetFilteringMode and ddlFilteringMode_SelectedIndexChanged. A module with no stored
        /// mode therefore opens on the automatic panel.
        /// </summary>
        private void PopulateFilteringModeList()
        {
            ddlFilteringMode.Items.Add("Automatic");
            ddlFilteringMode.Items.Add("Manual");

            ddlFilteringMode.SelectedValue = "Automatic";

            divManualFiltering.Visible = false;
            divAutomaticFiltering.Visible = true;
            divPaging.Visible = true;
            divSubhomes.Visible = true;
        }

        /// <summary>
        /// An empty stored value keeps the defaults set by PopulateFilteringModeList. In both
        /// branches only the manual and automatic panels swap; paging and subhome sections stay
        /// visible.
        /// </summary>
        private void SetFilteringMode(ModuleInstanceSetting setting)
        {
            hdnFilteringMode.Value = setting.Id.ToString(CultureInfo.InvariantCulture);
            if (!String.IsNullOrEmpty(setting.Value))
            {
                ddlFilteringMode.SelectedValue = setting.Value;
                if (ddlFilteringMode.SelectedValue.Equals("Manual"))
                {
                    divManualFiltering.Visible = true;
                    divAutomaticFiltering.Visible = false;
                    divPaging.Visible = true;
                    divSubhomes.Visible = true;
                }
                else if (ddlFilteringMode.SelectedValue.Equals("Automatic"))
                {
                    divAutomaticFiltering.Visible = true;
                    divManualFiltering.Visible = false;
                    divPaging.Visible = true;
                    divSubhomes.Visible = true;
                }
            }
        }

        /// <summary>
        /// Each size is shown by its EnumHelper name and valued by its integer enum value in
        /// invariant culture. That value is what SetThumbnailImageSize selects and what OnSave
        /// stores.
        /// </summary>
        private void PopulateThumbnailImageSize()
        {
            var allImageSizes = _mediaService.GetImageSizesForContentType(ContentType.Product);
            allImageSizes.ToList().ForEach(size =>
            {
                ddlThumbnailSize.Items.Add(new ListItem(EnumHelper.GetThumbImagesSize(size), ((int) size).ToString(CultureInfo.InvariantCulture)));
            });
        }

        /// <summary>
        /// The value is applied only when it parses as an integer; empty or non-numeric values
        /// leave the first size selected.
        /// </summary>
        private void SetThumbnailImageSize(ModuleInstanceSetting setting)
        {
            hdnThumbnailSize.Value = setting.Id.ToString(CultureInfo.InvariantCulture);
            if (!String.IsNullOrEmpty(setting.Value))
            {
                int number = 0;
                if (int.TryParse(setting.Value, out number))
                {
                    ddlThumbnailSize.SelectedValue = setting.Value;
                }
            }
        }

        /// <summary>
        /// Splits the stored string and ticks every rank checkbox whose value equals a numeric part
        /// exactly. For "2|x|5", items valued "2" and "5" are ticked and "x" is skipped. The match
        /// compares the original text, so "02" parses but ticks nothing.
        /// </summary>
        private void SetFilterRanks(ModuleInstanceSetting setting)
        {
            hdnRank.Value = setting.Id.ToString(CultureInfo.InvariantCulture);
            if (!String.IsNullOrEmpty(setting.Value))
            {
                string[] values = setting.Value.Split(Delimiter);
                foreach (string val in values)
                {
                    int number = 0;
                    if (int.TryParse(val, out number))
                    {
                        foreach (ListItem item in chklstRank.Items)
                        {
                            if (item.Value == val)
                            {
                                item.Selected = true;
                            }
                        }
                    }
                }
            }
        }        

        /// <summary>
        /// Each numeric id is fetched from the category service and added with the category name as
        /// its text. Ids whose lookup returns null are dropped, so they disappear from the setting
        /// on the next save. Items are appended without clearing the list first.
        /// </summary>
        private void SetFilterCategories(ModuleInstanceSetting setting)
        {
            hdnCategories.Value = setting.Id.ToString(CultureInfo.InvariantCulture);
            if (!String.IsNullOrEmpty(setting.Value))
            {
                string[] values = setting.Value.Split(Delimiter);
                foreach (string val in values)
                {
                    int number = 0;
                    if (int.TryParse(val, out number))
                    {
                        Category category = _categoryService.GetById(number);
                        if (category != null)
                        {
                            lstCategories.Items.Add(new ListItem(category.Name, val));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Works like SetFilterRanks against the automatic filter checkboxes: numeric parts tick
        /// the item with the identical value, and other parts are ignored.
        /// </summary>
        private void SetAutomaticFilter(ModuleInstanceSetting setting)
        {
            hdnAutomaticFilter.Value = setting.Id.ToString(CultureInfo.InvariantCulture);
            if (!String.IsNullOrEmpty(setting.Value))
            {
                string[] values = setting.Value.Split(Delimiter);
                foreach (string val in values)
                {
                    int number = 0;
                    if (int.TryParse(val, out number))
                    {
                        foreach (ListItem item in chklstAutomaticFilter.Items)
                        {
                            if (item.Value == val)
                            {
                                item.Selected = true;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each rank's value is its integer enum value, which GetRanks joins on save. The first two
        /// get display names resolved with a parameter type and the current admin site's Id; the
        /// last two use the parameterless DisplayName.
        /// </summary>
        private void PopulateRankCheckboxList()
        {
            chklstRank.Items.Add(new ListItem(Rank.AreaRareFind.DisplayName(ParameterType.ProductListRankAreaRareFind, AdminContext.Current.Site.Id), ((int)Rank.AreaRareFind).ToString(CultureInfo.InvariantCulture)));
            chklstRank.Items.Add(new ListItem(Rank.PriceOff.DisplayName(ParameterType.ProductListRankPriceOff, AdminContext.Current.Site.Id), ((int)Rank.PriceOff).ToString(CultureInfo.InvariantCulture)));
            chklstRank.Items.Add(new ListItem(Rank.Featured.DisplayName(), ((int)Rank.Featured).ToString(CultureInfo.InvariantCulture)));
            chklstRank.Items.Add(new ListItem(Rank.Popular.DisplayName(), ((int)Rank.Popular).ToString(CultureInfo.InvariantCulture)));
        }

        /// <summary>
        /// Only the video folder and image folder content types are offered, each valued by its
        /// integer enum value.
        /// </summary>
        private void PopulateAutomaticFilteringCheckboxList()
        {
            chklstAutomaticFilter.Items.Add(new ListItem(EnumHelper.GetContentTypeName(ContentType.VideoFolder), ((int)ContentType.VideoFolder).ToString(CultureInfo.InvariantCulture)));
            chklstAutomaticFilter.Items.Add(new ListItem(EnumHelper.GetContentTypeName(ContentType.ImageFolder), ((int)ContentType.ImageFolder).ToString(CultureInfo.InvariantCulture)));
        }

        /// <summary>
        /// The helper parses the stored value into ids. The list is cleared, then each id whose
        /// product lookup succeeds is added in order, named after the product. Missing products are
        /// skipped and so drop out on the next save.
        /// </summary>
        private void SetFeaturedProducts(ModuleInstanceSetting setting)
        {
            hdnFeaturedProducts.Value = setting.Id.ToString(CultureInfo.InvariantCulture);
            List<int> ids = ProductSettingsHelper.GetFeaturedProductIds(setting.Value);
            lstFeaturedProducts.Items.Clear();
            foreach (var id in ids)
            {
                Product product = _productService.GetProduct(id);
                if (product != null)
                {
                    lstFeaturedProducts.Items.Add(new ListItem(product.Name, id.ToString(CultureInfo.InvariantCulture)));
                }
            }
        }

        /// <summary>
        /// Clearing first removes the Image default added in OnInit. Entries are added as text
        /// only, matching the items added by btnAddProductListSetting_Click.
        /// </summary>
        private void SetProductListDisplaySettings(ModuleInstanceSetting setting)
        {
            List<ProductDisplaySetting> productDisplaySettings = ProductSettingsHelper.GetProductDisplaySettings(setting.Value);
            lstProductListDisplaySetting.Items.Clear();
            hdnProductListDisplaySettings.Value = setting.Id.ToString(CultureInfo.InvariantCulture);
            foreach (var productDisplaySetting in productDisplaySettings)
            {
                lstProductListDisplaySetting.Items.Add(new ListItem(EnumHelper.GetProductDisplaySetting(productDisplaySetting)));
            }
        }

        /// <summary>
        /// Reverses SetProductListDisplaySettings. Each item's text is mapped back to the enum by
        /// EnumHelper, and the ordered list is formatted by ProductSettingsHelper, so list order is
        /// the saved display order.
        /// </summary>
        private string GetProductListDisplaySettings()
        {
            List<ProductDisplaySetting> productDisplaySettings = new List<ProductDisplaySetting>();
            foreach (ListItem item in lstProductListDisplaySetting.Items)
            {
                productDisplaySettings.Add((ProductDisplaySetting)EnumHelper.GetProductDisplaySetting(item.Text));
            }
            return ProductSettingsHelper.GetProductDisplaySettings(productDisplaySettings);
        }

        /// <summary>
        /// An empty value leaves the text box as the markup sets it.
        /// </summary>
        private void SetProductDescriptionLength(string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                txtDescriptionLength.Text = value;
            }
        }

        /// <summary>
        /// Any value other than the two names leaves both radio buttons unchanged; OnSave then
        /// writes an empty string unless one is checked.
        /// </summary>
        private void SetItemDetailPage(string value)
        {
            switch (value)
            {
                case "ProductDetail":
                    rdoProductDetails.Checked = true;
                    break;
                case "LeadForm":
                    rdoLeadForm.Checked = true;
                    break;
            }
        }

        /// <summary>
        /// Panels swap only when the box ends up checked; unchecked leaves the markup's visibility.
        /// </summary>
        private void SetDisplayFeaturedProducts()
        {
            ShowCheckBoxSetting("ProductListDisplayFeaturedProducts", chkDisplayFeaturedProducts, hdnDisplayFeaturedProducts);
            if (chkDisplayFeaturedProducts.Checked)
            {
                divFeaturedProducts.Visible = true;
                divFilterCategories.Visible = false;
            }
        }

        /// <summary>
        /// A non-zero sorting choice requires Max number of products to be an integer above zero.
        /// For example, sorting key "0" skips the check, while a non-zero key with "abc" or "0"
        /// fails. That failure returns at once, so the display settings message is not also shown.
        /// The selected sorting key is parsed with int.Parse, so it relies on
        /// GetListSortingParameters supplying integer keys.
        /// </summary>
        private bool ValidateSettings()
        {
            bool valid = true;
            if (int.Parse(ddlProductSorting.SelectedValue,CultureInfo.InvariantCulture) != 0)
            {
                int maxNumberPerPage = 0;
                if (!int.TryParse(maxNumberOfProducts.Text, out maxNumberPerPage) || !(maxNumberPerPage > 0))
                {
                    Helpers.NotifyHelper.SetMessage("Please enter a numeric value greater than zero for 'Max number of products'.", "error");
                    return false;
                }
            }

            // Only the count is used: an empty display list fails validation and nothing is saved.
            List<ProductDisplaySetting> productDisplaySettings = new List<ProductDisplaySetting>();
            foreach (ListItem item in lstProductListDisplaySetting.Items)
            {
                productDisplaySettings.Add((ProductDisplaySetting)EnumHelper.GetProductDisplaySetting(item.Text));
            }

            if (productDisplaySettings.Count <= 0)
            {
                Helpers.NotifyHelper.SetMessage("Please select 'Product list display settings'.", "error");
                valid = false;
            }

            return valid;
        }

        /// <summary>
        /// Nothing is saved when validation fails. Each call pairs a setting name with the hidden
        /// field OnInit filled with that setting's Id, so these names must match the case labels in
        /// OnInit. base.OnSave runs last, after every setting has been added to the collection.
        /// </summary>
        public override void OnSave()
        {
            if (ValidateSettings())
            {
                // Stays empty when neither radio button is checked, and is saved that way.
                string itemDetailPage = string.Empty;
                AddModuleSettingToCollection(hdnDisplayFeaturedProducts.Value, "ProductListDisplayFeaturedProducts", chkDisplayFeaturedProducts.Checked.ToString(CultureInfo.InvariantCulture));
                AddModuleSettingToCollection(hdnFeaturedProducts.Value, "ProductListFeaturedProducts", GetFeaturedProductList());
                AddModuleSettingToCollection(hdnCategories.Value, "ProductListCategories", GetCategories());
                AddModuleSettingToCollection(hdnAutomaticFilter.Value, "ProductListAutomaticFilter", GetAutomaticFilterValues());
                AddModuleSettingToCollection(hdnRank.Value, "ProductListRank", GetRanks());
                if (rdoProductDetails.Checked)
                {
                    itemDetailPage = "ProductDetail";
                }
                else if (rdoLeadForm.Checked)
                {
                    itemDetailPage = "LeadForm";
                }               
                AddModuleSettingToCollection(hdnRedirectionPageSettingId.Value, "ProductListItemDetailPage", itemDetailPage);
                AddModuleSettingToCollection(hdnDescriptionLength.Value, "ProductListProductDescriptionLength", txtDescriptionLength.Text.Trim());
                AddModuleSettingToCollection(hdnProductListDisplaySettings.Value, "ProductListDisplaySettings", GetProductListDisplaySettings());
                AddModuleSettingToCollection(hdnPagingSize.Value, "ProductListPageSize", txtPageSize.Text.Trim());
                AddModuleSettingToCollection(hdnThumbnailSize.Value, "ProductListThumbnailImageSize", ddlThumbnailSize.SelectedValue);
                AddModuleSettingToCollection(hdnFilteringMode.Value, "ProductListFilteringMethod", ddlFilteringMode.SelectedValue);
                AddModuleSettingToCollection(hdnEnablePaging.Value, "ProductListEnablePaging", chkEnablePaging.Checked.ToString());
                AddModuleSettingToCollection(hdnSubhomeTitle.Value, "ProductListDisplaySubHomePrefix", chkSubhomeTitle.Checked.ToString());
                AddModuleSettingToCollection(hdnSubHomeFilter.Value, "ProductListSubHomeFiltering", chkSubHomeFilter.Checked.ToString());
                // The title prefix is saved as typed, without the Trim applied to description
                // length and page size.
                AddModuleSettingToCollection(hdnDefaultTitlePrefix.Value, "ProductListDefaultTitlePrefix", txtDefaultTitlePrefix.Text);
                AddModuleSettingToCollection(hdnSortParameter.Value, "ProductListSortingParameters", ddlProductSorting.SelectedValue);
                AddModuleSettingToCollection(hiddenFieldMaxProducts.Value, "ProductListMaxNumberOfProducts", maxNumberOfProducts.Text);
                base.OnSave();
            }
        }

        /// <summary>
        /// Joins the values of ticked ranks in list order, adding the delimiter only between
        /// entries. For example, ticked values "1" and "4" give "1|4", and none ticked gives an
        /// empty string.
        /// </summary>
        private string GetRanks()
        {
            StringBuilder str = new StringBuilder();
            foreach (ListItem item in chklstRank.Items)
            {
                if (item.Selected)
                {
                    if (str.Length != 0)
                    {
                        str.Append(Delimiter);
                    }
                    str.Append(item.Value);
                }
            }
            return str.ToString();
        }        

        /// <summary>
        /// Every item is included, not only selected ones, because the category list holds exactly
        /// the chosen categories in display order.
        /// </summary>
        private string GetCategories()
        {
            StringBuilder str = new StringBuilder();
            foreach (ListItem item in lstCategories.Items)
            {
                if (str.Length != 0)
                {
                    str.Append(Delimiter);
                }
                str.Append(item.Value);
            }
            return str.ToString();
        }

        /// <summary>
        /// Same joining as GetRanks, over the ticked automatic filter content types.
        /// </summary>
        private string GetAutomaticFilterValues()
        {
            StringBuilder str = new StringBuilder();
            foreach (ListItem item in chklstAutomaticFilter.Items)
            {
                if (item.Selected)
                {
                    if (str.Length != 0)
                    {
                        str.Append(Delimiter);
                    }
                    str.Append(item.Value);
                }
            }
            return str.ToString();
        }

        /// <summary>
        /// Adds the drop-down's current text to the display list unless an item with the same text
        /// is already there, so each display setting appears at most once.
        /// </summary>
        protected void btnAddProductListSetting_Click(object sender, EventArgs e)
        {
            if (!IsItemAdded(ddlProductListSetting.SelectedItem.Text, lstProductListDisplaySetting.Items, true))
            {
                lstProductListDisplaySetting.Items.Add(ddlProductListSetting.SelectedItem.Text);
            }
        }

        /// <summary>
        /// Moves the selected item up one place. The target index is taken before removal, so for
        /// selected index 2 the item is removed and reinserted at 1. Nothing happens with no
        /// selection or on the first item.
        /// </summary>
        protected void btnMoveUp_Click(object sender, EventArgs e)
        {
            if (lstProductListDisplaySetting.SelectedIndex != -1 && lstProductListDisplaySetting.SelectedIndex != 0)
            {
                int index = lstProductListDisplaySetting.SelectedIndex - 1;
                ListItem newUWCriteriaItem = lstProductListDisplaySetting.Items[lstProductListDisplaySetting.SelectedIndex];

                lstProductListDisplaySetting.Items.RemoveAt(lstProductListDisplaySetting.SelectedIndex);

                lstProductListDisplaySetting.Items.Insert(index, newUWCriteriaItem);
            }
        }

        /// <summary>
        /// Moves the selected item down one place. With three items and index 1 selected, the
        /// target is 2; after removal the list has two items, and Insert(2) appends to the end.
        /// Nothing happens with no selection or on the last item.
        /// </summary>
        protected void btnMoveDown_Click(object sender, EventArgs e)
        {
            if (lstProductListDisplaySetting.SelectedIndex != -1 && !(lstProductListDisplaySetting.SelectedIndex == lstProductListDisplaySetting.Items.Count - 1))
            {
                int index = lstProductListDisplaySetting.SelectedIndex + 1;
                ListItem newUWCriteriaItem = lstProductListDisplaySetting.Items[lstProductListDisplaySetting.SelectedIndex];

                lstProductListDisplaySetting.Items.RemoveAt(lstProductListDisplaySetting.SelectedIndex);

                lstProductListDisplaySetting.Items.Insert(index, newUWCriteriaItem);
            }
        }

        /// <summary>
        /// Removes the selected display setting; with none selected nothing changes.
        /// </summary>
        protected void btnRemove_Click(object sender, EventArgs e)
        {
            if (!(lstProductListDisplaySetting.SelectedIndex == -1))
            {
                lstProductListDisplaySetting.Items.RemoveAt(lstProductListDisplaySetting.SelectedIndex);
            }
        }

        /// <summary>
        /// Switches between the featured products panel and the category filter panel. It always
        /// clears both lists and unticks every rank, so any toggle discards earlier manual choices.
        /// Automatic filter ticks are left as they are.
        /// </summary>
        protected void chkDisplayFeaturedProducts_CheckedChanged(object sender, EventArgs e)
        {
            if (chkDisplayFeaturedProducts.Checked)
            {
                divFeaturedProducts.Visible = true;
                divFilterCategories.Visible = false;
            }
            else
            {
                divFeaturedProducts.Visible = false;
                divFilterCategories.Visible = true;
            }
            lstFeaturedProducts.Items.Clear();
            lstCategories.Items.Clear();
            foreach (ListItem item in chklstRank.Items)
            {
                item.Selected = false;
            }
        }

        /// <summary>
        /// The trimmed text must parse as an integer and not already be a value in the list. The
        /// product must also exist. Its name becomes the item text and the typed text becomes the
        /// value, so "007" and "7" are stored as different entries. The text box is cleared only on
        /// success, so a rejected id stays for correction.
        /// </summary>
        protected void btnAddFeaturedProducts_Click(object sender, EventArgs e)
        {
            string text = txtFeaturedProducts.Text.Trim();
            int number = 0;
            if (int.TryParse(text, out number) && !IsItemAdded(text, lstFeaturedProducts.Items, false))
            {                
                Product product = _productService.GetProduct(number);
                if (product != null)
                {
                    lstFeaturedProducts.Items.Add(new ListItem(product.Name, text));
                    txtFeaturedProducts.Text = string.Empty;
                }                
            }
        }

        /// <summary>
        /// Collects the item values in list order and lets ProductSettingsHelper format them;
        /// SetFeaturedProducts parses the result back with the same helper.
        /// </summary>
        private string GetFeaturedProductList()
        {
            List<string> featuredProductIds = new List<string>();

            foreach (ListItem item in lstFeaturedProducts.Items)
            {
                featuredProductIds.Add(item.Value);
            }
            return ProductSettingsHelper.GetFeaturedProducts(featuredProductIds);
        }

        /// <summary>
        /// Enumerating a NameValueCollection yields its keys; each key becomes an item's value and
        /// its entry the text. ValidateSettings parses the selected key as an integer.
        /// </summary>
        private void PopulateProductListSortingDropDown()
        {
            ddlProductSorting.Items.Clear();
            NameValueCollection dictionary = ProductSettingsHelper.GetListSortingParameters();
            foreach (string key in dictionary)
            {
                ddlProductSorting.Items.Add(new ListItem(dictionary[key], key));
            }
        }

        /// <summary>
        /// Same rules as btnAddFeaturedProducts_Click, for categories: numeric, not already listed
        /// by value, found by the category service. The text box is cleared only after a successful
        /// add.
        /// </summary>
        protected void btnAddCategory_Click(object sender, EventArgs e)
        {
            string categoryId = txtCategory.Text.Trim();
            int number = 0;
            if (int.TryParse(categoryId, out number) && !IsItemAdded(categoryId, lstCategories.Items, false))
            {
                Category category = _categoryService.GetById(number);
                if (category != null)
                {
                    lstCategories.Items.Add(new ListItem(category.Name, categoryId));
                    txtCategory.Text = string.Empty;
                }
            }
        }

        /// <summary>
        /// Removes the selected category; with none selected nothing changes.
        /// </summary>
        protected void btnRemoveCategory_Click(object sender, EventArgs e)
        {
            if (!(lstCategories.SelectedIndex == -1))
            {
                lstCategories.Items.RemoveAt(lstCategories.SelectedIndex);
            }
        }

        /// <summary>
        /// Removes the selected featured product; with none selected nothing changes.
        /// </summary>
        protected void btnFeaturedRemove_Click(object sender, EventArgs e)
        {
            if (!(lstFeaturedProducts.SelectedIndex == -1))
            {
                lstFeaturedProducts.Items.RemoveAt(lstFeaturedProducts.SelectedIndex);
            }
        }

        /// <summary>
        /// Same remove-and-reinsert move as btnMoveUp_Click, applied to the featured products list.
        /// </summary>
        protected void btnFeaturedMoveUp_Click(object sender, EventArgs e)
        {
            if (lstFeaturedProducts.SelectedIndex != -1 && lstFeaturedProducts.SelectedIndex != 0)
            {
                int index = lstFeaturedProducts.SelectedIndex - 1;
                ListItem item = lstFeaturedProducts.Items[lstFeaturedProducts.SelectedIndex];
                lstFeaturedProducts.Items.RemoveAt(lstFeaturedProducts.SelectedIndex);
                lstFeaturedProducts.Items.Insert(index, item);
            }
        }

        /// <summary>
        /// Same as btnMoveDown_Click for featured products; a target index equal to the shortened
        /// count appends the item at the end.
        /// </summary>
        protected void btnFeaturedMoveDown_Click(object sender, EventArgs e)
        {

            if (lstFeaturedProducts.SelectedIndex != -1 && !(lstFeaturedProducts.SelectedIndex == lstFeaturedProducts.Items.Count - 1))
            {
                int index = lstFeaturedProducts.SelectedIndex + 1;
                ListItem item = lstFeaturedProducts.Items[lstFeaturedProducts.SelectedIndex];
                lstFeaturedProducts.Items.RemoveAt(lstFeaturedProducts.SelectedIndex);
                lstFeaturedProducts.Items.Insert(index, item);
            }
        }

        /// <summary>
        /// Shows the panel for the newly chosen mode, then clears every filtering value whatever
        /// the direction, so switching modes and back does not restore earlier selections.
        /// </summary>
        protected void ddlFilteringMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ddlFilteringMode.SelectedValue.Equals("Automatic"))
            {
                divAutomaticFiltering.Visible = true;
                divManualFiltering.Visible = false;
                divPaging.Visible = true;
                divSubhomes.Visible = true;
            }
            else if (ddlFilteringMode.SelectedValue.Equals("Manual"))
            {
                divManualFiltering.Visible = true;
                divAutomaticFiltering.Visible = false;
                divPaging.Visible = true;
                divSubhomes.Visible = true;
            }
            DeleteFilteringValues();
        }

        /// <summary>
        /// Empties both lists, unchecks the featured flag and unticks all automatic filter and rank
        /// items. Setting Checked in code does not raise CheckedChanged, so the featured and
        /// category panels keep their current visibility.
        /// </summary>
        private void DeleteFilteringValues()
        {
            lstCategories.Items.Clear();
            lstFeaturedProducts.Items.Clear();
            chkDisplayFeaturedProducts.Checked = false;
            foreach (ListItem item in chklstAutomaticFilter.Items)
            {
                item.Selected = false;
            }
            foreach (ListItem item in chklstRank.Items)
            {
                item.Selected = false;
            }
        }
    }
}
