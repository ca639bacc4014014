/*
 * An ASP.NET Web Forms user control that edits one category's display and search parameters, which
 * are held as string values in CategoryInfoModel.Parameters. OnInit fills the list controls, shows
 * or hides tables by category type, and copies every stored parameter into its control. It then
 * sets up client scripts for the inherit/specify radio pairs. Save runs Validate and writes
 * control values back into the same parameter list, finding or creating each entry through
 * GetCategoryParameter. The fixed guided browse list and its product directory mapping are kept on
 * the model: they are parsed from parameter strings on load, edited through grid row commands, and
 * serialized back only by applyChanges_Click.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Data.Entities.Parameters;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;

namespace EvlaRix.ModuleAdmin.Category
{
    public partial class ParameterControl : ControlBase
    {
        /// <summary>
        /// Service instance created with the control. It supplies the site's categories for the
        /// search panel dropdown and the category name shown in each fixed guided browse row.
        /// </summary>
        CategoryService _categoryService = ServiceFactory.CreateService<CategoryService> ();
        /// <summary>
        /// Supplies search options, search aspects and fixed guided browse records, each looked up
        /// by id.
        /// </summary>
        SearchCategoryService _searchCategoryService = ServiceFactory.CreateService<SearchCategoryService> ();

        /// <summary>
        /// Label for the keyword entry that LoadSearchAspects places between the placeholder and
        /// the category's real aspects.
        /// </summary>
        const string KeywordSearchAspectText = "Keyword";

        //Making this as a magic number - very sad for a production code but what other choice do I have to represent
        //a constant value for keyword search aspect which does not come from the model
        const string KeywordSearchAspectId = "0";

        /// <summary>
        /// The order of these steps matters. List items must exist before SetControlData assigns
        /// SelectedValue from stored parameters. SetClientValidation reads the Checked states that
        /// SetControlData has just set.
        /// </summary>
        protected override void OnInit (EventArgs e)
        {
            base.OnInit (e);

            InitializeButtons ();

            // The checkbox options must be present before SetControlData selects them from the
            // stored comma-separated settings.
            LoadMetaDataCheckboxOptions ();

            // Visibility depends only on the category's type and search flag, not on any stored
            // parameter value.
            ShowHideParameters ();

            // The search category dropdown is filled before SetControlData assigns the
            // ParameterInitialSearchCategory value to it.
            LoadSearchCategories ();

            // Adds the Show/Hide/Inherit items, the default naming rule and the search aspects
            // that SetControlData then selects from.
            LoadControlData ();

            SetControlData ();

            // Must run after SetControlData so the text boxes start disabled for whichever pairs
            // were loaded as inherited.
            SetClientValidation ();
        }

        /// <summary>
        /// Rebinds the fixed guided browse grid on every request, so it always shows the model's
        /// current collection, including one filled by SetControlData during OnInit.
        /// </summary>
        protected override void OnLoad (EventArgs e)
        {
            base.OnLoad (e);

            PopulateFixedGuidedBrowseListTable ();
        }

        /// <summary>
        /// Both popups open with no query values. The per-row edit links built in
        /// fixedGuidedBrowseList_RowDataBound open the same settings popup with an fgbid value.
        /// </summary>
        private void InitializeButtons ()
        {
            quickLinksButton.NavigateUrl = Navigation.GetPopupNavigationUrl (PopupControl.AddEditCategoryQuickLinks, null);
            addFixedGuidedBrowse.NavigateUrl = Navigation.GetPopupNavigationUrl (PopupControl.FixedGuidedBrowseProductDirectorySettings, null);
        }

        /// <summary>
        /// Gives every display radio list the same three choices with Inherit preselected. A stored
        /// parameter applied later by SetControlData replaces that default.
        /// </summary>
        private void LoadControlData ()
        {
            // The order of this list is the order the items appear in each radio list: Yes, No,
            // Inherit.
            var statuses = new List<DisplayStatus> { DisplayStatus.Show, DisplayStatus.Hide, DisplayStatus.Inherit };

            //Load Data for Buttons
            LoadData (rblVendorProfileLink, statuses, DisplayStatus.Inherit);
            LoadData (rblShowImageInComparePage, statuses, DisplayStatus.Inherit);
            LoadData (rblShowManufacturer, statuses, DisplayStatus.Inherit);
            LoadData (rblShowDistributor, statuses, DisplayStatus.Inherit);
            LoadData (rblShowSpecification, statuses, DisplayStatus.Inherit);
            LoadData (rblShowItemPrice, statuses, DisplayStatus.Inherit);
            LoadData (rblShowLinkToItemDetail, statuses, DisplayStatus.Inherit);
            LoadData (rblShowLinkToContentAssociation, statuses, DisplayStatus.Inherit);
            LoadData (rblShowLinkToVendorProductPage, statuses, DisplayStatus.Inherit);
            LoadData (rblShowRequestInfoForAllButton, statuses, DisplayStatus.Inherit);
            LoadData (rblShowHorizontalRequestInfoForAllButton, statuses, DisplayStatus.Inherit);
            LoadData (rblShowVerticalMatrixImages, statuses, DisplayStatus.Inherit);
            LoadData (rblDisplayRelatedProductImages, statuses, DisplayStatus.Inherit);
            LoadData (rbdlShowRequestInformationLink, statuses, DisplayStatus.Inherit);

            // Writes a default naming rule for search categories. SetControlData runs afterwards
            // and overwrites it when a ParameterSearchCategoryNamingRule value is stored.
            LoadDefaultSearchCategoryNamingRule ();

            LoadSearchAspects ();
        }

        /// <summary>
        /// Adds one item per status. The item's value is the status's integer value, formatted with
        /// the invariant culture so it matches what Save stores and what SetControlData assigns
        /// back as SelectedValue. Show and Hide get the labels Yes and No, and any other status
        /// shows its enum name. The item equal to defaultStatus is marked selected. Calling this
        /// twice on one list would add a second set of items.
        /// </summary>
        private void LoadData (RadioButtonList rdblControl, List<DisplayStatus> statuses, DisplayStatus defaultStatus)
        {
            foreach (DisplayStatus status in statuses) {
                ListItem item = null;
                switch (status) {
                    case DisplayStatus.Show:
                        item = new ListItem ("Yes", (( int ) status).ToString (CultureInfo.InvariantCulture));
                        break;
                    case DisplayStatus.Hide:
                        item = new ListItem ("No", (( int ) status).ToString (CultureInfo.InvariantCulture));
                        break;
                    default:
                        // Inherit falls through to here and is labelled with its enum name.
                        item = new ListItem (status.ToString (), (( int ) status).ToString (CultureInfo.InvariantCulture));
                        break;
                }

                if (status == defaultStatus)
                    item.Selected = true;

                rdblControl.Items.Add (item);
            }
        }

        /// <summary>
        /// For each inherit/specify radio pair, clicking inherit clears and disables the matching
        /// text box in the browser, and clicking specify enables it again. The $get client function
        /// finds the box by its ClientID.
        /// </summary>
        private void SetClientValidation ()
        {
            string onClick = "$get('" + txtSpecLength.ClientID + "').value = '';" +
                             "$get('" + txtSpecLength.ClientID + "').disabled = true";
            rdbInheritSpecLength.Attributes.Add ("onclick", onClick);

            onClick = "$get('" + txtSpecLength.ClientID + "').disabled = false";
            rdbSpecifySpecLength.Attributes.Add ("onclick", onClick);

            onClick = "$get('" + txtButtonText.ClientID + "').value = '';" +
                      "$get('" + txtButtonText.ClientID + "').disabled = true";
            rdbInheritButtonText.Attributes.Add ("onclick", onClick);

            onClick = "$get('" + txtButtonText.ClientID + "').disabled = false";
            rdbSpecifyButtonText.Attributes.Add ("onclick", onClick);

            onClick = "$get('" + txtAllButtonText.ClientID + "').value = '';" +
                      "$get('" + txtAllButtonText.ClientID + "').disabled = true";
            rdbInheritAllButtonText.Attributes.Add ("onclick", onClick);

            onClick = "$get('" + txtAllButtonText.ClientID + "').disabled = false";
            rdbSpecifyAllButtonText.Attributes.Add ("onclick", onClick);

            onClick = "$get('" + txtSelectedInfoText.ClientID + "').value = '';" +
                      "$get('" + txtSelectedInfoText.ClientID + "').disabled = true";
            rdbInheritSelectedInfo.Attributes.Add ("onclick", onClick);

            onClick = "$get('" + txtSelectedInfoText.ClientID + "').disabled = false";
            rdbSpecifySelectedInfo.Attributes.Add ("onclick", onClick);

            // Mirrors the client behaviour on the server, so a pair loaded as inherited renders
            // with its text box already disabled.
            if (rdbInheritSpecLength.Checked)
                txtSpecLength.Enabled = false;
            if (rdbInheritButtonText.Checked)
                txtButtonText.Enabled = false;
            if (rdbInheritAllButtonText.Checked)
                txtAllButtonText.Enabled = false;
            if (rdbInheritSelectedInfo.Checked)
                txtSelectedInfoText.Enabled = false;
        }

        /// <summary>
        /// Copies each stored parameter into its control by ParameterType. Parameter types with no
        /// case here are ignored. For the radio lists filled in LoadControlData, the stored value
        /// has to be one of the status integer strings written by Save. Later entries of the same
        /// type overwrite earlier ones.
        /// </summary>
        private void SetControlData ()
        {
            foreach (CategoryParameter parameter in CategoryInfoModel.Parameters) {
                switch (parameter.ParameterType) {
                    case ParameterType.SpecificationLength:
                        // An empty value selects the inherit button. Any other value selects
                        // specify and puts the value in the text box. This is the inverse of
                        // GetSpecifiedTextBoxValue in Save.
                        SetRadioButtonsAndTextField (parameter.ParameterValue, rdbInheritSpecLength, rdbSpecifySpecLength, txtSpecLength);
                        break;
                    case ParameterType.AddRequestButtonText:
                        SetRadioButtonsAndTextField (parameter.ParameterValue, rdbInheritButtonText, rdbSpecifyButtonText, txtButtonText);
                        break;
                    case ParameterType.RequestForItems:
                        SetRadioButtonsAndTextField (parameter.ParameterValue, rdbInheritAllButtonText, rdbSpecifyAllButtonText, txtAllButtonText);
                        break;
                    case ParameterType.SelectedItemsRequestInformationMessage:
                        SetRadioButtonsAndTextField (parameter.ParameterValue, rdbInheritSelectedInfo, rdbSpecifySelectedInfo, txtSelectedInfoText);
                        break;
                    case ParameterType.SpecificationRows:
                        txtNoOfRows.Text = parameter.ParameterValue;
                        break;
                    case ParameterType.ShowVendorProfileLink:
                        rblVendorProfileLink.SelectedValue = parameter.ParameterValue;
                        break;
                    case ParameterType.DirectClickThrough:
                        rblDirectClickTrough.SelectedValue = parameter.ParameterValue;
                        break;
                    case ParameterType.DisplayRelatedProductImage:
                        rblDisplayRelatedProductImages.SelectedValue = parameter.ParameterValue;
                        break;
                    case ParameterType.ShowImageInCompare:
                        rblShowImageInComparePage.SelectedValue = parameter.ParameterValue;
                        break;
                    case ParameterType.ShowManufacturer:
                        rblShowManufacturer.SelectedValue = parameter.ParameterValue;
                        break;
                    case ParameterType.ShowDistributor:
                        rblShowDistributor.SelectedValue = parameter.ParameterValue;
                        break;
                    case ParameterType.ShowSpecification:
                        rblShowSpecification.SelectedValue = parameter.ParameterValue;
                        break;
                    case ParameterType.ShowItemPrice:
                        rblShowItemPrice.SelectedValue = parameter.ParameterValue;
                        break;
                    case ParameterType.ShowLinkToItemDetail:
                        rblShowLinkToItemDetail.SelectedValue = parameter.ParameterValue;
                        break;
                    case ParameterType.ShowLinkToContentAssociation:
                        rblShowLinkToContentAssociation.SelectedValue = parameter.ParameterValue;
                        break;
                    case ParameterType.ShowLinkToVendorProductPage:
                        rblShowLinkToVendorProductPage.SelectedValue = parameter.ParameterValue;
                        break;
                    case ParameterType.ShowRequestInformationForAllButton:
                        rblShowRequestInfoForAllButton.SelectedValue = parameter.ParameterValue;
                        break;
                    case ParameterType.ShowHorizontalRequestInformationForAllButton:
                        rblShowHorizontalRequestInfoForAllButton.SelectedValue = parameter.ParameterValue;
                        break;
                    case ParameterType.ShowVerticallyStackedMatrixImages:
                        rblShowVerticalMatrixImages.SelectedValue = parameter.ParameterValue;
                        break;
                    case ParameterType.ParameterInitialSearchCategory:
                        // This dropdown only has items for categories that are not search
                        // categories; see LoadSearchCategories.
                        ddlSearchPanelCategory.SelectedValue = parameter.ParameterValue;
                        break;
                    case ParameterType.DisplayColumnConfiguredMatrix:
                        rblColumnBasedMatrix.SelectedValue = parameter.ParameterValue;
                        break;
                    case ParameterType.EnableVendorCompression:
                        rblEnableVendorCompression.SelectedValue = parameter.ParameterValue;
                        break;
                    case ParameterType.DisplaySingleGuidedBrowseImage:
                        addSingleImageClassRadio.SelectedValue = parameter.ParameterValue;
                        break;

                    case ParameterType.VendorCompressionInitialCount:
                        txtVendorCompressionInitialCount.Text = parameter.ParameterValue;
                        break;
                    case ParameterType.VendorsPerPage:
                        txtVendorsPerPage.Text = parameter.ParameterValue;
                        break;
                    case ParameterType.VendorCompressionExpandCount:
                        txtVendorCompressionExpandCount.Text = parameter.ParameterValue;
                        break;
                    case ParameterType.DisplayLeadsLinkForRelatedCategoryItems:
                        rblCategoryLevelLeads.SelectedValue = parameter.ParameterValue;
                        break;
                    case ParameterType.FixedGuidedBrowseItemDisplayCount:
                        txtFeaturedItemCount.Text = parameter.ParameterValue;
                        break;
                    case ParameterType.CategoryMappingSearchAspectFilteringPercentage:
                        txtFeaturedRelavancyPercentage.Text = parameter.ParameterValue;
                        break;
                    case ParameterType.CompletenessMultiplier:
                        txtCompletenessMultiplier.Text = parameter.ParameterValue;
                        break;
                    case ParameterType.BusinessValueMultiplier:
                        txtBusinessValueMultiplier.Text = parameter.ParameterValue;
                        break;
                    case ParameterType.DisplayMissingProducts:
                        rblDisplayMissingProducts.SelectedValue = parameter.ParameterValue;
                        break;
                    case ParameterType.ParameterDisplayVendorFilter:
                        rblDisplayVendorFilter.SelectedValue = parameter.ParameterValue;
                        break;
                    case ParameterType.ParameterSearchCategoryNamingRule:
                        txtSearchCategoryNamingRule.Text = parameter.ParameterValue;
                        break;
                    case ParameterType.ShowRequestInformationLink:
                        rbdlShowRequestInformationLink.SelectedValue = parameter.ParameterValue;
                        break;
                    case ParameterType.ParameterSearchPanelTitle:
                        txtSearchPanelTitle.Text = parameter.ParameterValue;
                        break;
                    case ParameterType.ShowSecondaryProductActions:
                        rblShowSecondaryAction.SelectedValue = parameter.ParameterValue;
                        break;
                    case ParameterType.ShowVendorAddressInMatrixAndList:
                        rblShowVendorAddress.SelectedValue = parameter.ParameterValue;
                        break;
                    case ParameterType.ParameterDynamicSiteMapDisplayOption:
                        rblOverridePageTitle.SelectedValue = parameter.ParameterValue;
                        break;
                    case ParameterType.OverrideCategoryPageTitle:
                        rblOverrideCategoryPageTitle.SelectedValue = parameter.ParameterValue;
                        break;
                    case ParameterType.DisplayRatings:
                        rblDisplayRatings.SelectedValue = parameter.ParameterValue;
                        break;
                    case ParameterType.IncludeCatalogNumberInMetaDataSettings:
                        // The value is a comma-separated list of checkbox values, for example
                        // "IncludeInTitleAndDesc,IncludeInHeadingTag", which ticks both boxes.
                        SetCheckboxSettings (includeCatalogNumberSettings, parameter.ParameterValue, ',');
                        break;
                    case ParameterType.IncludeQuantityInMetaDataSettings:
                        SetCheckboxSettings (includeQuantitySettings, parameter.ParameterValue, ',');
                        break;
                    case ParameterType.ParameterCategoryDescriptionSingular:
                        txtCategoryDescriptionSingular.Text = parameter.ParameterValue;
                        break;
                    case ParameterType.ParameterCategoryDescriptionPlural:
                        txtCategoryDescriptionPlural.Text = parameter.ParameterValue;
                        break;
                    case ParameterType.ParameterDefaultShowProductsInInitialView:
                        // Save stores Checked.ToString(), that is "True" or "False", which
                        // Convert.ToBoolean reads back. Other text makes Convert.ToBoolean throw a
                        // FormatException.
                        defaultShowProductsInInitialView.Checked = Convert.ToBoolean(parameter.ParameterValue);
                        break;
                    case ParameterType.ParameterDefaultSearchText:
                        defaultSearchText.Text = parameter.ParameterValue;
                        break;
                    case ParameterType.ParameterDefaultSearchAspect:
                        // Matches the values added by LoadSearchAspects: empty for the
                        // placeholder, "0" for keyword, or an aspect id.
                        defaultSearchAspect.SelectedValue = parameter.ParameterValue;
                        break;
                    case ParameterType.ParameterDefaultSearchOptionIds:
                        // Adds the stored options to the list box. It does not clear items already
                        // there.
                        LoadSelectedSearchOptions (defaultSearchOptions, parameter.ParameterValue);
                        break;
                    case ParameterType.ParameterFixedGuidedBrowseIds:
                        // Fills the model's fixed guided browse collection only when the model
                        // does not already hold one.
                        LoadFixedGuidedBrowseList (parameter.ParameterValue);
                        break;
                    case ParameterType.ParameterProductDirectoryMapping:
                        // Parses the mapping string into the model only when the model does not
                        // already hold a mapping.
                        LoadProductDirectoryMapping (parameter.ParameterValue);
                        break;
                    case ParameterType.ParameterShowSearchText:
                        showSearchText.SelectedValue = parameter.ParameterValue;
                        break;
                    case ParameterType.ParameterVendorFilterPanelFiltering:
                        VendorFilterFiltering.SelectedValue = parameter.ParameterValue;
                        break;
                    case ParameterType.ParameterShowCitationsOption:
                        showCitationsOptions.SelectedValue = parameter.ParameterValue;
                        break;
                }
            }
        }

        /// <summary>
        /// Only leaf-level categories show the leaf parameter table. Leaf categories that are also
        /// search categories additionally hide the search panel table and the fixed guided browse
        /// section, and show the guided browse parameters. Other categories, or a null category,
        /// leave each table as declared.
        /// </summary>
        private void ShowHideParameters ()
        {
            if (CategoryInfoModel.Category != null && CategoryInfoModel.Category.Type == CategoryType.LeafLevelCategory) {
                tableLeafParameters.Visible = true;

                if (CategoryInfoModel.Category.IsSearchCategory) {
                    tableShowSearchPanel.Visible = false;
                    fixedGuidedBrowses.Visible = false;
                    tableGuidedBrowseParameters.Visible = true;
                }
            }
        }

        /// <summary>
        /// Fills the dropdown only for categories that are not search categories. The first item is
        /// "None" with an empty value, followed by each search category of the current site, with
        /// its id formatted in the invariant culture as the value.
        /// </summary>
        private void LoadSearchCategories ()
        {
            if (CategoryInfoModel.Category != null && !CategoryInfoModel.Category.IsSearchCategory) {
                ddlSearchPanelCategory.Items.Add (new ListItem ("None", string.Empty));
                var categories = _categoryService.GetCategoriesBySiteId (AdminContext.Current.Site.Id);
                foreach (var category in categories.Where (c => c.IsSearchCategory)) {
                    ddlSearchPanelCategory.Items.Add (new ListItem (category.Name, category.Id.ToString (CultureInfo.InvariantCulture)));
                }
            }
        }

        /// <summary>
        /// The selected button is the one checked when parameterValue is null or empty, and
        /// unselected is checked otherwise. The text box is written only in the second case, so an
        /// inherited value leaves it as it was.
        /// </summary>
        private void SetRadioButtonsAndTextField (string parameterValue, RadioButton selected, RadioButton unselected, TextBox textBox)
        {
            if (string.IsNullOrEmpty (parameterValue)) {
                selected.Checked = true;
                unselected.Checked = false;
            }
            else {
                selected.Checked = false;
                unselected.Checked = true;
                textBox.Text = parameterValue;
            }
        }

        /// <summary>
        /// Gets the paramter for the category when provided with category parameter.
        /// If data is as yet not saved for the category, then this will return a new CategoryParameter with parameterType set to an enum value provided
        /// </summary>
        /// <returns>CategoryParameter</returns>
        /// <param name="parameterType">
        /// The ParameterType whose data to load from the database
        /// If a value exists for the parameterType in the database, then it will get loaded.
        /// If a value does not exist, then a new CategoryParameter would be returned with the ParameterType set
        /// </param>
        private CategoryParameter GetCategoryParameter (ParameterType parameterType)
        {
            // Returns the first parameter of the type. When there is none, a new enabled entry is
            // added to the model's list straight away. Later calls for the same type then find
            // that entry, and the caller's ParameterValue assignment changes the list in place.
            var parameter = CategoryInfoModel.Parameters.FirstOrDefault (p => p.ParameterType == parameterType);
            if (parameter == null) {
                parameter = new CategoryParameter { ParameterType = parameterType, Enabled = true };
                CategoryInfoModel.Parameters.Add (parameter);
            }

            return parameter;
        }

        /// <summary>
        /// Returns the box text only while the specify button is checked. Otherwise it returns an
        /// empty string, which SetControlData reads back as inherit.
        /// </summary>
        private string GetSpecifiedTextBoxValue (RadioButton specified, TextBox textBox)
        {
            var paramterValue = string.Empty;

            if (specified.Checked)
                paramterValue = textBox.Text;

            return paramterValue;
        }

        /// <summary>
        /// Builds one token per search group in the category's tab info. For groups 5 and 9 it
        /// gives "[[g:5:g]] [[g:9:g]] ", with a trailing space that Save removes with Trim.
        /// </summary>
        private void LoadDefaultSearchCategoryNamingRule ()
        {
            if (CategoryInfoModel.Category.IsSearchCategory) {
                var categoryNamingRule = new StringBuilder ();
                foreach (var searchGroup in CategoryInfoModel.CategoryTabInfo.SearchGroups) {
                    categoryNamingRule.AppendFormat ("[[g:{0}:g]] ", searchGroup.CategorySearchGroup.SearchGroupId);
                }

                txtSearchCategoryNamingRule.Text = categoryNamingRule.ToString ();
            }
        }

        /// <summary>
        /// Updates CategoryInfoModel.Parameters in memory and nothing else. It writes nothing when
        /// Validate fails or there is no category. Which parameters are written depends on the
        /// category: leaf-level categories get the display settings; search categories get the
        /// search panel settings; other categories get the initial search category and page title
        /// override. Four featured/ranking values are written for every category. The fixed guided
        /// browse ids and mapping are not touched here; applyChanges_Click writes them.
        /// </summary>
        public override void Save ()
        {
            CategoryParameter categoryParameter = new CategoryParameter ();

            // Validate runs first, so its error message is posted even when there is no category
            // to save.
            if (Validate () && CategoryInfoModel.Category != null) {
                if (CategoryInfoModel.Category.Type == CategoryType.LeafLevelCategory) {
                    categoryParameter = GetCategoryParameter (ParameterType.SpecificationLength);
                    // When inherit is chosen this stores an empty string, so the next load selects
                    // inherit again.
                    categoryParameter.ParameterValue = GetSpecifiedTextBoxValue (rdbSpecifySpecLength, txtSpecLength);

                    categoryParameter = GetCategoryParameter (ParameterType.AddRequestButtonText);
                    categoryParameter.ParameterValue = GetSpecifiedTextBoxValue (rdbSpecifyButtonText, txtButtonText);

                    categoryParameter = GetCategoryParameter (ParameterType.RequestForItems);
                    categoryParameter.ParameterValue = GetSpecifiedTextBoxValue (rdbSpecifyAllButtonText, txtAllButtonText);

                    categoryParameter = GetCategoryParameter (ParameterType.SelectedItemsRequestInformationMessage);
                    categoryParameter.ParameterValue = GetSpecifiedTextBoxValue (rdbSpecifySelectedInfo, txtSelectedInfoText);

                    categoryParameter = GetCategoryParameter (ParameterType.SpecificationRows);
                    categoryParameter.ParameterValue = txtNoOfRows.Text;

                    categoryParameter = GetCategoryParameter (ParameterType.ShowVendorProfileLink);
                    categoryParameter.ParameterValue = rblVendorProfileLink.SelectedValue;

                    categoryParameter = GetCategoryParameter (ParameterType.DisplayRelatedProductImage);
                    categoryParameter.ParameterValue = rblDisplayRelatedProductImages.SelectedValue;

                    categoryParameter = GetCategoryParameter (ParameterType.ShowImageInCompare);
                    categoryParameter.ParameterValue = rblShowImageInComparePage.SelectedValue;

                    categoryParameter = GetCategoryParameter (ParameterType.ShowManufacturer);
                    categoryParameter.ParameterValue = rblShowManufacturer.SelectedValue;

                    categoryParameter = GetCategoryParameter (ParameterType.ShowDistributor);
                    categoryParameter.ParameterValue = rblShowDistributor.SelectedValue;

                    categoryParameter = GetCategoryParameter (ParameterType.ShowSpecification);
                    categoryParameter.ParameterValue = rblShowSpecification.SelectedValue;

                    categoryParameter = GetCategoryParameter (ParameterType.ShowItemPrice);
                    categoryParameter.ParameterValue = rblShowItemPrice.SelectedValue;

                    categoryParameter = GetCategoryParameter (ParameterType.ShowLinkToItemDetail);
                    categoryParameter.ParameterValue = rblShowLinkToItemDetail.SelectedValue;

                    categoryParameter = GetCategoryParameter (ParameterType.ShowLinkToContentAssociation);
                    categoryParameter.ParameterValue = rblShowLinkToContentAssociation.SelectedValue;

                    categoryParameter = GetCategoryParameter (ParameterType.ShowLinkToVendorProductPage);
                    categoryParameter.ParameterValue = rblShowLinkToVendorProductPage.SelectedValue;

                    categoryParameter = GetCategoryParameter (ParameterType.ShowRequestInformationForAllButton);
                    categoryParameter.ParameterValue = rblShowRequestInfoForAllButton.SelectedValue;

                    categoryParameter = GetCategoryParameter (ParameterType.ShowHorizontalRequestInformationForAllButton);
                    categoryParameter.ParameterValue = rblShowHorizontalRequestInfoForAllButton.SelectedValue;

                    categoryParameter = GetCategoryParameter (ParameterType.ShowVerticallyStackedMatrixImages);
                    categoryParameter.ParameterValue = rblShowVerticalMatrixImages.SelectedValue;

                    categoryParameter = GetCategoryParameter (ParameterType.DirectClickThrough);
                    categoryParameter.ParameterValue = rblDirectClickTrough.SelectedValue;

                    categoryParameter = GetCategoryParameter (ParameterType.DisplayColumnConfiguredMatrix);
                    categoryParameter.ParameterValue = rblColumnBasedMatrix.SelectedValue;

                    categoryParameter = GetCategoryParameter (ParameterType.EnableVendorCompression);
                    categoryParameter.ParameterValue = rblEnableVendorCompression.SelectedValue;

                    categoryParameter = GetCategoryParameter (ParameterType.DisplaySingleGuidedBrowseImage);
                    categoryParameter.ParameterValue = addSingleImageClassRadio.SelectedValue;

                    categoryParameter = GetCategoryParameter (ParameterType.VendorCompressionInitialCount);
                    categoryParameter.ParameterValue = txtVendorCompressionInitialCount.Text;

                    categoryParameter = GetCategoryParameter (ParameterType.VendorsPerPage);
                    categoryParameter.ParameterValue = txtVendorsPerPage.Text;

                    categoryParameter = GetCategoryParameter (ParameterType.VendorCompressionExpandCount);
                    categoryParameter.ParameterValue = txtVendorCompressionExpandCount.Text;

                    categoryParameter = GetCategoryParameter (ParameterType.DisplayLeadsLinkForRelatedCategoryItems);
                    categoryParameter.ParameterValue = rblCategoryLevelLeads.SelectedValue;

                    categoryParameter = GetCategoryParameter (ParameterType.DisplayMissingProducts);
                    categoryParameter.ParameterValue = rblDisplayMissingProducts.SelectedValue;

                    categoryParameter = GetCategoryParameter (ParameterType.ShowRequestInformationLink);
                    categoryParameter.ParameterValue = rbdlShowRequestInformationLink.SelectedValue;

                    categoryParameter = GetCategoryParameter (ParameterType.ShowSecondaryProductActions);
                    categoryParameter.ParameterValue = rblShowSecondaryAction.SelectedValue;

                    categoryParameter = GetCategoryParameter (ParameterType.ShowVendorAddressInMatrixAndList);
                    categoryParameter.ParameterValue = rblShowVendorAddress.SelectedValue;

                    categoryParameter = GetCategoryParameter (ParameterType.DisplayRatings);
                    categoryParameter.ParameterValue = rblDisplayRatings.SelectedValue;

                    categoryParameter = GetCategoryParameter (ParameterType.IncludeCatalogNumberInMetaDataSettings);
                    // Stores the ticked checkbox values joined by a comma, the same delimiter
                    // SetCheckboxSettings splits on.
                    categoryParameter.ParameterValue = GetSelectedCheckboxValue (includeCatalogNumberSettings, ',');

                    categoryParameter = GetCategoryParameter (ParameterType.IncludeQuantityInMetaDataSettings);
                    categoryParameter.ParameterValue = GetSelectedCheckboxValue (includeQuantitySettings, ',');

                    categoryParameter = GetCategoryParameter (ParameterType.ParameterShowCitationsOption);
                    categoryParameter.ParameterValue = showCitationsOptions.SelectedValue;
                }

                // The search branch and the else branch run for leaf and non-leaf categories
                // alike. Exactly one of them runs.
                if (CategoryInfoModel.Category.IsSearchCategory) {
                    categoryParameter = GetCategoryParameter (ParameterType.ParameterDisplayVendorFilter);
                    categoryParameter.ParameterValue = rblDisplayVendorFilter.SelectedValue;

                    categoryParameter = GetCategoryParameter (ParameterType.ParameterSearchCategoryNamingRule);
                    // Trim removes the trailing space left by LoadDefaultSearchCategoryNamingRule,
                    // and any the user typed.
                    categoryParameter.ParameterValue = txtSearchCategoryNamingRule.Text.Trim ();

                    categoryParameter = GetCategoryParameter (ParameterType.ParameterSearchPanelTitle);
                    categoryParameter.ParameterValue = txtSearchPanelTitle.Text.Trim ();

                    categoryParameter = GetCategoryParameter (ParameterType.ParameterDynamicSiteMapDisplayOption);
                    categoryParameter.ParameterValue = rblOverridePageTitle.SelectedValue;

                    categoryParameter = GetCategoryParameter (ParameterType.ParameterCategoryDescriptionSingular);
                    categoryParameter.ParameterValue = txtCategoryDescriptionSingular.Text.Trim ();

                    categoryParameter = GetCategoryParameter (ParameterType.ParameterCategoryDescriptionPlural);
                    categoryParameter.ParameterValue = txtCategoryDescriptionPlural.Text.Trim ();

                    categoryParameter = GetCategoryParameter (ParameterType.ParameterDefaultShowProductsInInitialView);
                    // Written as "True" or "False" so that Convert.ToBoolean in SetControlData can
                    // parse it back.
                    categoryParameter.ParameterValue = defaultShowProductsInInitialView.Checked.ToString ();

                    categoryParameter = GetCategoryParameter (ParameterType.ParameterDefaultSearchText);
                    categoryParameter.ParameterValue = defaultSearchText.Text;

                    categoryParameter = GetCategoryParameter (ParameterType.ParameterDefaultSearchAspect);
                    categoryParameter.ParameterValue = defaultSearchAspect.SelectedValue;

                    categoryParameter = GetCategoryParameter (ParameterType.ParameterDefaultSearchOptionIds);
                    // Every item in the list box is stored, not only the selected ones. The values
                    // are search option ids, and LoadSelectedSearchOptions passes the joined
                    // string back to the service on the next load.
                    categoryParameter.ParameterValue = StringHelper.GetCommaSeparatedString (defaultSearchOptions.Items.Cast<ListItem> (), li => li.Value);

                    categoryParameter = GetCategoryParameter (ParameterType.ParameterShowSearchText);
                    categoryParameter.ParameterValue = showSearchText.SelectedValue;

                    categoryParameter = GetCategoryParameter (ParameterType.ParameterVendorFilterPanelFiltering);
                    categoryParameter.ParameterValue = VendorFilterFiltering.SelectedValue;
                }
                else {
                    categoryParameter = GetCategoryParameter (ParameterType.ParameterInitialSearchCategory);
                    categoryParameter.ParameterValue = ddlSearchPanelCategory.SelectedValue;

                    categoryParameter = GetCategoryParameter (ParameterType.OverrideCategoryPageTitle);
                    categoryParameter.ParameterValue = rblOverrideCategoryPageTitle.SelectedValue;
                }

                // These four values are written whatever the category type, trimmed of surrounding
                // spaces.
                categoryParameter = GetCategoryParameter (ParameterType.FixedGuidedBrowseItemDisplayCount);
                categoryParameter.ParameterValue = txtFeaturedItemCount.Text.Trim ();

                categoryParameter = GetCategoryParameter (ParameterType.CategoryMappingSearchAspectFilteringPercentage);
                categoryParameter.ParameterValue = txtFeaturedRelavancyPercentage.Text.Trim ();

                categoryParameter = GetCategoryParameter (ParameterType.CompletenessMultiplier);
                categoryParameter.ParameterValue = txtCompletenessMultiplier.Text.Trim ();

                categoryParameter = GetCategoryParameter (ParameterType.BusinessValueMultiplier);
                categoryParameter.ParameterValue = txtBusinessValueMultiplier.Text.Trim ();
            }
        }

        /// <summary>
        /// Both checkbox lists get the same two options. The item values are the fixed keys that
        /// the stored parameter strings contain, and the labels come from ParameterHelper.
        /// </summary>
        private void LoadMetaDataCheckboxOptions ()
        {
            includeCatalogNumberSettings.Items.Add (new ListItem (ParameterHelper.GetParameterSettingText ("IncludeInTitleAndDesc"), "IncludeInTitleAndDesc"));
            includeCatalogNumberSettings.Items.Add (new ListItem (ParameterHelper.GetParameterSettingText ("IncludeInHeadingTag"), "IncludeInHeadingTag"));

            includeQuantitySettings.Items.Add (new ListItem (ParameterHelper.GetParameterSettingText ("IncludeInTitleAndDesc"), "IncludeInTitleAndDesc"));
            includeQuantitySettings.Items.Add (new ListItem (ParameterHelper.GetParameterSettingText ("IncludeInHeadingTag"), "IncludeInHeadingTag"));
        }

        /// <summary>
        /// Splits the stored string on the delimiter, or treats it as a single value when no
        /// delimiter is given, and ticks each item whose value matches. Unknown tokens are skipped,
        /// and null or empty input changes nothing. For example, "IncludeInHeadingTag" with ','
        /// ticks only that box.
        /// </summary>
        private void SetCheckboxSettings (CheckBoxList checkboxListControl, string parameterValue, char? delimiter)
        {
            if (!string.IsNullOrEmpty (parameterValue)) {
                string[] metaDataParameterValue = null;
                if (delimiter.HasValue)
                    metaDataParameterValue = parameterValue.Split (delimiter.Value);
                else
                    metaDataParameterValue = new string[] { parameterValue };

                foreach (string parameter in metaDataParameterValue) {
                    if (checkboxListControl.Items.FindByValue (parameter) != null)
                        checkboxListControl.Items.FindByValue (parameter).Selected = true;
                }
            }
        }

        /// <summary>
        /// Returns an empty string when the list or the delimiter is null. Otherwise it passes the
        /// ticked items' values and the delimiter as a string to StringHelper.GetSeparatedString.
        /// </summary>
        private string GetSelectedCheckboxValue (CheckBoxList checkboxListControl, char? delimiter)
        {
            var paramterValue = string.Empty;

            if (checkboxListControl != null && delimiter.HasValue) {
                var selectedItems = checkboxListControl.Items.Cast<ListItem> ().Where (li => li.Selected);
                Func<ListItem, object> valueSelector = li => li.Value;
                paramterValue = StringHelper.GetSeparatedString (selectedItems, valueSelector, delimiter.Value.ToString ());
            }

            return paramterValue;
        }

        /// <summary>
        /// Adds a search option by the id typed into the selector. The text must be non-empty, not
        /// already an item value, and parse as an int, and the service must return an option for
        /// it. The box is cleared only after a successful add, so rejected input stays visible. The
        /// change affects only the list box until Save stores its values.
        /// </summary>
        protected void addSearchOption_click (object sender, EventArgs e)
        {
            int searchOptionId;
            if (!string.IsNullOrEmpty (defaultSearchOptionSelector.Text) && defaultSearchOptions.Items.FindByValue (defaultSearchOptionSelector.Text) == null && int.TryParse (defaultSearchOptionSelector.Text, out searchOptionId)) {
                var searchOption = _searchCategoryService.GetSearchOption (searchOptionId);
                if (searchOption != null) {
                    defaultSearchOptions.Items.Add (new ListItem (searchOption.Name, searchOption.Id.ToString ()));
                    defaultSearchOptionSelector.Text = string.Empty;
                }
            }
        }

        /// <summary>
        /// Removes the list's selected item, if any. The stored parameter changes only when Save
        /// runs.
        /// </summary>
        protected void removeSearchOption_click (object sender, EventArgs e)
        {
            if (defaultSearchOptions.SelectedItem != null) {
                defaultSearchOptions.Items.Remove (defaultSearchOptions.SelectedItem);
            }
        }

        /// <summary>
        /// The placeholder has an empty value, which Validate treats as no aspect chosen. The
        /// keyword entry uses KeywordSearchAspectId. The category's own aspects follow in service
        /// order, each with its id as the value.
        /// </summary>
        private void LoadSearchAspects ()
        {
            CategorySearchAspectCollection aspects = _searchCategoryService.GetSearchAspectsByCategoryId (CategoryInfoModel.Category.Id);

            defaultSearchAspect.Items.Add (new ListItem (" - Select - ", string.Empty));

            defaultSearchAspect.Items.Add (new ListItem (KeywordSearchAspectText, KeywordSearchAspectId));

            foreach (var aspect in aspects) {
                defaultSearchAspect.Items.Add (new ListItem (aspect.AspectName, aspect.Id.ToString ()));
            }
        }

        /// <summary>
        /// Passes the stored comma-separated id string to the service unchanged and appends one
        /// item per option it returns.
        /// </summary>
        private void LoadSelectedSearchOptions (ListBox control, string commaSeperatedSearchOptions)
        {
            if (!string.IsNullOrEmpty (commaSeperatedSearchOptions)) {
                var searchOptions = _searchCategoryService.GetSearchOptions (commaSeperatedSearchOptions);
                foreach (var option in searchOptions) {
                    control.Items.Add (new ListItem (option.Name, option.Id.ToString ()));
                }
            }
        }

        /// <summary>
        /// Validation Helper for Parameter Tab
        /// </summary>
        public override bool Validate ()
        {
            StringBuilder sb = new StringBuilder ();
            bool isValid = true;

            // An aspect choice, including Keyword, is rejected when products are not shown in the
            // initial view and there is neither search text nor at least one search option. For
            // example: Keyword selected, empty text, no options and the box unchecked fails.
            // Adding one option passes.
            if (!defaultShowProductsInInitialView.Checked && !string.IsNullOrEmpty (defaultSearchAspect.SelectedValue) && string.IsNullOrEmpty (defaultSearchText.Text) && !defaultSearchOptions.Items.Cast<ListItem> ().Any ()) {
                isValid = false;
                sb.AppendLine ("A Search Aspect Needs to Be Complimented by a Search Text or Search Option(s).");
            }

            if (!isValid) {
                // Every failure message is posted as a single error notification.
                NotifyHelper.SetMessage (sb.ToString (), "error");
            }

            return isValid;
        }

        /// <summary>
        /// Resolves the comma-separated ids through the service into a new collection on the model.
        /// The model keeps this collection, so the grid rebound in OnLoad and later row commands
        /// all work on the same instance.
        /// </summary>
        private void LoadFixedGuidedBrowseList (string fixedGuidedBrowseIds)
        {
            if (CategoryInfoModel.FixedGuidedBrowseCollection == null && !string.IsNullOrEmpty (fixedGuidedBrowseIds)) {
                CategoryInfoModel.FixedGuidedBrowseCollection = new FixedGuidedBrowseCollection ();
                CategoryInfoModel.FixedGuidedBrowseCollection.AddRange (_searchCategoryService.GetFixedGuidedBrowseCollection (fixedGuidedBrowseIds));
            }
        }

        /// <summary>
        /// The stored format is records separated by '|', each "guidedBrowseId;settings", where
        /// settings are ','-separated "id:column:index" triples. For example, "12;a:1:2,b:0:3"
        /// gives key 12 with settings a (column 1, index 2) and b (column 0, index 3). A record
        /// without exactly one ';' is skipped, as is a triple that does not split into three parts.
        /// A non-numeric guided browse id makes int.Parse throw.
        /// </summary>
        private void LoadProductDirectoryMapping (string productDirectoryMappings)
        {
            if (CategoryInfoModel.ProductDirectoryMapping == null && !string.IsNullOrEmpty (productDirectoryMappings)) {
                CategoryInfoModel.ProductDirectoryMapping = new Dictionary<int, List<FixedGuidedBrowseProductDirectorySetting>> ();

                var records = productDirectoryMappings.Split ('|');
                foreach (var record in records) {
                    var values = record.Split (';');
                    if (values.Length == 2) {
                        var fixedGuidedBrowseId = int.Parse (values [0]);
                        var mappings = values [1].Split (',');

                        if (mappings.Length > 0) {
                            foreach (var mapping in mappings) {
                                var pd = mapping.Split (':');
                                if (pd.Length == 3) {
                                    // The list for a key is created on its first valid triple, so
                                    // a record whose triples are all malformed adds no key.
                                    if (!CategoryInfoModel.ProductDirectoryMapping.ContainsKey (fixedGuidedBrowseId)) {
                                        CategoryInfoModel.ProductDirectoryMapping.Add (fixedGuidedBrowseId, new List<FixedGuidedBrowseProductDirectorySetting> ());
                                    }

                                    var data = CategoryInfoModel.ProductDirectoryMapping[fixedGuidedBrowseId].Where (x => x.Id == pd [0]).FirstOrDefault();
                                    if (data == null)
                                        data = new FixedGuidedBrowseProductDirectorySetting { Id = pd [0]};
                                    data.Column = Convert.ToInt32 (pd [1]);
                                    data.Index = Convert.ToInt32 (pd [2]);

                                    CategoryInfoModel.ProductDirectoryMapping [fixedGuidedBrowseId].Add (data);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Binds the grid to whatever collection the model holds. A null collection renders no
        /// rows.
        /// </summary>
        protected void PopulateFixedGuidedBrowseListTable ()
        {

            fixedGuidedBrowseList.DataSource = CategoryInfoModel.FixedGuidedBrowseCollection;
            fixedGuidedBrowseList.DataBind ();
        }

        /// <summary>
        /// The command argument is the row index set in fixedGuidedBrowseList_RowDataBound, and it
        /// lines up with the collection because the grid is bound to it in the same order.
        /// </summary>
        protected void fixedGuidedBrowseList_RowCommand (object sender, GridViewCommandEventArgs e)
        {
            int index = Convert.ToInt32 (e.CommandArgument, CultureInfo.InvariantCulture);

            switch (e.CommandName) {
                case "RemoveFixedGuidedBrowseSetting":
                    // The mapping entry is removed before RemoveAt, because after RemoveAt the
                    // same index would point at the next guided browse and the wrong mapping would
                    // be dropped.
                    if (CategoryInfoModel.ProductDirectoryMapping != null) {
                        CategoryInfoModel.ProductDirectoryMapping.Remove (CategoryInfoModel.FixedGuidedBrowseCollection[index].Id);
                    }

                    CategoryInfoModel.FixedGuidedBrowseCollection.RemoveAt (index);
                    // Rebinds at once so the row indexes in the command arguments match the
                    // shortened collection. The stored parameters change only when
                    // applyChanges_Click runs.
                    PopulateFixedGuidedBrowseListTable ();
                    break;
            }
        }

        protected void fixedGuidedBrowseList_RowDataBound (object sender, GridViewRowEventArgs e)
        {
            // Header and footer rows have no FixedGuidedBrowse data item and are left unchanged.
            var fgb = e.Row.DataItem as FixedGuidedBrowse;
            if (fgb != null) {
                // Each data row costs one category lookup to show the name of the category the
                // guided browse belongs to.
                var category = _categoryService.GetById (fgb.CategoryId);

                var categoryName = e.Row.FindControl ("category") as Label;
                categoryName.Text = category.Name;

                var removeButton = e.Row.FindControl ("removeButton") as LinkButton;
                removeButton.CommandArgument = e.Row.RowIndex.ToString (CultureInfo.InvariantCulture);

                // The edit link passes the guided browse id as fgbid to the same settings popup
                // that the add button opens without it.
                var qs = new Dictionary<string, string>();
                qs.Add ("fgbid".ToString(), fgb.Id.ToString());
                var editButton = e.Row.FindControl ("editButton") as HyperLink;
                editButton.NavigateUrl = Navigation.GetPopupNavigationUrl (PopupControl.FixedGuidedBrowseProductDirectorySettings, qs);
            }
        }

        /// <summary>
        /// Serializes the model's fixed guided browse list and product directory mapping into their
        /// two parameters, creating each parameter when it is missing, in the same way as
        /// GetCategoryParameter. Like Save, it changes only the in-memory parameter list before
        /// posting the success message.
        /// </summary>
        protected void applyChanges_Click (object sender, EventArgs e)
        {
            var categoryParameter = CategoryInfoModel.Parameters.FirstOrDefault (x => (int)x.ParameterType == (int)ParameterType.ParameterFixedGuidedBrowseIds);
            if (categoryParameter == null){
                categoryParameter = new CategoryParameter { ParameterType = ParameterType.ParameterFixedGuidedBrowseIds, Enabled = true };
                CategoryInfoModel.Parameters.Add (categoryParameter);
            }

            if (CategoryInfoModel.FixedGuidedBrowseCollection != null) {
                // Stores the ids in collection order. A null collection stores an empty string,
                // which the next load treats as no list.
                categoryParameter.ParameterValue = StringHelper.GetCommaSeparatedString(CategoryInfoModel.FixedGuidedBrowseCollection.Select(x=>x.Id));
            }
            else
                categoryParameter.ParameterValue = string.Empty;


            var productDirMapping = CategoryInfoModel.Parameters.FirstOrDefault (x => (int)x.ParameterType == (int)ParameterType.ParameterProductDirectoryMapping);
            if (productDirMapping == null) {
                productDirMapping = new CategoryParameter {
                    ParameterType = ParameterType.ParameterProductDirectoryMapping,
                    Enabled = true
                };
                CategoryInfoModel.Parameters.Add (productDirMapping);
            }

            if (CategoryInfoModel.ProductDirectoryMapping != null) {
                var builder = new StringBuilder ();
                // Writes each key as "id;" followed by its "id:column:index," triples, then
                // replaces the last character with '|'. Key 12 with a(1,2) and b(0,3) gives
                // "12;a:1:2,b:0:3|". A key with no settings loses its ';' instead and becomes
                // "12|", which LoadProductDirectoryMapping skips.
                foreach (var id in CategoryInfoModel.ProductDirectoryMapping.Keys) {
                    builder.Append (id.ToString () + ";");
                    foreach (var pd in CategoryInfoModel.ProductDirectoryMapping[id]) {
                        builder.Append (pd.Id + ":" + pd.Column.ToString () + ":" + pd.Index.ToString () + ",");
                    }
                    builder = builder.Remove (builder.Length - 1, 1);
                    builder.Append ("|");
                }

                // The string built above ends with '|', and it is passed through
                // StringHelper.RemoveEndingPipeline before being stored.
                productDirMapping.ParameterValue = StringHelper.RemoveEndingPipeline (builder.ToString ());
            }
            else
                productDirMapping.ParameterValue = string.Empty;


            NotifyHelper.SetMessage ("Changes saved successfully", "ok");
        }
    }
}
