/*
 * Manages which actions are attached to one piece of content and how each is set up (enabled,
 * default, sort order). It edits a shared collection held on ProductTabInformationModel rather
 * than in the control. On init it binds that collection to the grid and sets the level checkbox
 * from whether any entry already has action content; for a new product with no entries it seeds
 * the collection from a matching vendor settings template. On save it rebuilds action contents
 * from the grid's posted controls, writes them into the shared collection when the checkbox is on
 * or the type is Vendor, and otherwise only raises the delete flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Core.Web.UI.Extensions;
using System.Globalization;
using EvlaRix.Helpers;
using System.Web.UI.WebControls;

namespace EvlaRix.ModuleAdmin.Product
{
    public class ActionDetail : VerticalPlatform.Admin.Web.UI.ControlBase
    {
        #region Fields
        protected CheckBox chkSpecify;
        protected HiddenField hdnSpecify;
        protected GridView gvAction;
        private ProductService _productService = ServiceFactory.CreateService<ProductService>();
        #endregion

        #region Properties

        /// <summary>
        /// Reads ctid on every access and is null when ctid is missing or not an integer. Otherwise
        /// the integer is cast to ContentType without checking that it is a defined member.
        /// </summary>
        ContentType? ContentType
        {
            get
            {
                ContentType? type = null;
                if (!string.IsNullOrEmpty(Request.QueryString["ctid"]))
                {
                    int value = 0;

                    if (int.TryParse(Request.QueryString["ctid"], out value))
                    {
                        type = (ContentType)value;
                    }
                }

                return type;
            }
        }

        /// <summary>
        /// Returns 0 when cid is absent or not an integer, e.g. cid=abc gives 0. The value becomes
        /// ContentId on every ActionContent built from the grid.
        /// </summary>
        int ContentId
        {
            get
            {
                var cid = Request.QueryString["cid"];

                int contentId = 0;
                int value = 0;
                if (!string.IsNullOrEmpty(cid) && int.TryParse(cid, out value))
                {
                    contentId = value;
                }
                return contentId;
            }
        }

        /// <summary>
        /// Reads and writes the collection on ProductTabInformationModel, so the grid's source and
        /// the saved result live in the model rather than in this control.
        /// </summary>
        private ActionContentInformationCollection ProductActionContentInformationCollection
        {
            get
            {
                return ProductTabInformationModel.ProductActionContentInformationCollection;

            }

            set
            {
                ProductTabInformationModel.ProductActionContentInformationCollection = value;
            }
        }

        /// <summary>
        /// SaveActionDetail sets this when the level checkbox is off for a non-vendor type. While
        /// it is true, LoadActionContentInformation forces the checkbox unchecked.
        /// </summary>
        private bool DeleteActionContent
        {
            get
            {
                return ProductTabInformationModel.DeleteActionContents;
            }

            set
            {
                ProductTabInformationModel.DeleteActionContents = value;
            }
        }
        #endregion

        #region Methods

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // Without ctid nothing is bound here. A Vendor type hides the checkbox because
            // SaveActionDetail saves Vendor content whatever the checkbox state.
            if (ContentType.HasValue)
            {
                LoadActionContentInformation();
                if (ContentType.Value == VerticalPlatform.Core.Data.Entities.ContentType.Vendor)
                {
                    chkSpecify.Visible = false;
                }
                else
                {
                    SetSpecifyCheckboxText();
                    enableLevelControls();
                }

            }

            // Only a new product (Id 0) with no action entries is seeded from a vendor settings
            // template. This check runs even without ctid and after the load above, so a seeded
            // template replaces what was just bound.
            if (ProductTabInformationModel.Product.Id == 0 && ProductTabInformationModel.ProductActionContentInformationCollection.Count == 0)
            {
                HasVendorSettingsTemplate();
            }

            // Records on the shared model that this tab was initialised.
            ProductTabInformationModel.ProductTabInformation.VisitedActionsTab = true;
        }

        private void SetSpecifyCheckboxText()
        {
            // E.g. ContentType.Product renders as "Set Settings in Product Level.", since the
            // nullable's ToString yields the enum member name.
            chkSpecify.Text = string.Format(CultureInfo.CurrentCulture, "Set Settings in {0} Level.", ContentType.ToString());

        }

        /// <summary>
        /// Derives the checkbox state from the data before binding. The order matters because
        /// gvAction_RowDataBound reads chkSpecify.Checked for its PrimaryLeadForm fallback while
        /// DataBind runs.
        /// </summary>
        private void LoadActionContentInformation()
        {
            var actionContentInformationCollection = this.ProductActionContentInformationCollection;

            var actionContents = from item in actionContentInformationCollection where item.ActionContent != null select item.ActionContent;

            // The box is checked and hdnSpecify set to "1" when at least one entry carries
            // ActionContent, e.g. 2 of 5 entries having it. With none, the box is unchecked and
            // hdnSpecify is "0".
            if (actionContents.Count() > 0)
            {
                this.chkSpecify.Checked = true;
                this.hdnSpecify.Value = "1";
            }
            else
            {
                this.chkSpecify.Checked = false;
                this.hdnSpecify.Value = "0";
            }

            // A pending delete unchecks the box but leaves hdnSpecify as computed above.
            if (DeleteActionContent)
            {
                this.chkSpecify.Checked = false;
            }

            // Every entry is bound, including those without ActionContent, so each available
            // action gets its own row.
            gvAction.DataSource = actionContentInformationCollection;
            gvAction.DataBind();
        }

        /// <summary>
        /// Fills one grid row from an ActionContentInformation. Identity columns come from Action
        /// and the editable settings come from ActionContent.
        /// </summary>
        protected void gvAction_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                ActionContentInformation actionContentInformation = (ActionContentInformation)e.Row.DataItem;

                if (actionContentInformation != null)
                {
                    if (actionContentInformation.Action != null)
                    {
                        // GetActionContents reads hdnActionId back to link the posted row to its
                        // action.
                        var hdnActionId = e.Row.FindControl("hdnActionId") as HiddenField;
                        hdnActionId.Value = actionContentInformation.Action.Id.ToString(CultureInfo.InvariantCulture);

                        var ltlName = e.Row.FindControl("ltlName") as Literal;
                        ltlName.Text = actionContentInformation.Action.Title;

                        var ltlActionId = e.Row.FindControl("ltlActionId") as Literal;
                        ltlActionId.Text = actionContentInformation.Action.Id.ToString();

                        var ltlActionType = e.Row.FindControl("ltlActionType") as Literal;
                        ltlActionType.Text = actionContentInformation.Action.ActionType.DisplayName();

                    }

                    var rdbDefault = e.Row.FindControl("rdbDefault") as RadioButton;
                    var chkEnabled = e.Row.FindControl("chkEnabled") as CheckBox;

                    // Both controls are reset first, so a row without ActionContent shows
                    // unchecked unless the fallback below applies.
                    rdbDefault.Checked = false;
                    chkEnabled.Checked = false;

                    if (actionContentInformation.ActionContent != null)
                    {
                        chkEnabled.Checked = actionContentInformation.ActionContent.Enabled;
                        rdbDefault.Checked = actionContentInformation.ActionContent.DefaultAction;

                        var txtOrder = e.Row.FindControl("txtOrder") as TextBox;
                        txtOrder.Text = actionContentInformation.ActionContent.SortOrder.ToString(CultureInfo.CurrentCulture);

                        var hdnActionContentId = e.Row.FindControl("hdnActionContentId") as HiddenField;
                        // Keeps the stored record Id in the row so GetActionContents can carry it
                        // onto the rebuilt ActionContent.
                        hdnActionContentId.Value = actionContentInformation.ActionContent.Id.ToString(CultureInfo.InvariantCulture);

                    }
                    else if(!chkSpecify.Checked && actionContentInformation.Action!=null && actionContentInformation.Action.Name=="PrimaryLeadForm")
                    {
                        // With no stored content and the level checkbox off, the action named
                        // PrimaryLeadForm is preselected as both enabled and default.
                        rdbDefault.Checked = true;
                        chkEnabled.Checked = true;
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds one ActionContent per data row from the posted control values and stamps each
        /// with the current ContentType and ContentId. The result is null when the default/enabled
        /// check fails.
        /// </summary>
        private ActionContentCollection GetActionContents()
        {
            ActionContentCollection actionContents = new ActionContentCollection();

            foreach (GridViewRow row in gvAction.Rows)
            {
                if (row.RowType == DataControlRowType.DataRow)
                {
                    ActionContent actionContent = new ActionContent();
                    // Requires ctid, because ContentType.Value on an empty nullable throws
                    // InvalidOperationException.
                    actionContent.ContentType = ContentType.Value;
                    actionContent.ContentId = this.ContentId;

                    var hdnActionContentId = row.FindControl("hdnActionContentId") as HiddenField;

                    // An empty hidden field leaves Id unassigned; this is the case for rows that
                    // had no stored ActionContent when bound.
                    if (!string.IsNullOrEmpty(hdnActionContentId.Value))
                    {
                        actionContent.Id = int.Parse(hdnActionContentId.Value, CultureInfo.InvariantCulture);
                    }

                    var hdnActionId = row.FindControl("hdnActionId") as HiddenField;

                    if (!string.IsNullOrEmpty(hdnActionId.Value))
                    {
                        actionContent.ActionId = int.Parse(hdnActionId.Value, CultureInfo.InvariantCulture);
                    }

                    var chkEnabled = row.FindControl("chkEnabled") as CheckBox;
                    actionContent.Enabled = chkEnabled.Checked;

                    var rdbDefault = row.FindControl("rdbDefault") as RadioButton;
                    actionContent.DefaultAction = rdbDefault.Checked;

                    var txtOrder = row.FindControl("txtOrder") as TextBox;

                    // A blank order box leaves SortOrder unassigned. Other text is parsed with the
                    // invariant culture, so non-numeric input makes int.Parse throw
                    // FormatException.
                    if (!string.IsNullOrEmpty(txtOrder.Text.Trim()))
                    {
                        actionContent.SortOrder = int.Parse(txtOrder.Text.Trim(), CultureInfo.InvariantCulture);
                    }

                    // A row that is marked default but not enabled aborts the whole collection:
                    // the error message is set and null is returned. Rows already gathered are
                    // discarded too, e.g. if the third of five rows fails, the first two are lost
                    // as well.
                    if (actionContent.DefaultAction && !actionContent.Enabled)
                    {
                        NotifyHelper.SetMessage("Default action can't be disabled", "error");
                        actionContents = null;
                        break;

                    }
                    actionContents.Add(actionContent);
                }
            }

            return actionContents;
        }
        protected void chkSpecify_CheckedChanged(object sender, EventArgs e)
        {

            // Reapplies the grid's enabled state whenever the checkbox change event fires.
            enableLevelControls();
        }
        /// <summary>
        /// The grid is editable only while the level checkbox is checked.
        /// </summary>
        private void enableLevelControls()
        {

            if (!chkSpecify.Checked)
            {
                gvAction.Enabled = false;
            }
            else
            {

                gvAction.Enabled = true;
            }

        }

        public void ActionDetail_SaveActionDetail(object sender, EventArgs e)
        {
            SaveActionDetail();
        }
        /// <summary>
        /// This override and the event handler above both route to the same save logic.
        /// </summary>
        public override void Save()
        {
            SaveActionDetail();

        }

        private void SaveActionDetail()
        {
            // Gathered before the branch, so the default/enabled check and its message also run
            // when the delete flag is raised instead.
            ActionContentCollection actionContents = GetActionContents();

            // Vendor content is saved regardless of the checkbox, whose visibility OnInit turns
            // off for Vendor.
            if (ContentType.Value == VerticalPlatform.Core.Data.Entities.ContentType.Vendor || chkSpecify.Checked)
            {
                ActionContentInformationCollection actionContentInformationCollection = new ActionContentInformationCollection();

                // Null means the default/enabled check failed, and the shared collection is then
                // left untouched.
                if (actionContents != null)
                {
                    foreach (ActionContent actionContent in actionContents)
                    {
                        // Each posted row is matched to its model entry by ActionId, and that
                        // entry is updated in place with the posted ActionContent. A row with no
                        // matching entry is skipped, and entries with no matching row are left out
                        // of the result.
                        var info = ProductActionContentInformationCollection.FirstOrDefault(p => p.Action != null && p.Action.Id == actionContent.ActionId);
                        if (info == null)
                        {
                            continue;
                        }
                        info.ActionContent = actionContent;
                        actionContentInformationCollection.Add(info);

                    }
                    // Clearing must come after every lookup above, because FirstOrDefault searches
                    // this same collection; the matched entries are then added back.
                    ProductActionContentInformationCollection.Clear();
                    ProductActionContentInformationCollection.AddRange(actionContentInformationCollection);
                }
            }
            else
            {
                // When the box is unchecked for a non-vendor type, the collection is kept as it is
                // and only the delete flag is raised.
                this.DeleteActionContent = true;
            }
        }
        /// <summary>
        /// Seeds the actions from a vendor settings template found by the product's categories and
        /// its manufacturer. Nothing changes unless the product has at least one category and one
        /// vendor, and a manufacturer and a template are both found.
        /// </summary>
        private void HasVendorSettingsTemplate()
        {
            if (ProductTabInformationModel.ProductCategoryInformationList.Count > 0 &&
                ProductTabInformationModel.ProductVendorList.Count > 0)
            {
                Vendor vendor = ProductTabInformationModel.ProductVendorList.GetManufacturer();
                string catId = string.Empty;
                // Category ids are joined into one comma-separated string for the template lookup.
                catId = StringHelper.GetCommaSeparatedString(ProductTabInformationModel.ProductCategoryInformationList, x => x.ProductCategory.CategoryId);
                if (vendor != null)
                {
                    var vendorSettingsTemplate = _productService.GetVendorSettingsTemplate(catId, vendor.Id);

                    if (vendorSettingsTemplate != null)
                    {
                        LeadService service = ServiceFactory.CreateService<LeadService>();
                        // The template is used only if it has action contents of type
                        // VendorSettings. Otherwise the level checkbox is turned off and the grid
                        // is disabled.
                        if (service.GetActionContents(VerticalPlatform.Core.Data.Entities.ContentType.VendorSettings, vendorSettingsTemplate.Id).Count > 0)
                        {
                            var actionContentsInformation = service.GetActionContentInformation(AdminContext.Current.Site.Id, VerticalPlatform.Core.Data.Entities.ContentType.VendorSettings,
                        vendorSettingsTemplate.Id);
                            if (actionContentsInformation != null)
                            {
                                foreach (var info in actionContentsInformation)
                                {
                                    if (info.ActionContent != null)
                                    {
                                        // Each copied entry is detached from the template: Id and
                                        // ContentId go to 0 and the type becomes Product, so the
                                        // rows no longer refer to the template's records.
                                        info.ActionContent.Id = 0;
                                        info.ActionContent.ContentId = 0;
                                        info.ActionContent.ContentType = VerticalPlatform.Core.Data.Entities.ContentType.Product;
                                    }
                                }
                                // Replaces the shared collection, turns the level on and rebinds
                                // so the grid shows the template's settings. A null result from
                                // GetActionContentInformation leaves everything unchanged.
                                this.ProductActionContentInformationCollection = actionContentsInformation;
                                chkSpecify.Checked = true;
                                enableLevelControls();
                                LoadActionContentInformation();
                            }
                        }
                        else
                        {
                            chkSpecify.Checked = false;
                            enableLevelControls();
                        }

                    }
                }

            }
        }

        #endregion
    }
}
