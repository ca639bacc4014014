/*
 * Edits a site's parameters in an admin dialog. On each request OnInit fills the fixed and
 * service-backed drop-down lists, then DisplaySiteParameters copies a SiteParameterCollection into
 * the form. That collection comes from the session if one is stored there, and otherwise from
 * SiteService for the current admin site. Each parameter is bound to an input control, and for
 * most kinds also to a hidden field that carries its database Id, while matrix display selectors
 * keep that Id themselves. On save, ValidationMessage checks the form, SetSiteParameterValues
 * rebuilds a new collection from the same control pairs, and OnSave stores it in the session under
 * the shared key and raises the dialog event.
 */
using System;
using System.Linq;
using System.Text;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Collections.ParameterCollections;
using VerticalPlatform.Core.Data.Entities.Parameters;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Common;
using VerticalPlatform.Admin.Web;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Globalization;

namespace EvlaRix.Platform.Site
{
    public partial class SiteParameters : DialogBase
    {
        #region "Member variables"
        /// <summary>
        /// Session key used by the Parameters property; every request of this page within one user
        /// session reads and replaces the same stored collection.
        /// </summary>
        private const string SiteParameterSessionKey = "SiteParameters";
        /// <summary>
        /// Text put into the featured item count box when the collection has no such parameter and
        /// the box is still empty; see the text box SetSiteParameter.
        /// </summary>
        private const string DefaultFeaturedItemCount = "3";
        /// <summary>
        /// Text put into the most recent post days box under the same conditions as the featured
        /// item count fallback.
        /// </summary>
        private const string DefaultDaysForMostRecentPosts = "10";
        /// <summary>
        /// Services are created per page instance: _siteService loads the stored parameters,
        /// _leadService the clickthrough actions and _mediaService the image sizes.
        /// </summary>
        private SiteService _siteService = ServiceFactory.CreateService<SiteService>();
        private LeadService _leadService = ServiceFactory.CreateService<LeadService>();
        /// <summary>
        /// Set in OnLoad and returned by Title, so Title is null if read before OnLoad runs.
        /// </summary>
        private string _title;
        private MediaService _mediaService = ServiceFactory.CreateService<MediaService>();
        #endregion

        #region "Properties"
        /// <summary>
        /// Session-backed collection: the getter returns null when nothing is stored under the key,
        /// and the setter replaces whatever is stored there.
        /// </summary>
        private SiteParameterCollection Parameters
        {
            get
            {
                SiteParameterCollection parameterList = null;
                if (Session[SiteParameterSessionKey] != null)
                {
                    // The cast throws InvalidCastException if something other than a
                    // SiteParameterCollection was stored under the same key.
                    parameterList = (SiteParameterCollection)Session[SiteParameterSessionKey];
                }
                return parameterList;
            }
            set
            {
                Session[SiteParameterSessionKey] = value;
            }
        }
        #endregion

        #region "Page event handlers"
        /// <summary>
        /// Order matters here: every list is filled before DisplaySiteParameters, because
        /// DropDownList.SelectedValue throws ArgumentOutOfRangeException when the list has items
        /// but none matches the value. This runs on every request and before ASP.NET loads posted
        /// form data, so on a postback the user's entries replace the values set here.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            LoadMatrixCheckBoxAlignmentParameters();
            LoadArticleLinkInProductDirectoryParameterValues();
            LoadArticlePublishdateFormats();
            LoadImageGalleryImageSizes();
            // Binds the site's clickthrough actions so the stored default clickthrough Id can then
            // be selected among them.
            LoadSiteClickthroughTypes();
            LoadSearchProviderTypeParameterDisplayValues();
            DisplaySiteParameters();

            // A non-empty sid query string hides the analytics settings and forces the site start
            // list to False. Because this runs after DisplaySiteParameters, it overrides any
            // stored SiteStart value.
            if (!string.IsNullOrEmpty(Request.QueryString["sid"]))
            {
                //Hide Site Web Analytics settings
                tblWebAnalytics.Style.Add("display", "none");
                //Default value to false(Offline begin)
                ddlSiteStart.SelectedValue = "False";
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Builds a client call of the form DisplayWebAnalytics('checkboxId','tableId') from
            // the rendered ClientIDs. The script therefore receives the real element ids whatever
            // naming containers wrap the controls, and the browser-side function can act on the
            // table when the box is clicked.
            string displayWebAnalyticsSettings = "DisplayWebAnalytics('" + chkWebAnalyticsSupportOn.ClientID + "','" + tblWebAnalytics.ClientID + "')";
            chkWebAnalyticsSupportOn.Attributes.Add("onclick", displayWebAnalyticsSettings);

            _title = "Site Parameters";
        }
        #endregion

