using System;
using System.Collections.Generic;
using System.Globalization;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;
using EvlaRix.ModuleAdmin;

namespace EvlaRix.Platform.Site
{
    /// <summary>
    /// The CompressionGroups page is used for displaying the list of 
    /// product compression groups and providing the ability to delete
    /// and update a product compression group.
    /// </summary>
    public partial class CompressionGroups : PageBase
    {   

        #region Private Properties

        private const string EnableButton = "~/Images/enable.png";
        private const string DisableButton = "~/Images/disable.png";

        private readonly string dateFormat = "MM/dd/yyyy";

        private ProductService _productService = ServiceFactory.CreateService<ProductService>();

        /// <summary> 
        /// A variable to store view state data of Compression Group Id.
        /// </summary>
        private int _compressionGroupId;

        #endregion

        /// <summary>
        /// Get endpoint information.
        /// </summary>
        protected override AdminSubsystem Subsystem
        {
            get { return AdminSubsystem.geo_taxonomy_def_mgmt; }
        }

        /// <summary>
        /// Get access rights.
        /// </summary>
        protected override AdminOperation Operation
        {
            get { return AdminOperation.ShowSelect; }
        }

        /// <summary>
        /// Get page size.
        /// </summary>
        private int PageSize
        {
            get { return Configuration.GetDefaultPageSize(); }
        }

        /// <summary>
        /// Gets or sets page index.
        /// </summary>
        private int PageIndex
        {
            get
            {
                int pageindex = 1;

                if (ViewState["PageIndex"] != null 
                    && !string.IsNullOrEmpty(ViewState["PageIndex"].ToString()))
                {
                    pageindex = Convert.ToInt32(ViewState["PageIndex"], CultureInfo.InvariantCulture);
                }

                return pageindex;
            }

            set
            {
                ViewState["PageIndex"] = value;
            }
        }

        /// <summary>
        /// Triggers while page loads.
        /// </summary>
        /// <param name="e">The event argument.</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            Title = "Compression Group List";
            lblTitle.Text = "Compression Group List";
            CompressionGroupListPager.RecordsPerPage = PageSize;
            CompressionGroupListPager.PageIndexClickEvent += new Pager.PageIndexClick(PagerCompressionGroupList_PageIndexClick);

            if (!Page.IsPostBack)
            {
                SetAddGroupLinkbuttonUrl();

                //Reset the filter values.
                ResetFilter();

                SetPermitedActions();
            }
            else
            {
                LoadCompressionGroups();
            }
        }
     
        #region Navigation

