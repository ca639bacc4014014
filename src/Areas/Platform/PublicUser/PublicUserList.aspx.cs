using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.Security;

using System.Globalization;



using VerticalPlatform.Core.Services;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Data.Collections;

using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;

using EvlaRix.Helpers;


namespace EvlaRix.Platform.PublicUser
{
    /// <summary>
    /// Manage public user accounts.
    /// </summary>
    public partial class PublicUserList : PageBase
    {
        #region Constants

        /// <summary>
        /// SortByKey
        /// </summary>
        private const string SortByKey = "SortBy";

        /// <summary>
        /// Sort expression for key
        /// </summary>
        private const string SortExpressionKey = "SortExpression";

        /// <summary>
        /// Ascending
        /// </summary>
        private const string AscendingSortOrderKey = "asc";

        /// <summary>
        /// Descending 
        /// </summary>
        private const string DescendingSortOrderKey = "desc";

        /// <summary>
        /// Inactive button
        /// </summary>
        private const string InactiveButton = "~/Images/disable.png";

        /// <summary>
        /// Active button
        /// </summary>
        private const string ActiveButton = "~/Images/enable.png";


        private UserService _userService = ServiceFactory.CreateService<UserService>();
        #endregion


        #region Properties
        /// <summary>
        /// Gets the page size.
        /// </summary>
        private int PageSize
        {
            get
            {
                return Configuration.GetDefaultPageSize();
            }
        }

        /// <summary>
        /// Gets the current order sequence ascending or descending.
        /// </summary>
        private string CurrentSortOrder
        {
            get
            {
                if (ViewState[SortByKey] == null)
                {
                    return string.Empty;
                }
                else
                {
                    return (string)ViewState[SortByKey];
                }
            }
        }

        /// <summary>
        /// Gets or sets the sort expression, UserName or Email
        /// </summary>
        private string CurrentSortExpression
        {
            get
            {
                if (ViewState[SortExpressionKey] == null)
                {
                    return string.Empty;
                }
                else
                {
                    return (string)ViewState[SortExpressionKey];
                }
            }
            set { ViewState[SortExpressionKey] = value; }
        }

        /// <summary>
        /// Gets the next sort order use to sort, it may be ascending or descending.
        /// </summary>
        private string NextSortOrder
        {
            get
            {
                if (ViewState[SortByKey] == null)
                {
                    ViewState[SortByKey] = DescendingSortOrderKey;
                    return DescendingSortOrderKey;
                }
                else
                {
                    var currentOrder = (string)ViewState[SortByKey];
                    if (currentOrder == AscendingSortOrderKey)
                    {
                        ViewState[SortByKey] = DescendingSortOrderKey;
                        return DescendingSortOrderKey;
                    }
                    else if (currentOrder == DescendingSortOrderKey)
                    {
                        ViewState[SortByKey] = AscendingSortOrderKey;
                        return AscendingSortOrderKey;
                    }
                    else
                    {
                        return AscendingSortOrderKey;
                    }
                }
            }
        }
        #endregion

        #region Protected Properties
        /// <summary>
        /// Gets the subsystem.
        /// </summary>
        /// <value>The subsystem.</value>
        protected override AdminSubsystem Subsystem
        {
            get { return AdminSubsystem.Login; }
        }

        /// <summary>
        /// Gets the operation.
        /// </summary>
        /// <value>The operation.</value>
        protected override AdminOperation Operation
        {
            get { return AdminOperation.View; }
        }
        #endregion

        #region Page Events
        /// <summary>
        /// Handles the Load event of the Page control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            publicUserPager.PageIndexClickEvent += new ModuleAdmin.Pager.PageIndexClick(this.pageIndex_Click);
            LoadPublicUserLogins(false);
            publicUserPager.RecordsPerPage = this.PageSize;
            lblMessage.Text = string.Empty;
        }
        /// <summary>
        /// Executed when the <see cref=" EvlaRix.ModuleAdmin.Pager"/>CurrentPageNumber changes.
        /// </summary>
        protected void pageIndex_Click()
        {
            LoadPublicUserLogins(false);
        }


        /// <summary>
        /// Loads the user logins.
        /// </summary>
        /// <param name="isSorting">is sorting operation</param>
        private void LoadPublicUserLogins(bool isSorting)
        {
            string sortExpression = string.Empty;
            string sortOrder = string.Empty;
            if (!string.IsNullOrEmpty(CurrentSortExpression) && (!string.IsNullOrEmpty(CurrentSortOrder) || !string.IsNullOrEmpty(NextSortOrder)))
            {
                sortExpression = CurrentSortExpression;
                if (isSorting)
                {
                    sortOrder = NextSortOrder;
                }
                else
                {
                    sortOrder = CurrentSortOrder;
                }
            }
            publicUserPager.RecordsPerPage = this.PageSize;
            int showingFrom = publicUserPager.StartingRowNumber;
            int showingTo = publicUserPager.EndingRowNumber;
            string name = txtPublicUserSearch.Text;
            var loginCollection = _userService.GetPublicUserLogins(AdminContext.Current.Site.Id, showingFrom, showingTo, sortExpression, sortOrder,name);



            gvUserList.DataSource = loginCollection;
            gvUserList.DataBind();
            publicUserPager.TotalRecords = loginCollection.TotalCount.Value;
            publicUserPager.CreatePager();
        }
        #endregion


