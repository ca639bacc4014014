using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using System.Linq;
using System.Globalization;

namespace EvlaRix.ModuleAdmin.Category
{
    /// <summary>
    /// Dialog for vendor editing
    /// </summary>
    public partial class AssociateVendors : DialogBase
    {
        /// <summary>
        /// This stays null when no category matches CategoryId.
        /// </summary>
        private string _title;
        private CategoryService _categoryService = ServiceFactory.CreateService<CategoryService>();
        /// <summary>
        /// It is reloaded on every request in OnLoad, before postback event handlers run, so
        /// Validate sees the current associations.
        /// </summary>
        private VerticalPlatform.Core.Data.Collections.CategoryVendorInformationCollection _categoryVendorInfos;

        /// <summary>
        /// Gets the Category ID.
        /// </summary>
        /// <value>Category ID.</value>
        private int CategoryId
        {
            get
            {
                // Missing or empty gives 0. Text that is present but not an integer makes
                // Convert.ToInt32 throw.
                if (!string.IsNullOrEmpty(Request.QueryString["catid"]))
                {
                    return Convert.ToInt32(Request.QueryString["catid"], CultureInfo.InvariantCulture);
                }

                // Otherwise, let's return an ID of zero which means a new Category.
                return 0;
            }
        }

        /// <summary>
        /// Raises the <see cref="E:System.Web.UI.Control.Load"/> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs"/> object that contains the event data.</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // This runs on every request, postbacks included, so the title and the grid are
            // rebuilt each time.
            VerticalPlatform.Core.Data.Entities.Category category = _categoryService.GetById(CategoryId);

            if (category != null)
            {
                _title = "Associate Vendors with Category " + category.Name;
            }

            LoadAssociateVendors();
        }