        #region "Private Methods"
        /// <summary>
        /// Display site parameters
        /// </summary>
        private void DisplaySiteParameters()
        {
            // A collection left in the session by an earlier OnSave takes precedence, so the last
            // values OnSave stored are shown instead of those from SiteService.
            SiteParameterCollection parameterList = Parameters;

            // Falls back to the service only when an admin context with a site exists. Otherwise
            // parameterList stays null and the form keeps its defaults from markup and the Load
            // methods.
            if (Parameters == null)
            {
                if (AdminContext.Current != null && AdminContext.Current.Site != null)
                    parameterList = _siteService.GetSiteParameterListBySiteId(AdminContext.Current.Site.Id);
            }

            if (parameterList != null)
            {
                // With an empty collection no SetSiteParameter call runs. The fallback counts of 3
                // and 10 are therefore not applied either, since they come only from the text box
                // SetSiteParameter.
                if (parameterList.Count > 0)
                {
                    // Each call looks up one ParameterType with GetParameter and passes the
                    // result, which may be null for a type the site lacks. The overload chosen by
                    // the control type decides how the value is shown, and the hidden field
                    // receives the parameter's Id for SetSiteParameterValues to send back.
                    SetSiteParameter(parameterList.GetParameter(ParameterType.MatrixSpecLength), txtSpecLength, hdnMatrixSpecificationLengthId);
                    SetSiteParameter(parameterList.GetParameter(ParameterType.FullSpecLength), txtFullSpecLength, hdnFullSpecificationLength);
                    SetSiteParameter(parameterList.GetParameter(ParameterType.PrimaryLeadButtonText), txtPrimaryLeadButtonText, hdnPrimaryLeadButtonText);
                    SetSiteParameter(parameterList.GetParameter(ParameterType.SecondaryLeadButtonText), txtSecondaryLeadButtonText, hdnSecondaryLeadButtonText);
                    // The stored alignment must be Left or Right, the only items
                    // LoadMatrixCheckBoxAlignmentParameters adds, or SelectedValue throws.
                    SetSiteParameter(parameterList.GetParameter(ParameterType.MatrixCheckBoxAlignment), ddlAlignments, hdnMatrixCheckBoxAlignmentId);
                    SetSiteParameter(parameterList.GetParameter(ParameterType.MatrixRequestInfoButtonText), txtAllButtonText, hdnRequestAllInfoButtonTextId);
                    SetSiteParameter(parameterList.GetParameter(ParameterType.SelectedInfoText), txtSelectedInfoText, hdnSelectedInfoTextId);
                    // Matrix element selectors take no hidden field; the selector itself keeps the
                    // Id in its ParameterId.
                    SetSiteParameter(parameterList.GetParameter(ParameterType.ShowCheckBoxInMatrixElement), medsShowCheckBox);
                    SetSiteParameter(parameterList.GetParameter(ParameterType.ShowImageInMatrixElement), medsShowImage);
                    SetSiteParameter(parameterList.GetParameter(ParameterType.ShowManufacturerInMatrixElement), medsShowManufacturer);
                    SetSiteParameter(parameterList.GetParameter(ParameterType.ShowDistributorInMatrixElement), medsShowDistributor);
                    SetSiteParameter(parameterList.GetParameter(ParameterType.ShowSpecificationInMatrixElement), medsShowSpecification);
                    SetSiteParameter(parameterList.GetParameter(ParameterType.ShowPriceInMatrixElement), medsShowPrice);
                    SetSiteParameter(parameterList.GetParameter(ParameterType.ShowLinkInMatrixElement), medsShowItemLink);
                    SetSiteParameter(parameterList.GetParameter(ParameterType.ShowAssociationInMatrixElement), medsShowAssociation);
                    SetSiteParameter(parameterList.GetParameter(ParameterType.ShowVendorLinkInMatrixElement), medsShowVenderLink);
                    SetSiteParameter(parameterList.GetParameter(ParameterType.ShowRequestInformationForAllLink), medsShowRequestInfoForAll);
                    SetSiteParameter(parameterList.GetParameter(ParameterType.ShowHorizontalMatrixReqInfoForAll), medsShowHorizontalMatrixReqInfoForAll);
                    SetSiteParameter(parameterList.GetParameter(ParameterType.DisplayVendorProfileLinks), medsVendorProfile);
                    SetSiteParameter(parameterList.GetParameter(ParameterType.ReadForumPost), chkReadForumPost, hdnReadForumPost);
                    SetSiteParameter(parameterList.GetParameter(ParameterType.WriteForumPost), chkWriteForumPost, hdnWriteForumPost);
                    SetSiteParameter(parameterList.GetParameter(ParameterType.PageTitlePrefix), txtPageTitlePrefix, hdnPageTitlePrefix);
                    SetSiteParameter(parameterList.GetParameter(ParameterType.PageTitleSuffix), txtPageTitleSuffix, hdnPageTitleSuffix);
                    SetSiteParameter(parameterList.GetParameter(ParameterType.WebAnalyticsSupportOn), chkWebAnalyticsSupportOn, hdnWebAnalyticsSupportOn);
                    // Sets the table's visibility from the check box state just loaded, so it must
                    // follow the WebAnalyticsSupportOn call. When that parameter is missing, the
                    // check box keeps the state the markup gave it.
                    if (chkWebAnalyticsSupportOn.Checked)
                    {
                        // Display none hides the table but leaves it in the page, where the
                        // client-side DisplayWebAnalytics call can still reach it.
                        tblWebAnalytics.Style.Add("display", "inline");
                    }
                    else
                    {
                        tblWebAnalytics.Style.Add("display", "none");
                    }
                    SetSiteParameter(parameterList.GetParameter(ParameterType.WebAnalyticsCode), txtWebAnalyticsCode, hdnWebAnalyticsCode);
                    SetSiteParameter(parameterList.GetParameter(ParameterType.PlaceWebAnalyticsCodeAtBottom), chkPlaceWebAnalyticsCodeAtBottom, hdnPlaceWebAnalyticsCodeAtBottom);

                    SetSiteParameter(parameterList.GetParameter(ParameterType.DescriptionPrefix), txtDescriptionPrefix, hdnDescriptionPrefix);
                    SetSiteParameter(parameterList.GetParameter(ParameterType.DescriptionSuffix), txtDescriptionSuffix, hdnDescriptionSuffix);
                    SetSiteParameter(parameterList.GetParameter(ParameterType.DisplayVendorsAlphabetically), ddlDisplayVendors, hdnDisplayVendors);
                    SetSiteParameter(parameterList.GetParameter(ParameterType.EnableArticleLinkInProductList), ddlArticleLinkEnable, hdnArticleLinkEnable);
                    SetSiteParameter(parameterList.GetParameter(ParameterType.BrightcovePublisherId), txtBrightCovePublisherId, hdnBrightCovePublisherId);
                    SetSiteParameter(parameterList.GetParameter(ParameterType.BrightcovePresetClass), txtPresetClass, hdnPresetClass);
                    SetSiteParameter(parameterList.GetParameter(ParameterType.ArticleLinkInProductList), ddlArticleLink, hdnArticleLink);
                    SetSiteParameter(parameterList.GetParameter(ParameterType.BlankSpecificationText), txtBlankSpecText, hdnBlankSpecTextId);
                    // SiteStart can still be overridden afterwards in OnInit when a sid query
                    // string is present.
                    SetSiteParameter(parameterList.GetParameter(ParameterType.SiteStart), ddlSiteStart, hdnSiteStart);
                    SetSiteParameter(parameterList.GetParameter(ParameterType.OpenNewBrowserWindowForVendor), ddlOpenVendorProductPage, hdnOpenVendorProductPage);
                    SetSiteParameter(parameterList.GetParameter(ParameterType.LeadVendorsInHeader), txtLeadVendorsLabel, hdnLeadVendorsLabel);
                    SetSiteParameter(parameterList.GetParameter(ParameterType.FeaturedProductHeader), featuredProductHeaderTextBox, featuredProductHeaderHiddenField);
                    SetSiteParameter(parameterList.GetParameter(ParameterType.DisplayLeadVendorInHeader), ddlDisplayLeadVendor, hdnDisplayLeadVendor);
                    SetSiteParameter(parameterList.GetParameter(ParameterType.ShowVendorSpecInMatrixElement), medsShowVendorSpec);
                    SetSiteParameter(parameterList.GetParameter(ParameterType.BrightcovePlayerId), txtBrightCovePlayerId, hdnBrightCovePlayerId);
                    SetSiteParameter(parameterList.GetParameter(ParameterType.CustomAdvertisementCode), txtCustomAdCode, hdnCustomAdCode);
                    SetSiteParameter(parameterList.GetParameter(ParameterType.RequestLeadViewSite), ddlLoginToViewSite, hdnLoginToViewSite);
                    SetSiteParameter(parameterList.GetParameter(ParameterType.LeadDeploymentEnabled), chkLeadDeploymentEnabled, hdnLeadDeploymentEnabled);
                    SetSiteParameter(parameterList.GetParameter(ParameterType.ShowMatrixElementImage), medsShowVerticalMatrixImage);
                    SetSiteParameter(parameterList.GetParameter(ParameterType.ShowMatrixImagesForFeatured), chkShowMatrixImagesForFeatured, hdnShowMatrixImagesForFeatured);
                    SetSiteParameter(parameterList.GetParameter(ParameterType.ShowProductCount), medsProductCount);
                    SetSiteParameter(parameterList.GetParameter(ParameterType.NoLead), txtNoLead, hdnNoLead);
                    SetSiteParameter(parameterList.GetParameter(ParameterType.ProductRowImageSizeExtension), txtProductRowImageSizeExt, hdnProductRowImageSizeExt);
                    SetSiteParameter(parameterList.GetParameter(ParameterType.PrivacyPolicyUrl), txtPrivacyPolicyUrl, hdnPrivacyPolicyUrl);
                    SetSiteParameter(parameterList.GetParameter(ParameterType.CompletenessMultiplier), txtCompletenessMultiplier, hdnCompletenessMultiplier);
                    SetSiteParameter(parameterList.GetParameter(ParameterType.VendorBusinessValueMultiplier), txtBusinessValueMultiplier, hdnBusinessValueMultiplier);
                    SetSiteParameter(parameterList.GetParameter(ParameterType.VendorCompressedExpandedCount), txtVendorCompressedExpandedCount, hdnVendorCompressedExpandedCount);
                    SetSiteParameter(parameterList.GetParameter(ParameterType.VendorCompressedInitialCount), txtVendorCompressedInitialCount, hdnVendorCompressedInitialCount);
                    SetSiteParameter(parameterList.GetParameter(ParameterType.VendorsPerPage), txtVendorsPerPage, hdnVendorsPerPage);
                    SetSiteParameter(parameterList.GetParameter(ParameterType.SiteCanGoOffline), chkOffline, hdnOffline);
                    SetSiteParameter(parameterList.GetParameter(ParameterType.SiteCustomHeaderScript), txtCustomHeaderScript, hdnCustomHeaderScript);
                    SetSiteParameter(parameterList.GetParameter(ParameterType.LeadsEmailRecipients), txtCopyLeadsToEmail, hdnCopyLeadsToEmail);
                    SetSiteParameter(parameterList.GetParameter(ParameterType.MatrixDirectRedirectLinkText), txtDirectClickThroughButtonText, hdnDirectClickThroughButtonId);
                    SetSiteParameter(parameterList.GetParameter(ParameterType.DisplayImageForRelatedProducts), medsDisplayRelatedProductImages);
                    SetSiteParameter(parameterList.GetParameter(ParameterType.HidePriceInformation), hidePriceInformationCheckBox, hidePriceInformationHiddenField);
                    //DisplayRegistrationFormModal
                    SetSiteParameter(parameterList.GetParameter(ParameterType.DisplayRegistrationFormModal), displayRegitrationFormModalCheckBox, displayRegitrationFormModalHiddenField);
                    // The stored size must be one of the integer values LoadImageGalleryImageSizes
                    // added from MediaService, or SelectedValue throws.
                    SetSiteParameter(parameterList.GetParameter(ParameterType.ImageGalleryImageSize), ddlImageGalleryImageSizes, hdnImageGalleryImageSize);
                    SetSiteParameter(parameterList.GetParameter(ParameterType.BodyHtml), txtBodyHtml, hdnBodyHtml);
                    SetSiteParameter(parameterList.GetParameter(ParameterType.SubHomePrefix), txtSubHomePrefix, hdnSubHomePrefix);
                    SetSiteParameter(parameterList.GetParameter(ParameterType.ShowModelCountBesideImageGallery), medsShowModelCount);
                    SetSiteParameter(parameterList.GetParameter(ParameterType.ShowRequestInformationLinkOnMatrixElement), medsShowRequestInformationLink);
                    SetSiteParameter(parameterList.GetParameter(ParameterType.ViewPrices), chkViewPrices, hdnViewPrices);
                    // FeaturedItemCount and MostRecentPostDays fall back to 3 and 10 in
                    // SetSiteParameter when the collection lacks them.
                    SetSiteParameter(parameterList.GetParameter(ParameterType.FeaturedItemCount), txtFeaturedItemCount, hdnFeaturedItemCount);
                    SetSiteParameter(parameterList.GetParameter(ParameterType.OpenVendorAmazonInNewWindow), txtVendorAlt, hdnVendorAlt);
                    SetSiteParameter(parameterList.GetParameter(ParameterType.MostRecentPostDays), txtMostRecentPostDays, hdnMostRecentPostDays);
                    SetSiteParameter(parameterList.GetParameter(ParameterType.ShowPriceAndLeadCount), medsShowPriceAndLeads);
                    SetSiteParameter(parameterList.GetParameter(ParameterType.PriorityVendorSites), chkHasPriorityTag, hdnHasPriorityTag);
                    SetSiteParameter(parameterList.GetParameter(ParameterType.ModuleTitleNamingRule), txtModuleTitleNamingRule, hdnModuleTitleNamingRule);
                    SetSiteParameter(parameterList.GetParameter(ParameterType.IsCausePersistentLogin), persistLoginCheck, persistLoginHiddenField);
                    SetSiteParameter(parameterList.GetParameter(ParameterType.ShowProdImageToSupplierOwner), matrixProdImageToSupplierCheckbox, matrixProdImageToSupplierHidden);
                    SetSiteParameter(parameterList.GetParameter(ParameterType.CookieExpirationPeriod), cookieExpirationPeriod, expirationPeriodHiddenField);
                    // The stored value must be the Id of one of the DirectClickthrough actions
                    // bound by LoadSiteClickthroughTypes, or SelectedValue throws when the list
                    // has items.
                    SetSiteParameter(parameterList.GetParameter(ParameterType.DefaultSiteClickthroughType), defaultClickthroughDropdown, defaultClickthroughHidden);
                    // Search provider values are the enum's integer as invariant text, matching
                    // the items LoadSearchProviderTypeParameterDisplayValues adds.
                    SetSiteParameter(parameterList.GetParameter(ParameterType.SearchProviderType), searchProviderDropDownList, searchProviderHiddenField);
                    SetSiteParameter(parameterList.GetParameter(ParameterType.FeaturedPlusWeight), featuredPlusWeightText, featuredPlusWeightHidden);
                    SetSiteParameter(parameterList.GetParameter(ParameterType.FeaturedWeight), featuredWeightText, featuredWeightHidden);
                    SetSiteParameter(parameterList.GetParameter(ParameterType.StandardWeight), standardWeightText, standardWeightHidden);
                    SetSiteParameter(parameterList.GetParameter(ParameterType.MinimizedWeight), minimizedWeightText, minimizedWeightHidden);
                    SetSiteParameter(parameterList.GetParameter(ParameterType.FeaturedDisplayText), featuredDisplayText, featuredDisplayTextHdn);
                    SetSiteParameter(parameterList.GetParameter(ParameterType.FeaturedPlusDisplayText), featuredPlusDisplayText, featuredPlusDisplayTextHdn);
                    SetSiteParameter(parameterList.GetParameter(ParameterType.PricingInformationText), pricingInfoText, pricingInfoTextHidden);
                    // Only Default and MMMM dd, yyyy exist in this list, so any other stored
                    // format makes SelectedValue throw.
                    SetSiteParameter(parameterList.GetParameter(ParameterType.ArticlePublishDateFormat), ddlArticlePublishDateFormat, hdnArticlePublishDateFormat);
                    SetSiteParameter(parameterList.GetParameter(ParameterType.UserMaxLogin), txtUserMaxLogin, hdnUserMaxLogin);
                    SetSiteParameter(parameterList.GetParameter(ParameterType.UserLoginTimeLimit), txtUserLoginTimeLimit, hdnUserLoginTimeLimit);
                    SetSiteParameter(parameterList.GetParameter(ParameterType.AdminContact), txtAdminContact, hdnAdminContact);
                    SetSiteParameter(parameterList.GetParameter(ParameterType.ResetPasswordHeader), txtResetPasswordHeader, hdnResetPasswordHeader);
                    SetSiteParameter(parameterList.GetParameter(ParameterType.ResetPasswordBody), txtResetPasswordBody, hdnResetPasswordBody);
                    SetSiteParameter(parameterList.GetParameter(ParameterType.ResetPasswordSubject), txtResetPasswordSubjectHeader, hdnResetPasswordSubjectHeader);
                }
            }
        }