        /// <summary>
        /// Occurs when a row in GridView control is created.
        /// </summary>
        /// <param name="sender">Object that raises the event.</param>
        /// <param name="e">Event arguments.</param>
        protected void gvUserList_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                var publicUserLogin = (PublicUserLogin)e.Row.DataItem;

                var ltlLoginId = (Literal)e.Row.FindControl("ltlLoginId");
                if (ltlLoginId != null)
                {
                    ltlLoginId.Text = publicUserLogin.Id.ToString(CultureInfo.CurrentCulture);
                }

                var ltlEmail = (Literal)e.Row.FindControl("ltlEmail");
                if (ltlEmail != null)
                {
                    ltlEmail.Text = HttpUtility.HtmlEncode(publicUserLogin.Email);
                }

                var ltlUserId = (Literal)e.Row.FindControl("ltlUserId");
                if (ltlUserId != null)
                {
                    ltlUserId.Text = publicUserLogin.PublicUserId.ToString(CultureInfo.CurrentCulture);
                }

                var btnActiveInactiveUser = (ImageButton)e.Row.FindControl("btnUnlockUser");
                btnActiveInactiveUser.CommandArgument = publicUserLogin.Id.ToString(CultureInfo.InvariantCulture);
                btnActiveInactiveUser.ImageUrl = ActiveButton;
                btnActiveInactiveUser.ToolTip = "User UnLocked";
                if (publicUserLogin.IsLocked)
                {
                    btnActiveInactiveUser.ImageUrl = InactiveButton;
                    btnActiveInactiveUser.ToolTip = "User Locked";
                }

                var lnkDeleteMenu = (LinkButton)e.Row.FindControl("lbtnDelete");
                if (lnkDeleteMenu != null)
                {
                    lnkDeleteMenu.CommandArgument = publicUserLogin.PublicUserId.ToString(CultureInfo.InvariantCulture);
                    lnkDeleteMenu.ToolTip = "Delete user information";
                    lnkDeleteMenu.OnClientClick = "return confirm('This will delete all user and lead data of the user. Do you need to proceed?')";
                }
            }
        }

        /// <summary>
        /// Occures when sorting a gridview.
        /// </summary>
        /// <param name="sender">Object that raises the event.</param>
        /// <param name="e">Event arguments.</param>
        protected void gvUserList_Sorting(object sender, GridViewSortEventArgs e)
        {
            CurrentSortExpression = e.SortExpression;
            LoadPublicUserLogins(true);
        }
        /// <summary>
        /// Handles the Click event of the btnPublicUserSearch control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected void btnPublicUserSearch_Click(object sender, EventArgs e)
        {
            publicUserPager.ResetCurrentPage();
            LoadPublicUserLogins(false);
        }

        /// <summary>
        /// Handles the Click event of the btnPublicUserSearchAll control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected void btnPublicUserSearchAll_Click(object sender, EventArgs e)
        {
            txtPublicUserSearch.Text = string.Empty;
            CurrentSortExpression = string.Empty;
            publicUserPager.ResetCurrentPage();
            LoadPublicUserLogins(false);
        }

        /// <summary>
        /// Handles the RowCommand event of the gvUserList control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Web.UI.WebControls.CommandEventArgs"/> instance containing the event data.</param>
        protected void gvUserList_RowCommand(object sender, CommandEventArgs e)
        {
            if (e.CommandName == "DeleteUserInfo")
            {
                int userId = Convert.ToInt32(e.CommandArgument, CultureInfo.InvariantCulture);
                _userService.DeletePublicUserInformation(userId);
                NotifyHelper.SetMessage("User information deleted successfully", "ok");
                LoadPublicUserLogins(false);
                
            }
        }

        /// <summary>
        /// Toggles the lock status of a public user login.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected void UnlockUser_Click(object sender, EventArgs e)
        {
            var imgBtnLockUser = sender as ImageButton;
            int userId = int.Parse(imgBtnLockUser.CommandArgument.Trim(), CultureInfo.CurrentCulture);
            var publicUserLogin = _userService.GetPublicUserLogin(userId);
            bool lockStatus = publicUserLogin.IsLocked;
            publicUserLogin.IsLocked = !lockStatus;
            publicUserLogin.LoginAttempts = 0;
            _userService.SavePublicUserLogin(publicUserLogin);
            imgBtnLockUser.ImageUrl = ActiveButton;
            imgBtnLockUser.ToolTip = "User UnLocked";

            if (lockStatus)
            {
                imgBtnLockUser.ImageUrl = InactiveButton;
                imgBtnLockUser.ToolTip = "User Locked";
            }


            LoadPublicUserLogins(false);
        }
    }
}
