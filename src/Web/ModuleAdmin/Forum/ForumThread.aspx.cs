using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Configuration;
using System.Globalization;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Data.Collections;

namespace EvlaRix.ModuleAdmin.Forum
{
    /// <summary>
    /// Shows the list of forum threads under a topic
    /// </summary>
    public partial class ForumThread : PageBase
    {
        private ForumService _forumService = ServiceFactory.CreateService<ForumService>();
        private UserService _userService = ServiceFactory.CreateService<UserService>();

        private int editColumnIndex = 4;
        private int deleteColumnIndex = 5;

        /// <summary>
        /// It returns the page size
        /// </summary>
        private static int PageSize
        {
            get
            {
                string pageSizeString = ConfigurationManager.AppSettings["DefaultPageSize"];
                if (!string.IsNullOrEmpty(pageSizeString))
                {
                    int pageSize = 0;
                    if (int.TryParse(pageSizeString, out pageSize))
                    {
                        return pageSize;
                    }
                }

                // A missing setting, or one that is not an integer, gives 20 rows per page. Any
                // value that parses is returned unchanged.
                return 20;
            }
        }

        /// <summary>
        /// It gets or sets the current page number.
        /// </summary>
        private int PageIndex
        {
            get
            {
                // An empty stored value reads as page 1.
                if (string.IsNullOrEmpty(this.ViewState["PageIndex"].ToString()))
                {
                    return 1;
                }
                else
                {
                    return Convert.ToInt32(this.ViewState["PageIndex"], System.Globalization.CultureInfo.InvariantCulture);
                }
            }
            set { this.ViewState["PageIndex"] = value; }
        }

        /// <summary>
        /// Gets the subsystem ID of the page.
        /// This is used to check if the user has the proper rights to access this page or not
        /// </summary>
        protected override VerticalPlatform.Core.Data.Entities.AdminSubsystem Subsystem
        {
            get { return AdminSubsystem.ForumMgmt; }
        }

        /// <summary>
        /// Gets the operation ID of the page.
        /// This is used to check if the user has the proper rights to perform the current
        /// operation or not.
        /// </summary>
        protected override VerticalPlatform.Core.Data.Entities.AdminOperation Operation
        {
            get { return AdminOperation.ViewData; }
        }

        /// <summary>
        /// Override the OnInit() function to implement page specific functionality or
        /// initializations.
        /// </summary>
        /// <param name="e">An arguement used to pass event data</param>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            if (!IsPostBack)
            {
                // The topic list must be bound before a topic from the query string is selected,
                // because SelectedValue can only pick an item already in the list.
                DisplayTopicData();
                if (!string.IsNullOrEmpty(Request.QueryString["ftid"]))
                {
                    ddlTopicList.SelectedValue = Request.QueryString["ftid"];
                }

                // To check what are action that user is permistted to perform, and show the 
                // corresponding UI
                SetPermitedActions();
            }
        }

