/*
 * An ASP.NET admin page that edits one category through a row of tabs, where each tab is a user
 * control loaded into the phCategory placeholder. On the first request, OnInit reads the starting
 * tab from the query string, highlights its link button and passes the category ids from the query
 * string to CategoryInfoModel.Load. On every request, OnLoad hides tabs that do not apply to the
 * category, loads the current tab's control and sets the heading. The current tab number is kept
 * in view state across postbacks. Both tab switching and saving validate and save the loaded
 * control first, so they depend on OnLoad having set _controlBase.
 */
using System;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Entities;
using EvlaRix.Controls;
using EvlaRix.Helpers;

namespace EvlaRix.ModuleAdmin.Category
{
    public partial class CategoryInfo : PageBase
    {
        /// <summary>
        /// View state key under which the current tab number survives postbacks.
        /// </summary>
        private const string TabControlViewStateKey = "EvlaRix.ModuleAdmin.Category.CategoryInfo.TabControl";
        /// <summary>
        /// Tab numbers used by OnInit, LoadTabControl and the view state. lbtnTab_Click passes a
        /// button's CommandArgument straight to LoadTabControl, so each tab button's argument must
        /// equal one of these numbers.
        /// </summary>
        private const int CategoryControlTabValue = 1;
        private const int FixeUrlControlTabValue = 2;
        private const int MetadataControlTabValue = 3;
        private const int SpecificationControlTabValue = 4;
        private const int ParameterControlTabValue = 5;
        private const int AssociationControlTabValue = 6;
        private const int SearchGroupTabValue = 7;
        private const int SearchAspectTabValue = 8;
        private const int GuidedBrowseTabValue = 9;
        private const int CategoryRelationshipTabValue = 10;
        private const int CategoryUrlTabValue = 11;
        private const int FixedGuidedBrowseTabValue = 12;
        private const int ProductCompletenessFactorTabValue = 13;
        private const int SearchOptionsTabValue = 14;
        /// <summary>
        /// Control for the current tab. LoadTabControl replaces it on each request during OnLoad,
        /// and the click handlers call Validate and Save on whichever control it holds.
        /// </summary>
        private ControlBase _controlBase;

        #region Properties

        protected override AdminSubsystem Subsystem
        {
            get { return AdminSubsystem.WCC; }
        }

        protected override AdminOperation Operation
        {
            get { return AdminOperation.Maintenance; }
        }

        /// <summary>
        /// The value is 0 when "catid" is missing or is not an integer. PopulateTitle treats any
        /// value that is not positive as a new category.
        /// </summary>
        private int CategoryId
        {
            get
            {
                var value = 0;

                int result;
                if (int.TryParse(Request.QueryString["catid"], out result))
                {
                    value = result;
                }

                return value;
            }
        }

        /// <summary>
        /// Parsed the same way from "pcatid", and it falls back to 0. The grandparent and trunk ids
        /// below follow the same pattern with their own keys.
        /// </summary>
        private int ParentCategoryId
        {
            get
            {
                var value = 0;

                int result;
                if (int.TryParse(Request.QueryString["pcatid"], out result))
                {
                    value = result;
                }

                return value;
            }
        }

        private int GrandParentCategoryId
        {
            get
            {
                var value = 0;

                int result;
                if (int.TryParse(Request.QueryString["gpcatid"], out result))
                {
                    value = result;
                }

                return value;
            }
        }

        private int TrunkCategoryId
        {
            get
            {
                var value = 0;

                int result;
                if (int.TryParse(Request.QueryString["tcatid"], out result))
                {
                    value = result;
                }

                return value;
            }
        }

        /// <summary>
        /// Falls back to the Category tab (1) until a value has been stored. View state holds an
        /// object, so the value is converted back with the invariant culture.
        /// </summary>
        private int TabControlValue
        {
            get
            {
                var tabValue = CategoryControlTabValue;

                if (ViewState[TabControlViewStateKey] != null)
                {
                    tabValue = Convert.ToInt32(ViewState[TabControlViewStateKey], CultureInfo.InvariantCulture);
                }

                return tabValue;
            }
            set { ViewState[TabControlViewStateKey] = value; }
        }

