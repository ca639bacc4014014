/*
 * Runs the vendor add/edit screen as a set of tabs, each a ControlBase user control shown inside
 * phVendor. The first request loads VendorInfoModel for the vendor Id from the query string and
 * highlights the Vendor tab. Every request then rebuilds the tab whose value is kept in view
 * state, so that control and its events exist again on postback. Switching tabs or pressing Save
 * first asks the current control to Validate and then Save into the shared model. The Save button
 * then calls VendorInfoModel.Save and redirects on success, while Close clears the model's session
 * values and returns to the vendor list.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Entities;
using EvlaRix.Controls;
using System.Globalization;

namespace EvlaRix.ModuleAdmin.Vendors
{
    public class VendorInfo : VerticalPlatform.Admin.Web.UI.PageBase
    {
        #region Private Fields

        /// <summary>
        /// View state key that holds the current tab value across postbacks.
        /// </summary>
        private const string TabControlViewStateKey = "EvlaRix.ModuleAdmin.Vendors.VendorInfo.TabControl";
        /// <summary>
        /// These are the tab values. Each tab link button's CommandArgument must hold the matching
        /// number, because lbtnTab_Click parses it and passes it to LoadTabControl.
        /// </summary>
        private const int VendorControlTabValue = 1;
        private const int FixeUrlControlTabValue = 2;
        private const int ParameterControlTabValue = 3;
        private const int SpecificationControlTabValue = 4;
        private const int ContactDetailControlTabValue = 5;
        private const int AssociationControlTabValue = 6;
        private const int ChildManagementTabValue = 7;
        private const int LocationsTabValue = 8;
        private const int ProductSummaryTabValue = 9;
        private const int CampaignSummaryTabValue = 10;
        private const int ArticleSummaryTabValue = 11;
        private const int LeadSummaryTabValue = 12;
        private const int AssignAccountsTabValue = 13;
        private const int VendorCurrencyLocationsTabValue = 14;
        private const int VendorOfficeSetupTabValue = 15;
        private const int VendorSettingsTemplateTabValue = 16;
        private const int MetadataTabIndex = 17;
        private const int VendorProfileManagementIndex = 18;
        private const int VendorRuleFileIndex = 19;

        /// <summary>
        /// The control now in phVendor. LoadTabControl sets it on every load, and the save and tab
        /// handlers use it, since they run after OnLoad.
        /// </summary>
        private ControlBase _baseControl;

        #endregion

        #region Properties

        /// <summary>
        /// Reads the vid query value. A missing or non-numeric value gives 0, which is passed to
        /// VendorInfoModel.Load unchanged.
        /// </summary>
        private int VendorId
        {
            get
            {
                int vendorId = 0;
                int vid;

                if (int.TryParse(Request.QueryString["vid"], out vid))
                {
                    vendorId = vid;
                }

                return vendorId;
            }
        }

        /// <summary>
        /// Falls back to the Vendor tab (1) when view state holds no value, as on the first
        /// request.
        /// </summary>
        private int TabControlValue
        {
            get
            {
                int tabControlValue = VendorControlTabValue;  // Default

                if (this.ViewState[TabControlViewStateKey] != null)
                {
                    tabControlValue = Convert.ToInt32(this.ViewState[TabControlViewStateKey], CultureInfo.InvariantCulture);
                }

                return tabControlValue;
            }
            set { this.ViewState[TabControlViewStateKey] = value; }
        }

        #endregion


        /// <summary>
        /// Reports the Vendor subsystem and the Update operation to the PageBase base class.
        /// </summary>
        protected override VerticalPlatform.Core.Data.Entities.AdminSubsystem Subsystem
        {
            get { return VerticalPlatform.Core.Data.Entities.AdminSubsystem.Vendor; }
        }

        protected override VerticalPlatform.Core.Data.Entities.AdminOperation Operation
        {
            get { return VerticalPlatform.Core.Data.Entities.AdminOperation.Update; }
        }

        #region ASCX Control Declarations

        protected System.Web.UI.WebControls.Label lblHeader;
        protected System.Web.UI.WebControls.LinkButton lbtnVendor;
        protected System.Web.UI.WebControls.LinkButton lbtnFixedUrl;
        protected System.Web.UI.WebControls.LinkButton lbtnParameter;
        protected System.Web.UI.WebControls.LinkButton lbtnSpecification;
        protected System.Web.UI.WebControls.LinkButton lbtnContactDetail;
        protected System.Web.UI.WebControls.LinkButton lbtnAssociation;
        protected System.Web.UI.WebControls.LinkButton lbtnLocation;
        protected System.Web.UI.WebControls.LinkButton lbtnCurrencies;
        protected System.Web.UI.WebControls.LinkButton lbtnOfficeSetup;
        protected System.Web.UI.WebControls.LinkButton lbtnSettingsTemplate;
        protected System.Web.UI.WebControls.LinkButton lbtnAssignAccounts;
        protected System.Web.UI.WebControls.LinkButton lbtnProductSummary;
        protected System.Web.UI.WebControls.LinkButton lbtnArticles;
        protected System.Web.UI.WebControls.LinkButton lbtnLeadSummary;
        protected System.Web.UI.WebControls.LinkButton lbtnReports;
        protected System.Web.UI.WebControls.LinkButton lbtnChildVendors;
        protected System.Web.UI.WebControls.LinkButton lbtnMetadata;
        protected System.Web.UI.WebControls.LinkButton lbtnVendorProfileManagement;
        protected System.Web.UI.WebControls.LinkButton lbtnVendorRuleFile;
        protected System.Web.UI.WebControls.PlaceHolder phVendor;
        protected System.Web.UI.WebControls.Button btnSave;
        protected System.Web.UI.WebControls.Button btnClose;

        #endregion

        /// <summary>
        /// The model is loaded only on the first request; postbacks work with the state
        /// VendorInfoModel already holds.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            if (!IsPostBack)
            {
                SetActiveTab(lbtnVendor);
                VendorInfoModel.Load(this.VendorId);
            }
        }

        /// <summary>
        /// ManageTabs and SetTitle read VendorInfoModel, so they run after OnInit has loaded it.
        /// The current tab is recreated here on every request, because a dynamically added control
        /// must exist again on postback for its own events and posted values to be handled.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            ManageTabs();

            LoadTabControl(this.TabControlValue);
            SetTitle();
        }

        /// <summary>
        /// A vendor that is null or has an Id below 1 is treated as new. The name is HTML-encoded
        /// because Label.Text is rendered as given.
        /// </summary>
        private void SetTitle()
        {
            if (VendorInfoModel.Vendor == null || VendorInfoModel.Vendor.Id < 1)
            {
                this.Title = "Add Vendor";
                this.lblHeader.Text = "Add Vendor";
            }
            else
            {
                this.Title = "Edit Vendor";
                this.lblHeader.Text = "Edit Vendor - " + HttpUtility.HtmlEncode(VendorInfoModel.Vendor.Name);
            }
        }

        /// <summary>
        /// Hides tabs that do not apply: Fixed URL and Product Summary when there is no vendor,
        /// Child Vendors for a vendor that has a parent, and Assign Accounts for users without the
        /// AssignAccounts permission. This is re-evaluated on each load.
        /// </summary>
        private void ManageTabs()
        {
            if (VendorInfoModel.Vendor == null)
            {
                lbtnFixedUrl.Visible = false;
                lbtnProductSummary.Visible = false;
            }

            if (VendorInfoModel.Vendor != null && VendorInfoModel.Vendor.ParentVendorId.HasValue)
            {
                lbtnChildVendors.Visible = false;
            }

            if (!AdminContext.IsAuthorized(AdminSubsystem.Vendor, AdminOperation.AssignAccounts))
            {
                lbtnAssignAccounts.Visible = false;
            }
        }
        /// <summary>
        /// The steps run in a set order: the current tab validates, writes its values into the
        /// model, and then the whole model is saved. The redirect reads VendorInfoModel.Vendor.Id
        /// after that save. If validation or the save fails, the page re-renders on the same tab.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            if (_baseControl.Validate())
            {
                _baseControl.Save();

                if (VendorInfoModel.Save())
                {
                    Response.Redirect(Navigation.GetVendorTabPageUrl(VendorInfoModel.Vendor.Id));
                }
            }
        }

        /// <summary>
        /// Calls ClearSessionVariables on the model before redirecting to the vendor list; no
        /// validation or save runs.
        /// </summary>
        protected void btnClose_Click(object sender, EventArgs e)
        {
            VendorInfoModel.ClearSessionVariables();
            Response.Redirect(Navigation.GetVendorListPageUrl());
        }

        /// <summary>
        /// Replaces the contents of phVendor with the control for tabValue and records the value in
        /// view state for the next postback. Each tab gets the fixed ID vendorTab. Because the tab
        /// is recreated from view state on the next load, that ID keeps the child control IDs the
        /// same between requests, so posted data and events match up.
        /// </summary>
        private void LoadTabControl(int tabValue)
        {
            phVendor.Controls.Clear();

            switch (tabValue)
            {
                case VendorControlTabValue:

                    _baseControl = LoadControl("~/ModuleAdmin/Vendors/VendorControl.ascx") as ControlBase;

                    break;

                case FixeUrlControlTabValue:

                    _baseControl = LoadControl("~/ModuleAdmin/Vendors/FixedUrlControl.ascx") as ControlBase;

                    break;

                case ParameterControlTabValue:

                    _baseControl = LoadControl("~/ModuleAdmin/Vendors/ParameterControl.ascx") as ControlBase;

                    break;
                case SpecificationControlTabValue:

                    _baseControl = LoadControl("~/ModuleAdmin/Vendors/SpecificationControl.ascx") as ControlBase;

                    break;
                case ContactDetailControlTabValue:

                    _baseControl = LoadControl("~/ModuleAdmin/Vendors/ContactControl.ascx") as ControlBase;

                    break;
                case AssociationControlTabValue:

                    _baseControl = LoadControl("~/ModuleAdmin/Vendors/AssociationControl.ascx") as ControlBase;

                    break;

                case ChildManagementTabValue:

                    _baseControl = LoadControl("~/ModuleAdmin/Vendors/ChildVendorControl.ascx") as ControlBase;

                    break;

                case LocationsTabValue:

                    _baseControl = LoadControl("~/ModuleAdmin/Vendors/LocationControl.ascx") as ControlBase;

                    break;
                case ProductSummaryTabValue:

                    _baseControl = LoadControl("~/ModuleAdmin/Vendors/ProductSummaryControl.ascx") as ControlBase;

                    break;
                case CampaignSummaryTabValue:

                    _baseControl = LoadControl("~/ModuleAdmin/Vendors/VendorReportsControl.ascx") as ControlBase;

                    break;
                case ArticleSummaryTabValue:

                    _baseControl = LoadControl("~/ModuleAdmin/Vendors/VendorAssociatedArticles.ascx") as ControlBase;

                    break;
                case LeadSummaryTabValue:

                    _baseControl = LoadControl("~/ModuleAdmin/Vendors/LeadSummaryControl.ascx") as ControlBase;

                    break;
                case AssignAccountsTabValue:

                    _baseControl = LoadControl("~/ModuleAdmin/Vendors/VendorAssignAccountsControl.ascx") as ControlBase;

                    break;
                case VendorCurrencyLocationsTabValue:

                    _baseControl = LoadControl("~/ModuleAdmin/Vendors/VendorCurrencyLocationsControl.ascx") as ControlBase;

                    break;
                case VendorOfficeSetupTabValue:

                    _baseControl = LoadControl("~/ModuleAdmin/Vendors/VendorOfficeSetupControl.ascx") as ControlBase;

                    break;
                case VendorSettingsTemplateTabValue:

                    _baseControl = LoadControl("~/ModuleAdmin/Vendors/VendorSettingsTemplateControl.ascx") as ControlBase;

                    break;
                case MetadataTabIndex:

                    // The metadata tab is given the model's metadata before use, and custom meta
                    // tag editing is turned off.
                    MetadataControl metadataControl = LoadControl("~/Controls/MetadataControl.ascx") as MetadataControl;
                    metadataControl.ContentMetadata = VendorInfoModel.Metadata;
                    metadataControl.DisableCustomMetaTagEditing = true;

                    _baseControl = metadataControl;

                    break;
                case VendorProfileManagementIndex:

                    _baseControl = LoadControl("~/ModuleAdmin/Vendors/VendorProfileManagementControl.ascx") as ControlBase;

                    break;
                case VendorRuleFileIndex:

                    _baseControl = LoadControl("~/ModuleAdmin/Vendors/RuleFileControl.ascx") as ControlBase;

                    break;
            }

            // Stored here so that OnLoad on the next request recreates this same tab.
            this.TabControlValue = tabValue;

            _baseControl.ID = "vendorTab";

            phVendor.Controls.Add(_baseControl);
        }

        /// <summary>
        /// Shared click handler for all tab buttons. The tab changes only when the current control
        /// validates, and that control's data is saved into the model before it is replaced. The
        /// old control was created in OnLoad, so its Validate and Save see this postback's values.
        /// </summary>
        protected void lbtnTab_Click(object sender, EventArgs e)
        {
            if (_baseControl.Validate())
            {
                _baseControl.Save();
                LinkButton lbtnTab = sender as LinkButton;

                if (lbtnTab != null)
                {
                    SetActiveTab(lbtnTab);

                    int tabValue;

                    if (int.TryParse(lbtnTab.CommandArgument, out tabValue))
                    {
                        LoadTabControl(tabValue);
                    }
                }
            }
        }

        /// <summary>
        /// Resets every tab button to the base class and then gives the chosen one
        /// "vendor_tab_button active", so only the chosen button carries the active class.
        /// </summary>
        private void SetActiveTab(LinkButton lbtnTab)
        {
            string tabButtonStyle = "vendor_tab_button";

            lbtnVendor.CssClass = tabButtonStyle;
            lbtnFixedUrl.CssClass = tabButtonStyle;
            lbtnParameter.CssClass = tabButtonStyle;
            lbtnSpecification.CssClass = tabButtonStyle;
            lbtnContactDetail.CssClass = tabButtonStyle;
            lbtnAssociation.CssClass = tabButtonStyle;
            lbtnChildVendors.CssClass = tabButtonStyle;
            lbtnLocation.CssClass = tabButtonStyle;
            lbtnProductSummary.CssClass = tabButtonStyle;
            lbtnReports.CssClass = tabButtonStyle;
            lbtnArticles.CssClass = tabButtonStyle;
            lbtnLeadSummary.CssClass = tabButtonStyle;
            lbtnAssignAccounts.CssClass = tabButtonStyle;
            lbtnCurrencies.CssClass = tabButtonStyle;
            lbtnOfficeSetup.CssClass = tabButtonStyle;
            lbtnSettingsTemplate.CssClass = tabButtonStyle;
            lbtnMetadata.CssClass = tabButtonStyle;
            lbtnVendorProfileManagement.CssClass = tabButtonStyle;
            lbtnVendorRuleFile.CssClass = tabButtonStyle;

            lbtnTab.CssClass = tabButtonStyle + " active";
        }
    }
}