        protected void pgForum_PageIndexClick()
        {
            // The page number is stored in view state so that later postbacks bind the same page.
            PageIndex = pgForum.CurrentPageNumber;
            DisplayForumThreads(int.Parse(ddlTopicList.SelectedValue, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Override the OnLoad() function to implement page specific functionality or
        /// implement any needed user interface updates before the control is loaded
        /// </summary>
        /// <param name="e">An arguement used to pass event data</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            pgForum.RecordsPerPage = PageSize;
            if (!IsPostBack)
            {
                // The first request always starts on page 1. This must come before
                // DisplayForumThreads below, which reads PageIndex.
                PageIndex = 1;
                // The topic was already chosen in OnInit, so the new-thread link carries the
                // selected topic id.
                AssignUrlForNewThread();
            }


            // Threads are bound on every request. Event handlers that change the page or topic
            // bind them again afterwards.
            if (!string.IsNullOrEmpty(ddlTopicList.SelectedValue))
            {
                DisplayForumThreads(int.Parse(ddlTopicList.SelectedValue, CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// It assigns a URL of adding a new thread.
        /// </summary>
        private void AssignUrlForNewThread()
        {
            Dictionary<string, string> parameterList = new Dictionary<string, string>();
            parameterList.Add("ftid", ddlTopicList.SelectedValue);
            
            lnkAddForumThread.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AddEditThread, parameterList);
        }

        /// <summary>
        /// It set the UI for perseted actions for the user
        /// </summary>
        private void SetPermitedActions()
        {
            // Check if user is permitted to add new threads
            if (AdminContext.IsAuthorized(AdminSubsystem.ForumMgmt, AdminOperation.AddData))
            {
                lnkAddForumThread.Visible = true;
            }
            else
            {
                lnkAddForumThread.Visible = false;
            }

            // Check if user is permitted to edit threads
            if (AdminContext.IsAuthorized(AdminSubsystem.ForumMgmt, AdminOperation.ModifyData))
            {
                // Column indexes 4 and 5 must match the position of the edit and delete columns in
                // the grid markup.
                gvForumThread.Columns[editColumnIndex].Visible = true;
            }
            else
            {
                gvForumThread.Columns[editColumnIndex].Visible = false;
            }

            // Check if user is permitted to delete threads
            if (AdminContext.IsAuthorized(AdminSubsystem.ForumMgmt, AdminOperation.DeleteData))
            {
                gvForumThread.Columns[deleteColumnIndex].Visible = true;
            }
            else
            {
                gvForumThread.Columns[deleteColumnIndex].Visible = false;
            }
        }

        /// <summary>
        /// It gets all threads under the topic and displays it on data grid
        /// </summary>
        /// <param name="forumTopicId">Forum topic Id</param>
        private void DisplayForumThreads(int forumTopicId)
        {
            // Rows are requested as a 1-based inclusive range. With PageSize 20, page 1 asks for
            // rows 1 to 20 and page 3 for rows 41 to 60.
            int intial = 1;
            if (PageIndex > 1)
            {
                intial = ((PageIndex - 1) * PageSize) + 1;
            }
            int final = intial + PageSize - 1;

            // TotalCount on the returned collection is the row count for the whole topic, not just
            // this page, and the pager is sized from it.
            ForumThreadCollection threadCollection = _forumService.GetForumThreadsWithPaging(forumTopicId, intial, final);

            gvForumThread.DataSource = threadCollection;
            gvForumThread.DataBind();
            // With no threads the pager is hidden, so TotalCount is only read when at least one
            // row came back.
            if (threadCollection != null && threadCollection.Count != 0)
            {
                pgForum.TotalRecords = threadCollection.TotalCount.Value;
                pgForum.CreatePager();
                pgForum.Visible = true;
            }
            else
            {
                pgForum.Visible = false;
            }
        }

        /// <summary>
        /// It binds forum topics data into the dropdown list control
        /// </summary>
        private void DisplayTopicData()
        {
            ForumTopicCollection topicCollection = _forumService.GetForumTopics(AdminContext.Current.Site.Id);

            ddlTopicList.DataTextField = "Title";
            ddlTopicList.DataValueField = "Id";
            ddlTopicList.DataSource = topicCollection;
            ddlTopicList.DataBind();
        }

        protected void gvForumThread_RowCommand(object sender, CommandEventArgs e)
        {
            if (e.CommandName == "DeleteThread")
            {
                // This relies on the hidden field set by the delete link's onclick script in
                // gvForumThread_RowDataBound.
                _forumService.DeleteThreadAndPosts(int.Parse(hdnForumThreadId.Value, CultureInfo.InvariantCulture));
                // The grid is rebound after the delete so the removed thread no longer shows.
                DisplayForumThreads(int.Parse(ddlTopicList.SelectedValue, CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// Handles the RowDataBound event of the gvForumThread control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Web.UI.WebControls.GridViewRowEventArgs"/> instance containing the event data.</param>
        protected void gvForumThread_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Header and footer rows carry no ForumThread, so this cast yields null and those rows
            // are skipped.
            VerticalPlatform.Core.Data.Entities.ForumThread forumThread = e.Row.DataItem as VerticalPlatform.Core.Data.Entities.ForumThread;
            if (forumThread != null)
            {
                HyperLink lnkEdit = e.Row.FindControl("lnkEdit") as HyperLink;
                if (lnkEdit != null)
                {
                    Dictionary<string, string> paramList = new Dictionary<string, string>();
                    paramList.Add("fthid", forumThread.Id.ToString(CultureInfo.InvariantCulture));
                    lnkEdit.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AddEditThread, paramList);
                }

                // The profile fetched in the user label block below is reused for the nickname, so
                // the nickname stays unset for a public user when that block does not run.
                PublicUserProfile publicUserProfile = null;
                Label lblUser = e.Row.FindControl("lblUser") as Label;
                if (lblUser != null)
                {
                    // A thread with no user id is shown as Anonymous in both the user and nickname
                    // columns.
                    if (forumThread.UserId.HasValue == false)
                    {
                        lblUser.Text = "Anonymous";
                    }
                    else
                    {
                        // Public users are looked up through their public profile, and other users
                        // through the user record.
                        if (forumThread.IsPublicUser)
                        {
                            publicUserProfile = _userService.GetPublicUserProfileByUserId(forumThread.UserId.Value);
                            if (publicUserProfile != null)
                            {
                                lblUser.Text = HttpUtility.HtmlEncode(publicUserProfile.FirstName);
                            }
                        }
                        else
                        {
                            User userInfo = _userService.GetUser(forumThread.UserId.Value);
                            if (userInfo != null)
                            {
                                lblUser.Text = userInfo.FirstName;
                            }
                        }
                    }
                }

                Label lblNickname = e.Row.FindControl("lblNickname") as Label;
                if (lblNickname != null)
                {
                    if (forumThread.UserId.HasValue == false)
                    {
                        lblNickname.Text = "Anonymous";
                    }
                    else
                    {
                        if (forumThread.IsPublicUser)
                        {
                            if (publicUserProfile != null)
                            {
                                // Retrieve the nickname from PublicUserNickname table based on the PublicUserId of
                                // the publicUserProfile
                                PublicUserNickname publicUserNickname = _userService.GetPublicUserNicknameByPublicUserId(publicUserProfile.PublicUserId);
                                if (publicUserNickname != null)
                                {
                                    lblNickname.Text = HttpUtility.HtmlEncode(publicUserNickname.Nickname);
                                }
                                else
                                {
                                    lblNickname.Text = "-";
                                }
                            }
                        }
                        else
                        {
                            lblNickname.Text = "-";
                        }
                    }
                }

                LinkButton lbtnDelete = e.Row.FindControl("lbtnDelete") as LinkButton;
                if (lbtnDelete != null)
                {
                    // The thread id is written into the hidden field on the client before the
                    // postback, because the delete command reads it from there and not from the
                    // row.
                    string js = "$get('" + hdnForumThreadId.ClientID + "').value = '" + forumThread.Id.ToString(CultureInfo.InvariantCulture) + "'";
                    lbtnDelete.Attributes.Add("onclick", js);
                }
            }
        }

        /// <summary>
        /// Hanldes the selection change event on the topic dropdown list.
        /// </summary>
        /// <param name="sender">Event publisher</param>
        /// <param name="e">Event argument</param>
        protected void ddlTopicList_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A different topic may have fewer pages, so both the stored index and the pager go
            // back to page 1.
            PageIndex = 1;
            pgForum.CurrentPageNumber = 1;
            // The new-thread link is rebuilt so that it points at the newly selected topic.
            AssignUrlForNewThread();
            DisplayForumThreads(int.Parse(ddlTopicList.SelectedValue, CultureInfo.InvariantCulture));
        }

    }
}