        #endregion

        protected override void OnInit(EventArgs e)
        {
            // Used when "tabcontval" is absent or not an integer, in which case TabControlValue
            // stays at its default of 1 through the getter.
            var targetTabButton = lbtnCategory;

            base.OnInit(e);

            // Only the first request takes its tab from the query string. Postbacks use the value
            // already saved in view state.
            if (!IsPostBack)
            {
                if (Request.QueryString["tabcontval"] != null)
                {
                    int result;
                    if (int.TryParse(Request.QueryString["tabcontval"], out result))
                    {
                        // The value is stored before the switch so the default branch can
                        // overwrite it. For example, tabcontval=99 matches no case, so
                        // lbtnCategory is highlighted and 1 is stored, while tabcontval=abc fails
                        // to parse and stores nothing.
                        TabControlValue = result;

                        switch (TabControlValue)
                        {
                            case CategoryControlTabValue:
                                targetTabButton = lbtnCategory;
                                break;
                            case FixeUrlControlTabValue:
                                targetTabButton = lbtnFixedUrl;
                                break;
                            case ParameterControlTabValue:
                                targetTabButton = lbtnParameter;
                                break;
                            case SpecificationControlTabValue:
                                targetTabButton = lbtnSpecification;
                                break;
                            case MetadataControlTabValue:
                                targetTabButton = lbtnMetadata;
                                break;
                            case AssociationControlTabValue:
                                targetTabButton = lbtnAssociation;
                                break;
                            case SearchGroupTabValue:
                                targetTabButton = lbtnSearchGroup;
                                break;
                            case SearchAspectTabValue:
                                targetTabButton = lbtnSearchAspect;
                                break;
                            case GuidedBrowseTabValue:
                                targetTabButton = lbtnGuidedBrowse;
                                break;
                            case FixedGuidedBrowseTabValue:
                                targetTabButton = lbtnFixedGuidedBrowse;
                                break;
                            case CategoryRelationshipTabValue:
                                targetTabButton = lbtnCategoryRelationship;
                                break;
                            case CategoryUrlTabValue:
                                targetTabButton = lbtnUrl;
                                break;
                            case ProductCompletenessFactorTabValue:
                                targetTabButton = lbtnProductCompletenessFactor;
                                break;
                            case SearchOptionsTabValue:
                                targetTabButton = searchOptionsButton;
                                break;
                            default:
                                targetTabButton = lbtnCategory;
                                TabControlValue = CategoryControlTabValue;
                                break;
                        }
                    }
                }

                SetActiveTab(targetTabButton);

                // Runs only on the first request, after the tab has been chosen.
                CategoryInfoModel.Load(CategoryId, ParentCategoryId, TrunkCategoryId, GrandParentCategoryId);
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The tab visibility is set before the control is loaded, but LoadTabControl uses
            // TabControlValue whether or not that tab's button is visible. On a tab-click
            // postback, this loads the previous tab's control so that lbtnTab_Click can validate
            // and save it before it switches to the new tab.
            ManageTabs();
            LoadTabControl(TabControlValue);

            PopulateTitle();
        }

        private void ManageTabs()
        {
            // The default menu height is 36px, and only search categories raise it to 67px.
            ulMenu.Style.Add("height", "36px");

            // With no category loaded, every tab except lbtnCategory, lbtnFixedUrl, lbtnUrl and
            // searchOptionsButton is hidden. This method never touches those four.
            if (CategoryInfoModel.Category == null)
            {
                lbtnMetadata.Visible = false;
                lbtnSearchGroup.Visible = false;
                lbtnSearchAspect.Visible = false;
                lbtnSpecification.Visible = false;
                lbtnParameter.Visible = false;
                lbtnAssociation.Visible = false;
                lbtnGuidedBrowse.Visible = false;
                lbtnCategoryRelationship.Visible = false;
                lbtnFixedGuidedBrowse.Visible = false;
                lbtnProductCompletenessFactor.Visible = false;
            }
            else
            {
                // The Specification and Product Completeness Factor tabs appear only for leaf
                // categories.
                if (!CategoryInfoModel.Category.IsLeaf())
                {
                    lbtnSpecification.Visible = false;
                    lbtnProductCompletenessFactor.Visible = false;
                }

                if (!CategoryInfoModel.Category.IsSearchCategory)
                {
                    lbtnSearchGroup.Visible = false;
                    lbtnSearchAspect.Visible = false;
                    lbtnGuidedBrowse.Visible = false;
                    lbtnFixedGuidedBrowse.Visible = false;
                    if (CategoryInfoModel.Category.AutoGenerated)
                    {
                        searchOptionsButton.Visible = true;
                    }
                }
                else
                {
                    ulMenu.Style.Add("height", "67px");
                }
            }
        }

        private void PopulateTitle()
        {
            var title = string.Empty;
            // A positive id reads Category.Name, so the model must hold a category whenever catid
            // is greater than 0.
            if (CategoryId > 0)
            {
                title = "Edit Category - " + CategoryInfoModel.Category.Name;
            }
            else
            {
                title = "New Category";
            }
            // The browser title stays the same, and only the on-page label tells the edit and new
            // cases apart.
            Title = "Add/Edit Category";
            lblTitle.Text = title;
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            // Validation happens in two stages. The tab control validates first, and then
            // CategoryInfoModel.Validate returns a message, where an empty or whitespace result
            // means the data is valid.
            if (_controlBase.Validate())
            {
                var str = CategoryInfoModel.Validate();
                if (string.IsNullOrWhiteSpace(str))
                {
                    // The tab control is saved before the model. If either check fails, neither
                    // Save runs.
                    _controlBase.Save();

                    CategoryInfoModel.Save();

                    NotifyHelper.SetMessage("Category information saved successfully.", "ok");

                    // Category.Id is read after the model has been saved. The redirect carries the
                    // same parent, trunk and grandparent ids.
                    Response.Redirect(Navigation.GetCategoryTabPageUrl(ParentCategoryId, CategoryInfoModel.Category.Id, TrunkCategoryId, GrandParentCategoryId));
                }
                else
                {
                    // The page stays where it is with the returned message shown, and nothing has
                    // been saved.
                    NotifyHelper.SetMessage(str, "error");
                }    
            }
        }

        protected void btnClose_Click(object sender, EventArgs e)
        {
            // Session variables are cleared before leaving, and nothing from the current tab is
            // saved.
            CategoryInfoModel.ClearSessionVariables();
            Response.Redirect(Navigation.GetCategoryListUrl(ParentCategoryId));
        }

        private void LoadTabControl(int tabValue)
        {
            // Clearing the placeholder means only the control just loaded for the current tab is
            // in it.
            phCategory.Controls.Clear();

            switch (tabValue)
            {
                case CategoryControlTabValue:
                    _controlBase = LoadControl("~/ModuleAdmin/Category/CategoryControl.ascx") as ControlBase;
                    break;

                case FixeUrlControlTabValue:
                    _controlBase = LoadControl("~/ModuleAdmin/Category/FixedUrlControl.ascx") as ControlBase;
                    break;

                case ParameterControlTabValue:
                    _controlBase = LoadControl("~/ModuleAdmin/Category/ParameterControl.ascx") as ControlBase;
                    break;

                case SpecificationControlTabValue:
                    _controlBase = LoadControl("~/ModuleAdmin/Category/SpecificationControl.ascx") as ControlBase;
                    break;

                case MetadataControlTabValue:
                    // The metadata control gets its data from the model before it is added to the
                    // page.
                    var metadataControl = LoadControl("~/Controls/MetadataControl.ascx") as MetadataControl;
                    metadataControl.ContentMetadata = CategoryInfoModel.Metadata;
                    metadataControl.ContentMetadataPageCollection = CategoryInfoModel.ContentMetadataPageCollection;
                    _controlBase = metadataControl;
                    break;

                case AssociationControlTabValue:
                    _controlBase = LoadControl("~/ModuleAdmin/Category/AssociationControl.ascx") as ControlBase;
                    break;

                case SearchGroupTabValue:
                    _controlBase = LoadControl("~/ModuleAdmin/Category/SearchGroupControl.ascx") as ControlBase;
                    break;

                case SearchAspectTabValue:
                    _controlBase = LoadControl("~/ModuleAdmin/Category/SearchAspectControl.ascx") as ControlBase;
                    break;

                case GuidedBrowseTabValue:
                    _controlBase = LoadControl("~/ModuleAdmin/Category/GuidedBrowseControl.ascx") as ControlBase;
                    break;

                case FixedGuidedBrowseTabValue:
                    _controlBase = LoadControl("~/ModuleAdmin/Category/FixedGuidedBrowseControl.ascx") as ControlBase;
                    break;

                case CategoryRelationshipTabValue:
                    _controlBase = LoadControl("~/ModuleAdmin/Category/CategoryRelationshipControl.ascx") as ControlBase;
                    break;

                case CategoryUrlTabValue:
                    _controlBase = LoadControl("~/ModuleAdmin/Category/UrlControl.ascx") as ControlBase;
                    break;

                case ProductCompletenessFactorTabValue:
                    _controlBase = LoadControl("~/ModuleAdmin/Category/ProductCompletenessFactorControl.ascx") as ControlBase;
                    break;
                case SearchOptionsTabValue:
                    _controlBase = LoadControl("~/ModuleAdmin/Category/SearchOptionsControl.ascx") as ControlBase;
                    break;
            }

            // Saved so that the next postback's OnLoad reloads this same tab.
            TabControlValue = tabValue;

            // Every tab control gets the same fixed ID, so a control reloaded on a postback keeps
            // the same place in the control tree.
            _controlBase.ID = "categoryTab";
            phCategory.Controls.Add(_controlBase);
        }

        protected void lbtnTab_Click(object sender, EventArgs e)
        {
            // If validation fails, the user stays on the current tab and nothing is saved.
            if (_controlBase.Validate())
            {
                _controlBase.Save();

                var lbtnTab = sender as LinkButton;

                // The current control is already saved by this point, even when the sender is not
                // a LinkButton.
                if (lbtnTab != null)
                {
                    SetActiveTab(lbtnTab);

                    int tabValue;
                    // If CommandArgument does not parse, the new button is highlighted but the
                    // previous tab's control stays loaded.
                    if (int.TryParse(lbtnTab.CommandArgument, out tabValue))
                    {
                        LoadTabControl(tabValue);
                    }
                }
            }
        }

        private void SetActiveTab(LinkButton lbtnTab)
        {
            // Every button in this list is reset to the base class first, so only the chosen
            // button carries "active".
            var cssValue = "vendor_tab_button";
            lbtnCategory.CssClass = cssValue;
            lbtnFixedUrl.CssClass = cssValue;
            lbtnParameter.CssClass = cssValue;
            lbtnSpecification.CssClass = cssValue;
            lbtnMetadata.CssClass = cssValue;
            lbtnAssociation.CssClass = cssValue;
            lbtnSearchGroup.CssClass = cssValue;
            lbtnSearchAspect.CssClass = cssValue;
            lbtnGuidedBrowse.CssClass = cssValue;
            lbtnFixedGuidedBrowse.CssClass = cssValue;
            lbtnCategoryRelationship.CssClass = cssValue;
            lbtnProductCompletenessFactor.CssClass = cssValue;
            searchOptionsButton.CssClass = cssValue;

            lbtnTab.CssClass = cssValue + " active";
        }
    }
}