        /// <summary>
        /// Raises the <see cref="E:System.Web.UI.Control.PreRender"/> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs"/> object that contains the event data.</param>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (VerticalPlatform.Admin.Web.AdminContext.Current.Site != null)
            {
                // Dynamically register some client-side variables for the using in javascript
                if (!Page.ClientScript.IsStartupScriptRegistered("VP.SetClientVariables"))
                {
                    // SiteId is written as a bare number into the script.
                    string startupScript = "<script type=\"text/javascript\">VP.ArticleEditorWebServiceUrl = '" + this.ResolveUrl("~/Services/ArticleEditorService.asmx") + "';VP.SiteId = " + VerticalPlatform.Admin.Web.AdminContext.Current.Site.Id.ToString() + ";</script>";
                    Page.ClientScript.RegisterStartupScript(typeof(string), "VP.SetClientVariables", startupScript);
                }
            }
        }

        /// <summary>
        /// Loads the associate vendors.
        /// </summary>
        private void LoadAssociateVendors()
        {
            _categoryVendorInfos = this._categoryService.GetCategoryVendorInformationByCategoryId(CategoryId);
            gvVendors.DataSource = _categoryVendorInfos;
            gvVendors.DataBind();
        }

        /// <summary>
        /// Handles the RowDataBound event of the gvVendors control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Web.UI.WebControls.GridViewRowEventArgs"/> instance containing the event data.</param>
        protected void gvVendors_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // DataItem is only available while the grid is binding.
                CategoryVendorInformation info = (CategoryVendorInformation)e.Row.DataItem;

                if (info != null)
                {
                    Literal ltlVendorName = (Literal)e.Row.FindControl("ltlVendorName");

                    Vendor vendor = info.Vendor;

                    if (vendor != null && ltlVendorName != null)
                    {
                        if (!string.IsNullOrEmpty(vendor.InternalName))
                        {
                            // Names are HTML-encoded because a Literal renders its text as-is. For
                            // example, "Acme" with internal name "AC-1" becomes "Acme (AC-1)".
                            ltlVendorName.Text = HttpUtility.HtmlEncode(vendor.Name) + " (" + HttpUtility.HtmlEncode(vendor.InternalName) + ")";
                        }
                        else
                        {
                            ltlVendorName.Text = HttpUtility.HtmlEncode(vendor.Name);
                        }
                    }

                    LinkButton lbtnDelete = (LinkButton)e.Row.FindControl("lbtnDelete");

                    if (lbtnDelete != null)
                    {
                        lbtnDelete.OnClientClick = "return confirm('Are you sure to delete the association');";
                        // The argument is the association Id, not the vendor Id. RowCommand passes
                        // it to DeleteCategoryVendor.
                        lbtnDelete.CommandArgument = info.CategoryVendor.Id.ToString(CultureInfo.InvariantCulture);
                    }
                }
            }
        }

        /// <summary>
        /// Handles the RowCommand event of the gvVendors control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Web.UI.WebControls.CommandEventArgs"/> instance containing the event data.</param>
        protected void gvVendors_RowCommand(object sender, CommandEventArgs e)
        {
            // Any other command name is ignored.
            if (e.CommandName == "DeleteVendor")
            {
                _categoryService.DeleteCategoryVendor(Convert.ToInt32(e.CommandArgument, CultureInfo.InvariantCulture));

                // After a delete the grid and _categoryVendorInfos are reloaded, and the search
                // index is notified of the change.
                ResetControls();
                LoadAssociateVendors();
                UpdateModifiedSearchContent();
            }
        }

        /// <summary>
        /// Resets the controls.
        /// </summary>
        private void ResetControls()
        {
            txtVendorName.Text = string.Empty;
            hdnVendorId.Value = string.Empty;
            lblMessage.Text = string.Empty;
        }

        /// <summary>
        /// Gets the title of this dialog window.
        /// </summary>
        public override string Title
        {
            get { return _title; }
        }

        /// <summary>
        /// Gets which button(s) supported by this dialog window.
        /// </summary>
        public override DialogButtons Buttons
        {
            get
            {
                return DialogButtons.Ok;
            }
        }

        /// <summary>
        /// Handles the Click event of the lbtnAdd control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected void lbtnAdd_Click(object sender, EventArgs e)
        {
            // Validate confirms hdnVendorId is an integer, so the conversion below does not throw.
            if (Validate())
            {
                CategoryVendor cv = new CategoryVendor();
                cv.CategoryId = CategoryId;
                cv.VendorId = Convert.ToInt32(hdnVendorId.Value, CultureInfo.InvariantCulture);
                cv.Enabled = true;

                try
                {
                    _categoryService.SaveCategoryVendor(cv);

                    LoadAssociateVendors();
                    ResetControls();
                    UpdateModifiedSearchContent();
                    OnDialogEvent(this, DialogEventResult.Success, "Vendor association saved successfully.", false);
                }
                catch (ConstraintException)
                {
                    OnDialogEvent(this, DialogEventResult.Exception, "Selected vendor is already associated to category.", false);
                }
            }
        }

        /// <summary>
        /// Handles the <see cref="E:OnOk"/> event (the OK button has been clicked).
        /// </summary>
        public override void OnOk()
        {
            // Adds and deletes are saved as soon as they happen, so OK only closes the dialog with
            // no message.
            OnDialogEvent(this, DialogEventResult.Cancelled, string.Empty, true);
        }

        /// <summary>
        /// Validates this instance.
        /// </summary>
        /// <returns></returns>
        public override bool Validate()
        {
            int vendorId;
            bool isValid = true;

            if (!int.TryParse(hdnVendorId.Value, out vendorId))
            {
                isValid = false;
                OnDialogEvent(this, DialogEventResult.ValidationFailed, "Please select a vendor.");
            }
            else
            {
                // A vendor counts as a duplicate when any loaded association has the same
                // VendorId.
                CategoryVendorInformation info = _categoryVendorInfos.FirstOrDefault(c => c.CategoryVendor.VendorId == vendorId);

                if (info != null)
                {
                    isValid = false;
                    OnDialogEvent(this, DialogEventResult.ValidationFailed, "Selected vendor is already associated to category.");
                }
            }

            return isValid;
        }

        /// <summary>
        /// Updates the modified search content.
        /// </summary>
        protected void UpdateModifiedSearchContent()
        {
            MessagingService msgServ =  ServiceFactory.CreateService<MessagingService>();
            ModifiedSearchContentDataInformation msgSearchInformation = new ModifiedSearchContentDataInformation();
            
            // A category change is queued as affecting products, so their searchable content is
            // updated.
            msgSearchInformation.AffectedContentType = ContentType.Product;
            msgSearchInformation.ChangedContentType = ContentType.Category;
            msgSearchInformation.ChangedContentId = CategoryId;
            msgServ.QueueSearchableDataModifiedContent(msgSearchInformation);
        }
    }
}