        /// <summary>
        /// Set a site parameter to a text box
        /// </summary>
        /// <param name="parameter"></param>
        /// <param name="txtControl"></param>
        private void SetSiteParameter(SiteParameter parameter, TextBox txtControl, HiddenField hdnControl)
        {
            // A found parameter fills the box and records its Id. For a missing parameter, the
            // hidden field stays empty, so the save adds the parameter without an Id. Only two
            // boxes get a fallback value, and only while they are still empty.
            if (parameter != null)
            {
                txtControl.Text = parameter.ParameterValue;
                hdnControl.Value = parameter.Id.ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                // The box is identified by reference, so the fallbacks are tied to these two
                // control instances rather than to the parameter type passed in. For example, a
                // missing FeaturedItemCount with an empty box gives the text 3.
                if (txtControl == txtFeaturedItemCount && string.IsNullOrEmpty(txtFeaturedItemCount.Text))
                {
                    txtControl.Text = DefaultFeaturedItemCount;
                }
                else if (txtControl == txtMostRecentPostDays && string.IsNullOrEmpty(txtMostRecentPostDays.Text))
                {
                    txtControl.Text = DefaultDaysForMostRecentPosts;
                }
            }
        }

        /// <summary>
        /// Set a site parameter to a check box
        /// </summary>
        /// <param name="parameter"></param>
        /// <param name="chkControl"></param>
        private void SetSiteParameter(SiteParameter parameter, CheckBox chkControl, HiddenField hdnControl)
        {
            if (parameter != null)
            {
                // Exact, case-sensitive match against True, the literal the check box
                // AddSiteParameter writes. Any other value, such as true or an empty string,
                // unchecks the box.
                if (parameter.ParameterValue == "True")
                {
                    chkControl.Checked = true;
                }
                else
                {
                    chkControl.Checked = false;
                }
                // The Id goes to the hidden field so the saved parameter reuses the stored
                // record's Id.
                hdnControl.Value = parameter.Id.ToString(CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Set a site parameter to a list box
        /// </summary>
        /// <param name="parameter"></param>
        /// <param name="ddlControl"></param>
        private void SetSiteParameter(SiteParameter parameter, DropDownList ddlControl, HiddenField hdnControl)
        {
            if (parameter != null)
            {
                // Throws ArgumentOutOfRangeException if the list has items and none has this
                // value, which is why OnInit fills the lists before DisplaySiteParameters runs.
                // When the parameter is missing, the list keeps the default its Load method chose.
                ddlControl.SelectedValue = parameter.ParameterValue;
                hdnControl.Value = parameter.Id.ToString(CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Set a site parameter to a MatrixElementDisplaySelector
        /// </summary>
        /// <param name="parameter"></param>
        /// <param name="selector"></param>
        private void SetSiteParameter(SiteParameter parameter, ModuleAdmin.MatrixElementDisplaySelector selector)
        {
            if (parameter != null)
            {
                // Enum.Parse accepts either a member name or a number. The save path writes
                // SelectedStatusId as invariant digits, so a stored 2 becomes (DisplayStatus)2. An
                // empty or unrecognised name throws ArgumentException.
                selector.CurrentStatus = (DisplayStatus)Enum.Parse(typeof(DisplayStatus), parameter.ParameterValue);
                // Not set when the parameter is missing; the selector AddSiteParameter treats a
                // ParameterId of 0 as no Id.
                selector.ParameterId = parameter.Id;
            }
        }

        /// <summary>
        /// Builds one parameter from a matrix display selector. A non-zero ParameterId becomes the
        /// Id; otherwise the Id keeps its default. The value is SelectedStatusId written as
        /// invariant digits, which the selector SetSiteParameter parses back with Enum.Parse.
        /// </summary>
        private void AddSiteParameter(SiteParameterCollection siteParameterCollection, ModuleAdmin.MatrixElementDisplaySelector selector, ParameterType parameterType)
        {
            SiteParameter siteParameter = new SiteParameter();
            siteParameter.ParameterType = parameterType;
            if (selector.ParameterId != 0)
            {
                siteParameter.Id = selector.ParameterId;
            }
            siteParameter.ParameterValue = selector.SelectedStatusId.ToString(CultureInfo.InvariantCulture);
            siteParameterCollection.Add(siteParameter);
        }

        /// <summary>
        /// Adds a parameter with a fixed value instead of one read from a control, while still
        /// carrying the Id from the hidden field. SetSiteParameterValues uses it when analytics is
        /// off, so the two analytics follow-up types still reach the collection with their existing
        /// Ids and cleared values.
        /// </summary>
        private void AddParameter(SiteParameterCollection parameters, ParameterType type, String value, HiddenField hdnControl)
        {
            SiteParameter parameter = new SiteParameter();
            // An empty hidden field means no stored parameter was shown, so the Id keeps its
            // default. A non-numeric value makes int.Parse throw FormatException.
            if (!string.IsNullOrEmpty(hdnControl.Value))
            {
                parameter.Id = int.Parse(hdnControl.Value, CultureInfo.InvariantCulture);
            }
            parameter.ParameterType = type;
            parameter.ParameterValue = value;
            parameters.Add(parameter);
        }

        /// <summary>
        /// Copies the text as typed, including empty text, so clearing a box saves an empty value
        /// rather than leaving the parameter out of the collection.
        /// </summary>
        private void AddSiteParameter(SiteParameterCollection parameters, ParameterType type, TextBox txtControl, HiddenField hdnControl)
        {
            SiteParameter parameter = new SiteParameter();
            if (!string.IsNullOrEmpty(hdnControl.Value))
            {
                parameter.Id = int.Parse(hdnControl.Value, CultureInfo.InvariantCulture);
            }
            parameter.ParameterType = type;
            parameter.ParameterValue = txtControl.Text;
            parameters.Add(parameter);
        }

        /// <summary>
        /// Writes the literals True or False, which are exactly what the check box SetSiteParameter
        /// compares against.
        /// </summary>
        private void AddSiteParameter(SiteParameterCollection parameters, ParameterType type, CheckBox chkControl, HiddenField hdnControl)
        {
            SiteParameter parameter = new SiteParameter();
            if (!string.IsNullOrEmpty(hdnControl.Value))
            {
                parameter.Id = int.Parse(hdnControl.Value, CultureInfo.InvariantCulture);
            }
            parameter.ParameterType = type;
            if (chkControl.Checked)
            {
                parameter.ParameterValue = "True";
            }
            else
            {
                parameter.ParameterValue = "False";
            }
            parameters.Add(parameter);
        }

        /// <summary>
        /// SelectedValue is an empty string when the list has no items, as the clickthrough list
        /// does when the site has no DirectClickthrough actions.
        /// </summary>
        private void AddSiteParameter(SiteParameterCollection parameters, ParameterType type, DropDownList ddlControl, HiddenField hdnControl)
        {
            SiteParameter parameter = new SiteParameter();
            parameter.ParameterType = type;
            if (!string.IsNullOrEmpty(hdnControl.Value))
            {
                parameter.Id = int.Parse(hdnControl.Value, CultureInfo.InvariantCulture);
            }
            parameter.ParameterValue = ddlControl.SelectedValue;
            parameters.Add(parameter);
        }

        /// <summary>
        /// Reads the form back in the same pairing of parameter types and controls that
        /// DisplaySiteParameters uses. A type present in only one of the two lists is either shown
        /// but never saved, or saved without the Id from its hidden field.
        /// </summary>
        private void SetSiteParameterValues(SiteParameterCollection siteParameterCollection)
        {
            AddSiteParameter(siteParameterCollection, ParameterType.MatrixSpecLength, txtSpecLength, hdnMatrixSpecificationLengthId);
            AddSiteParameter(siteParameterCollection, ParameterType.FullSpecLength, txtFullSpecLength, hdnFullSpecificationLength);
            AddSiteParameter(siteParameterCollection, ParameterType.PrimaryLeadButtonText, txtPrimaryLeadButtonText, hdnPrimaryLeadButtonText);
            AddSiteParameter(siteParameterCollection, ParameterType.SecondaryLeadButtonText, txtSecondaryLeadButtonText, hdnSecondaryLeadButtonText);
            AddSiteParameter(siteParameterCollection, ParameterType.MatrixCheckBoxAlignment, ddlAlignments, hdnMatrixCheckBoxAlignmentId);
            AddSiteParameter(siteParameterCollection, ParameterType.MatrixRequestInfoButtonText, txtAllButtonText, hdnRequestAllInfoButtonTextId);
            AddSiteParameter(siteParameterCollection, ParameterType.SelectedInfoText, txtSelectedInfoText, hdnSelectedInfoTextId);
            AddSiteParameter(siteParameterCollection, ParameterType.DisplayVendorsAlphabetically, ddlDisplayVendors, hdnDisplayVendors);
            AddSiteParameter(siteParameterCollection, ParameterType.EnableArticleLinkInProductList, ddlArticleLinkEnable, hdnArticleLinkEnable);
            AddSiteParameter(siteParameterCollection, ParameterType.ArticleLinkInProductList, ddlArticleLink, hdnArticleLink);
            AddSiteParameter(siteParameterCollection, ParameterType.BrightcovePublisherId, txtBrightCovePublisherId, hdnBrightCovePublisherId);
            AddSiteParameter(siteParameterCollection, ParameterType.BrightcovePresetClass, txtPresetClass, hdnPresetClass);
            AddSiteParameter(siteParameterCollection, medsShowCheckBox, ParameterType.ShowCheckBoxInMatrixElement);
            AddSiteParameter(siteParameterCollection, medsShowImage, ParameterType.ShowImageInMatrixElement);
            AddSiteParameter(siteParameterCollection, medsShowManufacturer, ParameterType.ShowManufacturerInMatrixElement);
            AddSiteParameter(siteParameterCollection, medsShowDistributor, ParameterType.ShowDistributorInMatrixElement);
            AddSiteParameter(siteParameterCollection, medsShowSpecification, ParameterType.ShowSpecificationInMatrixElement);
            AddSiteParameter(siteParameterCollection, medsShowPrice, ParameterType.ShowPriceInMatrixElement);
            AddSiteParameter(siteParameterCollection, medsShowItemLink, ParameterType.ShowLinkInMatrixElement);
            AddSiteParameter(siteParameterCollection, medsShowAssociation, ParameterType.ShowAssociationInMatrixElement);
            AddSiteParameter(siteParameterCollection, medsShowVenderLink, ParameterType.ShowVendorLinkInMatrixElement);
            AddSiteParameter(siteParameterCollection, medsShowRequestInfoForAll, ParameterType.ShowRequestInformationForAllLink);
            AddSiteParameter(siteParameterCollection, medsShowHorizontalMatrixReqInfoForAll, ParameterType.ShowHorizontalMatrixReqInfoForAll);
            AddSiteParameter(siteParameterCollection, medsVendorProfile, ParameterType.DisplayVendorProfileLinks);
            AddSiteParameter(siteParameterCollection, ParameterType.ReadForumPost, chkReadForumPost, hdnReadForumPost);
            AddSiteParameter(siteParameterCollection, ParameterType.WriteForumPost, chkWriteForumPost, hdnWriteForumPost);
            AddSiteParameter(siteParameterCollection, ParameterType.PageTitlePrefix, txtPageTitlePrefix, hdnPageTitlePrefix);
            AddSiteParameter(siteParameterCollection, ParameterType.PageTitleSuffix, txtPageTitleSuffix, hdnPageTitleSuffix);

            // The analytics check box is saved first, and its state then decides how the two
            // follow-up parameters are written.
            AddSiteParameter(siteParameterCollection, ParameterType.WebAnalyticsSupportOn, chkWebAnalyticsSupportOn, hdnWebAnalyticsSupportOn);
            //These parameters are extra settings for WebAnalytics
            if (chkWebAnalyticsSupportOn.Checked)
            {
                // Only with analytics on are the code box and the placement check box read.
                AddSiteParameter(siteParameterCollection, ParameterType.WebAnalyticsCode, txtWebAnalyticsCode, hdnWebAnalyticsCode);
                AddSiteParameter(siteParameterCollection, ParameterType.PlaceWebAnalyticsCodeAtBottom, chkPlaceWebAnalyticsCodeAtBottom, hdnPlaceWebAnalyticsCodeAtBottom);
            }
            else
            {
                // With analytics off, the code box and placement check box are ignored. The
                // parameters are saved as an empty string and False, keeping their Ids from the
                // hidden fields.
                AddParameter(siteParameterCollection, ParameterType.WebAnalyticsCode, string.Empty, hdnWebAnalyticsCode);
                AddParameter(siteParameterCollection, ParameterType.PlaceWebAnalyticsCodeAtBottom, "False", hdnPlaceWebAnalyticsCodeAtBottom);
            }

            AddSiteParameter(siteParameterCollection, ParameterType.DescriptionPrefix, txtDescriptionPrefix, hdnDescriptionPrefix);
            AddSiteParameter(siteParameterCollection, ParameterType.DescriptionSuffix, txtDescriptionSuffix, hdnDescriptionSuffix);
            AddSiteParameter(siteParameterCollection, ParameterType.BlankSpecificationText, txtBlankSpecText, hdnBlankSpecTextId);
            AddSiteParameter(siteParameterCollection, ParameterType.SiteStart, ddlSiteStart, hdnSiteStart);
            AddSiteParameter(siteParameterCollection, ParameterType.OpenNewBrowserWindowForVendor, ddlOpenVendorProductPage, hdnOpenVendorProductPage);
            AddSiteParameter(siteParameterCollection, ParameterType.LeadVendorsInHeader, txtLeadVendorsLabel, hdnLeadVendorsLabel);
            AddSiteParameter(siteParameterCollection, ParameterType.FeaturedProductHeader, featuredProductHeaderTextBox, featuredProductHeaderHiddenField);
            AddSiteParameter(siteParameterCollection, ParameterType.DisplayLeadVendorInHeader, ddlDisplayLeadVendor, hdnDisplayLeadVendor);
            AddSiteParameter(siteParameterCollection, medsShowVendorSpec, ParameterType.ShowVendorSpecInMatrixElement);
            AddSiteParameter(siteParameterCollection, ParameterType.BrightcovePlayerId, txtBrightCovePlayerId, hdnBrightCovePlayerId);
            AddSiteParameter(siteParameterCollection, ParameterType.CustomAdvertisementCode, txtCustomAdCode, hdnCustomAdCode);
            AddSiteParameter(siteParameterCollection, ParameterType.RequestLeadViewSite, ddlLoginToViewSite, hdnLoginToViewSite);
            AddSiteParameter(siteParameterCollection, ParameterType.LeadDeploymentEnabled, chkLeadDeploymentEnabled, hdnLeadDeploymentEnabled);
            AddSiteParameter(siteParameterCollection, medsShowVerticalMatrixImage, ParameterType.ShowMatrixElementImage);
            AddSiteParameter(siteParameterCollection, ParameterType.ShowMatrixImagesForFeatured, chkShowMatrixImagesForFeatured, hdnShowMatrixImagesForFeatured);
            AddSiteParameter(siteParameterCollection, medsProductCount, ParameterType.ShowProductCount);
            AddSiteParameter(siteParameterCollection, ParameterType.NoLead, txtNoLead, hdnNoLead);
            AddSiteParameter(siteParameterCollection, ParameterType.ProductRowImageSizeExtension, txtProductRowImageSizeExt, hdnProductRowImageSizeExt);
            AddSiteParameter(siteParameterCollection, ParameterType.PrivacyPolicyUrl, txtPrivacyPolicyUrl, hdnPrivacyPolicyUrl);
            AddSiteParameter(siteParameterCollection, ParameterType.CompletenessMultiplier, txtCompletenessMultiplier, hdnCompletenessMultiplier);
            AddSiteParameter(siteParameterCollection, ParameterType.VendorBusinessValueMultiplier, txtBusinessValueMultiplier, hdnBusinessValueMultiplier);
            AddSiteParameter(siteParameterCollection, ParameterType.VendorCompressedExpandedCount, txtVendorCompressedExpandedCount, hdnVendorCompressedExpandedCount);
            AddSiteParameter(siteParameterCollection, ParameterType.VendorCompressedInitialCount, txtVendorCompressedInitialCount, hdnVendorCompressedInitialCount);
            AddSiteParameter(siteParameterCollection, ParameterType.VendorsPerPage, txtVendorsPerPage, hdnVendorsPerPage);
            AddSiteParameter(siteParameterCollection, ParameterType.SiteCanGoOffline, chkOffline, hdnOffline);
            AddSiteParameter(siteParameterCollection, ParameterType.SiteCustomHeaderScript, txtCustomHeaderScript, hdnCustomHeaderScript);
            AddSiteParameter(siteParameterCollection, ParameterType.LeadsEmailRecipients, txtCopyLeadsToEmail, hdnCopyLeadsToEmail);
            AddSiteParameter(siteParameterCollection, ParameterType.MatrixDirectRedirectLinkText, txtDirectClickThroughButtonText, hdnDirectClickThroughButtonId);
            AddSiteParameter(siteParameterCollection, medsDisplayRelatedProductImages, ParameterType.DisplayImageForRelatedProducts);
            AddSiteParameter(siteParameterCollection, ParameterType.HidePriceInformation, hidePriceInformationCheckBox, hidePriceInformationHiddenField);
            //DisplayRegistrationFormModal
            AddSiteParameter(siteParameterCollection, ParameterType.DisplayRegistrationFormModal, displayRegitrationFormModalCheckBox, displayRegitrationFormModalHiddenField);
            // The value is the integer of an image size, as listed by LoadImageGalleryImageSizes.
            AddSiteParameter(siteParameterCollection, ParameterType.ImageGalleryImageSize, ddlImageGalleryImageSizes, hdnImageGalleryImageSize);
            AddSiteParameter(siteParameterCollection, ParameterType.BodyHtml, txtBodyHtml, hdnBodyHtml);
            AddSiteParameter(siteParameterCollection, ParameterType.SubHomePrefix, txtSubHomePrefix, hdnSubHomePrefix);
            AddSiteParameter(siteParameterCollection, medsShowModelCount, ParameterType.ShowModelCountBesideImageGallery);
            AddSiteParameter(siteParameterCollection, medsShowRequestInformationLink, ParameterType.ShowRequestInformationLinkOnMatrixElement);
            AddSiteParameter(siteParameterCollection, ParameterType.ViewPrices, chkViewPrices, hdnViewPrices);
            AddSiteParameter(siteParameterCollection, ParameterType.FeaturedItemCount, txtFeaturedItemCount, hdnFeaturedItemCount);
            AddSiteParameter(siteParameterCollection, ParameterType.OpenVendorAmazonInNewWindow, txtVendorAlt, hdnVendorAlt);
            AddSiteParameter(siteParameterCollection, ParameterType.MostRecentPostDays, txtMostRecentPostDays, hdnMostRecentPostDays);
            AddSiteParameter(siteParameterCollection, medsShowPriceAndLeads, ParameterType.ShowPriceAndLeadCount);
            AddSiteParameter(siteParameterCollection, ParameterType.PriorityVendorSites, chkHasPriorityTag, hdnHasPriorityTag);
            AddSiteParameter(siteParameterCollection, ParameterType.ModuleTitleNamingRule, txtModuleTitleNamingRule, hdnModuleTitleNamingRule);
            AddSiteParameter(siteParameterCollection, ParameterType.IsCausePersistentLogin, persistLoginCheck, persistLoginHiddenField);
            AddSiteParameter(siteParameterCollection, ParameterType.ShowProdImageToSupplierOwner, matrixProdImageToSupplierCheckbox, matrixProdImageToSupplierHidden);
            AddSiteParameter(siteParameterCollection, ParameterType.CookieExpirationPeriod, cookieExpirationPeriod, expirationPeriodHiddenField);
            AddSiteParameter(siteParameterCollection, ParameterType.DefaultSiteClickthroughType, defaultClickthroughDropdown, defaultClickthroughHidden);
            AddSiteParameter(siteParameterCollection, ParameterType.SearchProviderType, searchProviderDropDownList, searchProviderHiddenField);
            AddSiteParameter(siteParameterCollection, ParameterType.FeaturedPlusWeight, featuredPlusWeightText, featuredPlusWeightHidden);
            AddSiteParameter(siteParameterCollection, ParameterType.FeaturedWeight, featuredWeightText, featuredWeightHidden);
            AddSiteParameter(siteParameterCollection, ParameterType.StandardWeight, standardWeightText, standardWeightHidden);
            AddSiteParameter(siteParameterCollection, ParameterType.MinimizedWeight, minimizedWeightText, minimizedWeightHidden);
            // StringHelper.FixHtmlTagErrors rewrites the pricing HTML in the text box itself
            // before the next line reads it, so the processed markup is both saved and left in the
            // box. Placing this after the add would save the unprocessed text.
            pricingInfoText.Text = StringHelper.FixHtmlTagErrors(pricingInfoText.Text);
            AddSiteParameter(siteParameterCollection, ParameterType.PricingInformationText, pricingInfoText, pricingInfoTextHidden);
            AddSiteParameter(siteParameterCollection, ParameterType.FeaturedDisplayText, featuredDisplayText, featuredDisplayTextHdn);
            AddSiteParameter(siteParameterCollection, ParameterType.FeaturedPlusDisplayText, featuredPlusDisplayText, featuredPlusDisplayTextHdn);
            AddSiteParameter(siteParameterCollection, ParameterType.ArticlePublishDateFormat, ddlArticlePublishDateFormat, hdnArticlePublishDateFormat);
            AddSiteParameter(siteParameterCollection, ParameterType.UserMaxLogin, txtUserMaxLogin, hdnUserMaxLogin);
            AddSiteParameter(siteParameterCollection, ParameterType.UserLoginTimeLimit, txtUserLoginTimeLimit, hdnUserLoginTimeLimit);
            AddSiteParameter(siteParameterCollection, ParameterType.AdminContact, txtAdminContact, hdnAdminContact);
            AddSiteParameter(siteParameterCollection, ParameterType.ResetPasswordHeader, txtResetPasswordHeader, hdnResetPasswordHeader);
            AddSiteParameter(siteParameterCollection, ParameterType.ResetPasswordBody, txtResetPasswordBody, hdnResetPasswordBody);
            AddSiteParameter(siteParameterCollection, ParameterType.ResetPasswordSubject, txtResetPasswordSubjectHeader, hdnResetPasswordSubjectHeader);
        }

        /// <summary>
        /// Fixed choices with Left preselected; DisplaySiteParameters replaces the selection when a
        /// MatrixCheckBoxAlignment parameter exists.
        /// </summary>
        private void LoadMatrixCheckBoxAlignmentParameters()
        {
            // add left, right list in the drop down list
            ddlAlignments.Items.Add(new ListItem("Left", "Left"));
            ddlAlignments.Items.Add(new ListItem("Right", "Right"));
            ddlAlignments.SelectedValue = "Left";
        }

        private void LoadArticleLinkInProductDirectoryParameterValues()
        {
            // Stored values are Title and Image, shown as Article Title and Image; Title is
            // preselected.
            ddlArticleLink.Items.Add(new ListItem("Article Title", "Title"));
            ddlArticleLink.Items.Add(new ListItem("Image", "Image"));
            ddlArticleLink.SelectedValue = "Title";
        }

        private void LoadArticlePublishdateFormats()
        {
            ddlArticlePublishDateFormat.Items.Add(new ListItem("Default(Day, Month, Date, Year)", "Default"));
            // The second item's value is a .NET custom date format: the full month name, a
            // two-digit day and a four-digit year.
            ddlArticlePublishDateFormat.Items.Add(new ListItem("Month, Date, Year", "MMMM dd, yyyy"));
            ddlArticlePublishDateFormat.SelectedValue = "Default";
        }

        private void LoadSearchProviderTypeParameterDisplayValues()
        {
            // Each item shows the friendly name from EnumHelper and stores the enum's integer as
            // invariant text; Solr is preselected.
            searchProviderDropDownList.Items.Add(new ListItem(EnumHelper.GetUserFriendlyDisplayNameForSearchProviderType(SearchProviderType.Elastic), ((int)SearchProviderType.Elastic).ToString(CultureInfo.InvariantCulture)));
            searchProviderDropDownList.Items.Add(new ListItem(EnumHelper.GetUserFriendlyDisplayNameForSearchProviderType(SearchProviderType.Solr), ((int)SearchProviderType.Solr).ToString(CultureInfo.InvariantCulture)));
            searchProviderDropDownList.SelectedValue = ((int)SearchProviderType.Solr).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Re using image extension names here
        /// </summary>
        private void LoadImageGalleryImageSizes()
        {
            // Lists the image sizes MediaService returns for product content, showing each size's
            // extension name and storing its integer value. No item is preselected, so the list
            // shows its first item, and a save would store that item, unless DisplaySiteParameters
            // selects the stored size.
            _mediaService.GetImageSizesForContentType(ContentType.Product).ToList()
                .ForEach(size => ddlImageGalleryImageSizes.Items.Add(new ListItem(EnumHelper.GetImageSizeExtensionName(size), ((int)size).ToString(CultureInfo.InvariantCulture))));
        }
        #endregion

        #region "Properties"
        public override string Title
        {
            get
            {
                return _title;
            }
        }
        #endregion

        #region "Methods"
        /// <summary>
        /// Saves only when ValidationMessage returns empty text. A new collection is filled from
        /// the form and replaces the session copy, which DisplaySiteParameters shows on later
        /// requests instead of fetching from SiteService. On failure the session is left unchanged.
        /// </summary>
        public override void OnSave()
        {
            string validationMessage = ValidationMessage();
            if (string.IsNullOrEmpty(validationMessage))
            {
                SiteParameterCollection newParameters = new SiteParameterCollection();
                SetSiteParameterValues(newParameters);
                // Replaces any earlier collection in the session; the only outputs of this method
                // are this session entry and the dialog event.
                this.Parameters = newParameters;
                string message = string.Empty;
                if (AdminContext.Current.Site != null)
                {
                    message = "Site Parameters added to site '" + AdminContext.Current.Site.Name + "'.";
                }
                else
                {
                    message = "Site Parameters added.";
                }
                // Reports success with DialogEventResult.Add and the message built above.
                OnDialogEvent(this, DialogEventResult.Add, message, true);
            }
            else
            {
                // Reports the validation text with DialogEventResult.None and leaves the form as
                // posted.
                OnDialogEvent(this, DialogEventResult.None, validationMessage, false);
            }
        }

        /// <summary>
        /// Collects error sentences into one string, so an empty result means the form is valid.
        /// Only the module title naming rule is checked, and it is trimmed first, while
        /// SetSiteParameterValues stores the untrimmed text.
        /// </summary>
        private string ValidationMessage()
        {
            StringBuilder message = new StringBuilder();

            // StringHelper.ValidateRubyScript decides whether the rule's syntax is accepted; a
            // rejected rule adds the Guided Browse sentence.
            if (!StringHelper.ValidateRubyScript(txtModuleTitleNamingRule.Text.Trim()))
            {
                message.Append("Guided Browse default rule syntax is incorrect. ");
            }
            return message.ToString();
        }

        /// <summary>
        /// Binds the site's DirectClickthrough actions, showing Name and storing Id. With no
        /// current site, the empty ActionCollection binds an empty list.
        /// </summary>
        private void LoadSiteClickthroughTypes()
        {
            ActionCollection actions = new ActionCollection();
            if (AdminContext.Current.Site != null)
            {
                actions = _leadService.GetActionsBySiteIdActionType(AdminContext.Current.Site.Id, ActionType.DirectClickthrough);
            }
            defaultClickthroughDropdown.DataTextField = "Name";
            defaultClickthroughDropdown.DataValueField = "Id";
            defaultClickthroughDropdown.DataSource = actions;
            defaultClickthroughDropdown.DataBind();
        }

        #endregion

        #region "Properties"
        public override bool RefreshParentOnClose
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// The save button reads Add, matching the DialogEventResult.Add raised by OnSave.
        /// </summary>
        public override string SaveButtonCaption
        {
            get
            {
                return "Add";
            }
        }
        #endregion
    }

}
