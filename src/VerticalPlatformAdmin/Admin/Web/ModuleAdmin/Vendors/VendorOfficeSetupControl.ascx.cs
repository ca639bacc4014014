/*
 * Lists the site's submission-type actions in a grid so an admin can choose which ones a vendor's
 * office handles and give each a description. The grid is bound during OnInit. RowDataBound fills
 * each row first from the stored vendor office setup and then from the shared
 * VendorInfoModel.ModifiedOfficeSetupList, which takes precedence. Save rebuilds that shared list
 * from the checked rows; this control does not write the list through a service itself.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using Entities = VerticalPlatform.Core.Data.Entities;



namespace EvlaRix.ModuleAdmin.Vendors
{
    public partial class VendorOfficeSetupControl : ControlBase
    {

        private LeadService _leadService = ServiceFactory.CreateService<LeadService>();
        private ProductService _productService = ServiceFactory.CreateService<ProductService>();

        /// <summary>
        /// This list is shared with the rest of the vendor edit flow through VendorInfoModel, and
        /// an action's presence in it is what marks its row as enabled.
        /// </summary>
        private VendorOfficeSetupCollection ModifiedOfficeSetups
        {
            get {
                return VendorInfoModel.ModifiedOfficeSetupList;

            }
        }
        #region Event Handling

        /// <summary>
        /// Binding here runs on every request, postbacks included, so the rows and their hidden
        /// action ids exist again before Save reads them.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            LoadLeadTypes();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }

     
        #endregion
        private void LoadLeadTypes()
        {
            ActionCollection collection = _leadService.GetActionsBySiteIdActionType(AdminContext.Current.Site.Id, ActionType.Submission);
            gvOfficeSetupAction.DataSource = collection;
            gvOfficeSetupAction.DataBind();
        }

        protected void gvOfficeSetupAction_RowDataBound(object sender, GridViewRowEventArgs e)
        {

            // Header and footer rows have no DataItem to fill.
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                Entities.Action leadType = (Entities.Action)e.Row.DataItem;
                if (leadType != null)
                {
                    var hdnActionId = e.Row.FindControl("hdnActionId") as HiddenField;
                    hdnActionId.Value = leadType.Id.ToString(CultureInfo.InvariantCulture); 
                   
                    var ltlName = e.Row.FindControl("ltlName") as Literal;
                    ltlName.Text = leadType.Title; 

                    var txtDescription = e.Row.FindControl("txtDescription") as TextBox;
                    // The stored record only supplies the initial description; its Enabled flag is
                    // not consulted, so the checkbox depends only on the modified list below.
                    VendorOfficeSetup officeActionInfo = _productService.GetVendorOfficeSetupByVendorIdActionIdSiteId(VendorInfoModel.Vendor.Id, leadType.Id, AdminContext.Current.Site.Id);
                    if (officeActionInfo != null)
                    {
                        txtDescription.Text = officeActionInfo.Description;
                    }
                    var chkEnabled = e.Row.FindControl("chkEnabled") as CheckBox;
                    chkEnabled.Checked = false;
                    // An entry in the modified list overrides both sources: it checks the box and
                    // replaces the stored description, so unsaved edits survive rebinding.
                    var officeSetup = ModifiedOfficeSetups.FirstOrDefault(item => item.ActionId.Equals(leadType.Id));
                    if (officeSetup != null)
                    {
                        chkEnabled.Checked = true;
                        txtDescription.Text = officeSetup.Description;
                    }
                    
                }
            }
        }

        public override void Save()
        {
            SetOfficeSetupActions();
        }

        private void SetOfficeSetupActions()
        {
            // The list is rebuilt from scratch, so an action that was unchecked simply drops out,
            // and every entry added is marked Enabled.
            ModifiedOfficeSetups.Clear();
            foreach (GridViewRow row in gvOfficeSetupAction.Rows)
            {
                if (row.RowType == DataControlRowType.DataRow)
                {
                    CheckBox chkEnabled = row.FindControl("chkEnabled") as CheckBox;
                    TextBox txtDescription = row.FindControl("txtDescription") as TextBox;
                    HiddenField hdnActionId = row.FindControl("hdnActionId") as HiddenField;
                    if (chkEnabled.Checked)
                    {
                        // Rows without an action id are skipped; a non-numeric value would make
                        // int.Parse throw.
                        if (!string.IsNullOrEmpty(hdnActionId.Value))
                        {
                            var actionId = int.Parse(hdnActionId.Value, CultureInfo.InvariantCulture);
                            VendorOfficeSetup officeActionInfo = new VendorOfficeSetup();
                            officeActionInfo.VendorId = VendorInfoModel.Vendor.Id;
                            officeActionInfo.SiteId = AdminContext.Current.Site.Id;
                            officeActionInfo.ActionId = actionId;
                            officeActionInfo.Description = txtDescription.Text;
                            officeActionInfo.Enabled = true;
                            ModifiedOfficeSetups.Add(officeActionInfo);
                        }
                    }
                }
            }
        }
    }
}