        /// <summary>
        /// Sets navigation url to "Add New Entry" linkbutton.
        /// </summary>
        private void SetAddGroupLinkbuttonUrl()
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("pcgid", "0");
            lnkAddGroup.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AddEditCompressionGroup, parameters);
        }

        #endregion

        /// <summary>
        /// Loads the product compression groups and binds it to the GridView.
        /// </summary>
        private void LoadCompressionGroups()
        {
            ProductCompressionGroupCollection groups = new ProductCompressionGroupCollection();

            int groupId;

            if (!string.IsNullOrEmpty(txtGroupId.Text)
                && int.TryParse(txtGroupId.Text, NumberStyles.Integer, CultureInfo.InvariantCulture, out groupId))
            {
                _compressionGroupId = groupId;
            }
            else
            {
                _compressionGroupId = 0;
            }

            if (_compressionGroupId > 0)
            {
                ProductCompressionGroup group = _productService.GetProductCompressionGroupById(_compressionGroupId);

                if (group != null)
                {
                    groups.Add(group);
                    CompressionGroupListPager.TotalRecords = 1;
                }
            }
            else
            {
                groups =
                _productService.GetProductCompressionGroups(AdminContext.Current.Site.Id, PageSize, PageIndex);
            }

            gvCompressionGroups.DataSource = groups;
            gvCompressionGroups.DataBind();

            if (groups.TotalCount.HasValue)
            {
                CompressionGroupListPager.TotalRecords = groups.TotalCount.Value;
                CompressionGroupListPager.CreatePager();
            }
        }
   
        /// <summary>
        /// Updates the group display while binding each data row. 
        /// It allows the user to modify a particular product compression 
        /// group along with the ability to enable/disable a group.
        /// </summary>
        /// <param name="sender">The event sender object.</param>
        /// <param name="e">The event argument.</param>
        protected void gvCompressionGroups_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                ProductCompressionGroup group = e.Row.DataItem as ProductCompressionGroup;
                Image imgEnabledState = (Image)e.Row.FindControl("imgEnabledState");
                if (group.Enabled)
                {
                    imgEnabledState.ImageUrl = EnableButton;
                    imgEnabledState.ToolTip = "Disable Group";

                    imgEnabledState.Attributes.Add("onclick", "return confirm('Are you sure you want to disable the group?')");
                }
                else
                {
                    imgEnabledState.ImageUrl = DisableButton;
                    imgEnabledState.ToolTip = "Enable Group";

                    imgEnabledState.Attributes.Add("onclick", "return confirm('Are you sure you want to enable the group?')");
                }

                Label lblCreatedDate = e.Row.FindControl("lblCreatedDate") as Label;
                lblCreatedDate.Text = group.Created.ToString(dateFormat, CultureInfo.CurrentCulture);

                Label lblModifiedDate = e.Row.FindControl("lblModifiedDate") as Label;
                lblModifiedDate.Text = group.Modified.ToString(dateFormat, CultureInfo.CurrentCulture);

                // Set navigation properties and command parameters.
                LinkButton lbtnDelete = e.Row.FindControl("lbtnDelete") as LinkButton;
                if (lbtnDelete != null)
                {
                    lbtnDelete.CommandArgument = group.Id.ToString(CultureInfo.InvariantCulture);
                    if (group.IsDefault || group.GroupName.Equals("Related Products"))
                    {
                        lbtnDelete.Visible = false;
                        lbtnDelete.Enabled = false;
                    }
                }

                HyperLink lnkEditCompressionGroup = e.Row.FindControl("lnkEditCompressionGroup") as HyperLink;
                if (lnkEditCompressionGroup != null)
                {
                    Dictionary<string, string> parameters = new Dictionary<string, string>();
                    parameters.Add("pcgid", group.Id.ToString(CultureInfo.InvariantCulture));
                    lnkEditCompressionGroup.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AddEditCompressionGroup, parameters);
                }

                HyperLink lnkProducts = e.Row.FindControl("lnkProducts") as HyperLink;
                if (lnkProducts != null)
                {
                    lnkProducts.NavigateUrl = Navigation.GetGroupProductListPage(group.Id);
                }

                CheckBox chkIsDefaultGroup = e.Row.FindControl("chkIsDefaultGroup") as CheckBox;
                chkIsDefaultGroup.Checked = group.IsDefault;
                chkIsDefaultGroup.Enabled = false;

                Label lblSortOrder = e.Row.FindControl("lblSortOrder") as Label;
                lblSortOrder.Text = group.SortOrder.ToString(CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Handles the delete and enable/disable commands of a data row.
        /// </summary>
        /// <param name="sender">The event sender object.</param>
        /// <param name="e">The event argument.</param>
        protected void gvCompressionGroups_RowCommand(object sender, CommandEventArgs e)
        {
            if (e.CommandName == "DeleteGroup")
            {
                int productCompressionGroupId;

                if (int.TryParse(e.CommandArgument.ToString(), out productCompressionGroupId))
                {
                    ProductCollection productList = _productService.GetProductsByProductCompressionGroupId(productCompressionGroupId);
                    ProductCompressionGroup group = _productService.GetProductCompressionGroupById(productCompressionGroupId);

                    if (productList != null && productList.Count != 0)
                    {
                        NotifyHelper.SetMessage("Please remove product associations before delete group.", "warning");
                    }
                    else if (group != null && group.IsDefault)
                    {
                        NotifyHelper.SetMessage("Default Group Cannot Be Deleted", "error");
                    }
                    else
                    {
                        _productService.DeleteCompressionGroup(productCompressionGroupId);

                        // Clear the previous messsages.
                        NotifyHelper.ClearMessage();
                        NotifyHelper.SetMessage("Product compression group successfully deleted.", "ok");

                        PageIndex = 1;
                        CompressionGroupListPager.ResetCurrentPage();
                        LoadCompressionGroups();
                    }
                }
            }
            else if (e.CommandName == "EnableGroup")
            {
                ProductCompressionGroup group = null;

                int productCompressionGroupId;

                if (int.TryParse(e.CommandArgument.ToString(), out productCompressionGroupId))
                {
                    group = _productService.GetProductCompressionGroupById(productCompressionGroupId);
                }

                if (group != null)
                {
                    // Inverse the Enable/Disable state.
                    if (group.Enabled)
                    {
                        group.Enabled = false;
                    }
                    else
                    {
                        group.Enabled = true;
                    }

                    _productService.SaveProductCompressionGroup(group);

                    LoadCompressionGroups();
                }
            }
        }

        /// <summary>
        /// On each page index clicked on the page, 
        /// the page index is stored and the list is reloaded.
        /// </summary>
        protected void PagerCompressionGroupList_PageIndexClick()
        {
            PageIndex = CompressionGroupListPager.CurrentPageNumber;
           
            LoadCompressionGroups();
        }

        /// <summary>
        /// Handler the Clicking of the Reset Button
        /// </summary>
        /// <param name="sender">the event sender object</param>
        /// <param name="e">the event argument object</param>
        protected void btnReset_Click(object sender, EventArgs e)
        {
            PageIndex = 1;
            CompressionGroupListPager.ResetCurrentPage();
            ResetFilter();
        }

        #region Security

        /// <summary>
        /// Show/Hide add and edit link according to the permision.
        /// </summary>
        private void SetPermitedActions()
        {
            //assings the visibility of the add link and the edit column.

            if (AdminContext.IsAuthorized(AdminSubsystem.geo_taxonomy_def_mgmt,
                    AdminOperation.ShowAdd))
            {
                lnkAddGroup.Visible = true;
            }
            else
            {
                lnkAddGroup.Visible = false;
            }

            if (AdminContext.IsAuthorized(AdminSubsystem.geo_taxonomy_def_mgmt,
                    AdminOperation.ShowEdit))
            {
                gvCompressionGroups.Columns[3].Visible = true;
            }
            else
            {
                gvCompressionGroups.Columns[3].Visible = false;
            }
        }

        #endregion

        #region search

        /// <summary>
        /// Triggered when search button is clicked and filters the group list according to
        /// group id entered.
        /// </summary>
        /// <param name="sender">The event sender object.</param>
        /// <param name="e">The event arguments object.</param>
        protected void btnSearch_Click(object sender, EventArgs e)
        {
            int compressionGroupId = 0;

            if (int.TryParse(txtGroupId.Text, out compressionGroupId) && compressionGroupId > 0)
            {
                ProductCompressionGroup group = _productService.GetProductCompressionGroupById(compressionGroupId);
                if (group == null)
                {
                    // Notify that group id is not valid.
                    NotifyHelper.SetMessage("Invalid group id.", "error");
                }

                PageIndex = 1;
                CompressionGroupListPager.ResetCurrentPage();
                LoadCompressionGroups();
            }
            else 
            { 
                // Notify that group id is not valid.
                NotifyHelper.SetMessage("Invalid group id.", "error");
            }
        }

        /// <summary>
        /// Resets the filter fields and reloads the group list.
        /// </summary>
        private void ResetFilter()
        {
            txtGroupName.Text = string.Empty;
            txtGroupId.Text = string.Empty;
            _compressionGroupId = 0;
            LoadCompressionGroups();
        }

        #endregion
    }
}
