/*
 * Admin page for browsing the current site's forum threads or posts. Results are filtered by topic
 * and by one of four modes: most recent, a thread id, a post id, or a date range. On first load it
 * fills the topic list and picks the mode from the query string keys fpid, fthid and detail, and
 * otherwise shows the most recent posts. On postbacks, OnLoad rebinds through DisplayResults from
 * the posted control state and the view-state page index, and event handlers then reset inputs and
 * bind again. Row delete commands read the item id from a hidden field that the row's onclick
 * script fills.
 */
using AjaxControlToolkit;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;

namespace EvlaRix.ModuleAdmin.Forum
{
    public partial class ForumThreadPost : PageBase
    {
        /// <summary>
        /// Month/day/year pattern used to parse the date boxes with the invariant culture and to
        /// format dates shown in the boxes and grid rows.
        /// </summary>
        private const string DateFormat = @"MM/dd/yyyy";
        /// <summary>
        /// Read from appSettings on every access and returns 20 when DefaultPageSize is missing,
        /// empty or not an integer; for example "50" gives 50 and "abc" gives 20. Any integer,
        /// including zero or negative values, passes through unchanged.
        /// </summary>
        private static int PageSize
        {
            get
            {
                string page = ConfigurationManager.AppSettings["DefaultPageSize"];
                if (!string.IsNullOrEmpty(page))
                {
                    int n = 0;
                    if (int.TryParse(page, out n))
                    {
                        return n;
                    }
                }
                return 20;
            }
        }
        /// <summary>
        /// One-based page number kept in view state so it survives postbacks, and an empty stored
        /// string reads as page 1. OnLoad stores 1 on the first request before anything reads it.
        /// </summary>
        private int PageIndex
        {
            get
            {
                if (string.IsNullOrEmpty(ViewState["PageIndex"].ToString()))
                {
                    return 1;
                }
                else
                {
                    return Convert.ToInt32(ViewState["PageIndex"], CultureInfo.InvariantCulture);
                }
            }
            set
            {
                ViewState["PageIndex"] = value;
            }
        }
        /// <summary>
        /// Both services are created per page instance and serve all lookups and deletes on this
        /// page.
        /// </summary>
        private ForumService _forumService = ServiceFactory.CreateService<ForumService>();
        private UserService _userService = ServiceFactory.CreateService<UserService>();
        /// <summary>
        /// Texts written to lblResultHeader to say which kind of rows the visible grid holds.
        /// </summary>
        private const string ThreadHeader = "Threads";
        private const string PostHeader = "Posts";
        /// <summary>
        /// Identify this page to PageBase as a view operation in the forums subsystem.
        /// </summary>
        protected override AdminSubsystem Subsystem
        {
            get { return AdminSubsystem.Forums; }
        }
        protected override AdminOperation Operation
        {
            get { return AdminOperation.View; }
        }
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Set on every request so the pager's page size matches the PageSize used to compute
            // row ranges in DisplayResults.
            pgForum.RecordsPerPage = PageSize;
            if (!IsPostBack)
            {
                // Topics belong to the current admin site; the dropdown shows Title and posts back
                // Id, which DisplayResults reads as the topic filter.
                ForumTopicCollection topics = _forumService.GetForumTopics(AdminContext.Current.Site.Id);
                ddlTopic.DataTextField = "Title";
                ddlTopic.DataValueField = "Id";
                ddlTopic.DataSource = topics;
                ddlTopic.DataBind();

                // The post-only row starts hidden; the branches below show it again when posts are
                // the result type.
                trPost.Visible = false;
                // Must be stored before any DisplayResults call, because DisplayResults reads the
                // page index from view state.
                PageIndex = 1;
                // A post id wins over a thread id. DisplayPostResults also parses fthid, so this
                // branch expects both keys in the query string.
                if (!string.IsNullOrEmpty(Request.QueryString["fpid"]))
                {
                    //Post Id has been provided
                    DisplayPostResults();
                }
                else if (!string.IsNullOrEmpty(Request.QueryString["fthid"]))
                {
                    //Thread Id has been provided
                    DisplayThreadResults();
                }
                else
                {
                    // Default view with no query keys: the most recent posts, with every id and
                    // date input hidden.
                    rdbPost.Checked = true;
                    rdbThread.Checked = false;
                    rdbMostRecent.Checked = true;
                    txtThreadId.Visible = false;
                    trPost.Visible = true;
                    txtPostId.Visible = false;
                    tblDateRange.Visible = false;
                    DisplayResults();
                }
            }
            else
            {
                // Runs before postback event handlers such as btnRetrieve_Click or the radio
                // handlers, so those handlers see controls already bound once from the posted
                // state and may bind again.
                pgForum.TotalRecords = 0;
                DisplayResults();
            }
        }
        /// <summary>
        /// Pager callback: stores the chosen page in view state, and DisplayResults turns it into a
        /// row range.
        /// </summary>
        protected void pgForum_PageIndexClick()
        {
            PageIndex = pgForum.CurrentPageNumber;
            DisplayResults();
        }

        /// <summary>
        /// Entered from a thread title link in the thread grid. With the detail key it lists that
        /// thread's posts, and without it the thread itself, in both cases in thread id mode.
        /// </summary>
        private void DisplayThreadResults()
        {
            txtThreadId.Text = Request.QueryString["fthid"];

            // The thread is looked up only to select its topic in the dropdown, since
            // DisplayResults filters by the dropdown value.
            VerticalPlatform.Core.Data.Entities.ForumThread objThread = _forumService.GetForumThread(int.Parse(Request.QueryString["fthid"], CultureInfo.InvariantCulture));
            ddlTopic.SelectedValue = objThread.TopicId.ToString(CultureInfo.InvariantCulture);

            // lnkTitle in gvForumThread_RowDataBound builds links with detail=yes, which makes
            // this show the thread's posts.
            if (!string.IsNullOrEmpty(Request.QueryString["detail"]))
            {
                rdbPost.Checked = true;
                trPost.Visible = true;
                txtPostId.Visible = false;
            }
            else
            {
                rdbThread.Checked = true;
                txtPostId.Visible = false;
            }

            rdbThreadId.Checked = true;
            txtThreadId.Visible = true;
            tblDateRange.Visible = false;

            DisplayResults();
        }

        /// <summary>
        /// Switches the page to post id mode for the post given in the query string and shows that
        /// post.
        /// </summary>
        private void DisplayPostResults()
        {
            rdbPost.Checked = true;
            rdbPostId.Checked = true;
            trPost.Visible = true;
            // ClearControls empties the text boxes and binds once, so it must run before the post
            // id is written into txtPostId for the second binding below.
            ClearControls();

            txtPostId.Text = Request.QueryString["fpid"];
            VerticalPlatform.Core.Data.Entities.ForumThread objThread = _forumService.GetForumThread(int.Parse(Request.QueryString["fthid"], CultureInfo.InvariantCulture));
            ddlTopic.SelectedValue = objThread.TopicId.ToString(CultureInfo.InvariantCulture);
            DisplayResults();
        }

        /// <summary>
        /// Central query and binding step. It derives the topic filter and row range, calls the
        /// forum service for the checked search mode, and binds the grid for the checked result
        /// type. A search mode whose conditions are not met leaves the collections null, and an
        /// empty grid is bound.
        /// </summary>
        private void DisplayResults()
        {
            ForumThreadCollection threads = null;
            ForumThreadPostCollection posts = null;

            int startIndex = 1;
            // Stays null unless the dropdown value parses to a positive integer, and then no topic
            // id is passed to the service.
            int? topicId = null;

            lblThreadName.Text = string.Empty;

            int n = 0;
            if (int.TryParse(ddlTopic.SelectedValue, out n))
            {
                if (n > 0)
                {
                    topicId = n;
                }
            }

            // Rows are numbered from 1 in pages of PageSize. With PageSize 20 and PageIndex 3,
            // startIndex is 41 and endIndex is 60; page 1 gives 1 to 20.
            if (PageIndex > 1)
            {
                startIndex = ((PageIndex - 1) * PageSize) + 1;
            }
            int endIndex = (startIndex + PageSize) - 1;

            // The first service argument pairs with the mode: 1 for most recent, 2 for thread id,
            // 3 for post id (in GetThreadPosts below), and 4 for date range.
            if (rdbMostRecent.Checked)
            {
                if (rdbThread.Checked)
                {
                    threads = _forumService.GetForumThreads(1, topicId, null, null, null, startIndex, endIndex, AdminContext.Current.Site.Id);
                }
                else if (rdbPost.Checked)
                {
                    posts = _forumService.GetThreadPosts(1, topicId, null, null, null, null, startIndex, endIndex, AdminContext.Current.Site.Id);
                }
            }
            else if (rdbThreadId.Checked)
            {
                // Results appear only when the box holds an id, the thread exists and its topic is
                // listed in the dropdown.
                if (!string.IsNullOrEmpty(txtThreadId.Text))
                {
                    int? threadId = int.Parse(txtThreadId.Text, CultureInfo.InvariantCulture);
                    VerticalPlatform.Core.Data.Entities.ForumThread objThread = _forumService.GetForumThread(threadId.Value);
                    if (objThread != null)
                    {
                        if (ddlTopic.Items.FindByValue(objThread.TopicId.ToString(CultureInfo.InvariantCulture)) != null)
                        {
                            // This changes the visible selection, but topicId passed below still
                            // holds the value read at the top of the method.
                            ddlTopic.SelectedValue = objThread.TopicId.ToString(CultureInfo.InvariantCulture);
                            if (rdbThread.Checked)
                            {
                                threads = _forumService.GetForumThreads(2, topicId, threadId, null, null, startIndex, endIndex, AdminContext.Current.Site.Id);
                            }
                            else if (rdbPost.Checked)
                            {
                                // The title is HTML-encoded before it goes into the label text.
                                lblThreadName.Text = "Thread : " + HttpUtility.HtmlEncode(objThread.Title);
                                posts = _forumService.GetThreadPosts(2, topicId, threadId, null, null, null, startIndex, endIndex, AdminContext.Current.Site.Id);
                            }
                        }
                    }
                }
            }
            else if (rdbPostId.Checked)
            {
                // The helper also moves the dropdown to the found post's topic.
                posts = GetThreadPosts(startIndex, endIndex);
            }
            else if (rdbDateRange.Checked)
            {
                // A box left empty keeps these defaults: from is now and to is seven days before
                // now. A box that fails to parse gets DateTime.MinValue, because TryParseExact
                // overwrites its out argument on failure.
                DateTime fromDate = DateTime.Now;
                DateTime toDate = DateTime.Now.AddDays(-7);

                if (!string.IsNullOrEmpty(txtFromDate.Text))
                {
                    if (DateTime.TryParseExact(txtFromDate.Text, DateFormat,
                        CultureInfo.InvariantCulture, DateTimeStyles.None,
                        out fromDate))
                    {
                        // Writes the parsed date back into the box in DateFormat.
                        txtFromDate.Text = fromDate.ToString(DateFormat, CultureInfo.CurrentCulture);
                    }
                }

                if (!string.IsNullOrEmpty(txtToDate.Text))
                {
                    if (DateTime.TryParseExact(txtToDate.Text, DateFormat,
                        CultureInfo.InvariantCulture, DateTimeStyles.None,
                        out toDate))
                    {
                        txtToDate.Text = toDate.ToString(DateFormat, CultureInfo.CurrentCulture);
                        // Moving the parsed midnight forward one day puts the bound passed to the
                        // service at the end of the chosen day.
                        toDate = toDate.AddDays(1);
                    }
                }

                if (rdbThread.Checked)
                {
                    threads = _forumService.GetForumThreads(4, topicId, null, fromDate, toDate, startIndex, endIndex, AdminContext.Current.Site.Id);
                }
                else if (rdbPost.Checked)
                {
                    posts = _forumService.GetThreadPosts(4, topicId, null, null, fromDate, toDate, startIndex, endIndex, AdminContext.Current.Site.Id);
                }
            }

            // Only the grid for the checked result type is shown. The pager gets a total and is
            // rebuilt only when rows came back; otherwise TotalRecords keeps whatever the caller
            // set, which is 0 after OnLoad, ClearControls or btnRetrieve_Click.
            if (rdbThread.Checked == true)
            {
                gvForumThread.Visible = true;
                gvForumThreadPost.Visible = false;
                gvForumThread.DataSource = threads;
                gvForumThread.DataBind();

                if ((threads != null) && (threads.Count > 0))
                {
                    pgForum.TotalRecords = threads.TotalCount.Value;
                    pgForum.CreatePager();
                }

                lblResultHeader.Text = ThreadHeader;
            }
            else if (rdbPost.Checked == true)
            {
                gvForumThread.Visible = false;
                gvForumThreadPost.Visible = true;
                gvForumThreadPost.DataSource = posts;
                gvForumThreadPost.DataBind();

                if ((posts != null) && (posts.Count > 0))
                {
                    pgForum.TotalRecords = posts.TotalCount.Value;
                    pgForum.CreatePager();
                }

                lblResultHeader.Text = PostHeader;
            }
        }

        /// <summary>
        /// Only btnRetrieve_Click calls this, and a false result skips its binding. Each failed
        /// check sets a message through NotifyHelper, and a single call can set more than one.
        /// </summary>
        private bool ValidateControls()
        {
            bool isOk = true;

            if (rdbThreadId.Checked)
            {
                if (string.IsNullOrEmpty(txtThreadId.Text))
                {
                    NotifyHelper.SetMessage("Please enter a thread id to continue.", "error");
                    isOk = false;
                }
            }

            if (rdbPostId.Checked)
            {
                if (string.IsNullOrEmpty(txtPostId.Text))
                {
                    NotifyHelper.SetMessage("Please enter a post id to continue.", "error");
                    isOk = false;
                }
            }

            // A date range needs both boxes filled. Format checks come first, then presence checks
            // that can set a further message.
            if (rdbDateRange.Checked)
            {
                DateTime fromDate = DateTime.Now;
                DateTime toDate = DateTime.Now.AddDays(-7);

                if (!string.IsNullOrEmpty(txtFromDate.Text))
                {
                    if (!DateTime.TryParseExact(txtFromDate.Text, DateFormat,
                        CultureInfo.InvariantCulture, DateTimeStyles.None,
                        out fromDate))
                    {
                        NotifyHelper.SetMessage("Please enter a valid from date to continue.", "error");
                        isOk = false;
                    }
                }
                else if (!string.IsNullOrEmpty(txtToDate.Text))
                {
                    if (!DateTime.TryParseExact(txtToDate.Text, DateFormat,
                        CultureInfo.InvariantCulture, DateTimeStyles.None,
                        out toDate))
                    {
                        NotifyHelper.SetMessage("Please enter a valid to date to continue.", "error");
                        isOk = false;
                    }
                }

                bool isFrom = true;
                bool isTo = true;
                // An empty from box fails validation even though the message about it is set only
                // in the branches below.
                if (string.IsNullOrEmpty(txtFromDate.Text))
                {
                    isFrom = false;
                    isOk = false;
                }
                if (string.IsNullOrEmpty(txtToDate.Text))
                {
                    isTo = false;
                    if (!isFrom)
                    {
                        NotifyHelper.SetMessage("Please enter the dates to continue.", "error");
                    }
                    else
                    {
                        NotifyHelper.SetMessage("Please enter the to date to continue.", "error");
                    }
                    isOk = false;
                }
                else
                {
                    // Reached only when the to box is filled, so it reports the missing from date.
                    if (!isFrom & isTo)
                    {
                        NotifyHelper.SetMessage("Please enter the from date to continue.", "error");
                    }
                }
            }

            return isOk;
        }

        /// <summary>
        /// Runs a post id search (mode 3) for the text in txtPostId. An empty box returns an empty
        /// collection. A found post whose thread topic is not listed in the dropdown returns null,
        /// so the grid binds empty. Otherwise the dropdown moves to that topic.
        /// </summary>
        private ForumThreadPostCollection GetThreadPosts(int startIndex, int endIndex)
        {
            ForumThreadPostCollection posts = new ForumThreadPostCollection();

            if (string.IsNullOrEmpty(txtPostId.Text))
            {
                return posts;
            }
            else
            {
                int? postId = int.Parse(txtPostId.Text, CultureInfo.InvariantCulture);
                posts = _forumService.GetThreadPosts(3, null, null, postId, null, null, startIndex, endIndex, AdminContext.Current.Site.Id);
                if ((posts != null) && (posts.Count > 0))
                {
                    // The first row's thread gives the topic used to check and select the
                    // dropdown.
                    VerticalPlatform.Core.Data.Entities.ForumThread objThread = _forumService.GetForumThread(posts[0].ForumThreadId);
                    if (ddlTopic.Items.FindByValue(objThread.TopicId.ToString(CultureInfo.InvariantCulture)) != null)
                    {
                        if (objThread != null)
                        {
                            ddlTopic.SelectedValue = objThread.TopicId.ToString(CultureInfo.InvariantCulture);
                        }
                    }
                    else
                    {
                        posts = null;
                    }
                }
            }

            return posts;
        }

        /// <summary>
        /// hdnPostId is filled in the browser by the onclick script set in
        /// gvForumThreadPost_RowDataBound before the postback, so the delete uses that id. The grid
        /// is then rebound without the removed post.
        /// </summary>
        protected void gvForumThreadPost_RowCommand(object sender, CommandEventArgs e)
        {
            if (e.CommandName == "DeletePost")
            {
                _forumService.DeleteForumThreadPost(int.Parse(hdnPostId.Value, CultureInfo.InvariantCulture));
                DisplayResults();
            }
        }

        /// <summary>
        /// Same pattern as the post delete: hdnThreadId carries the thread id set by the row's
        /// onclick script. The service removes the thread together with its posts before the
        /// rebind.
        /// </summary>
        protected void gvForumThread_RowCommand(object sender, CommandEventArgs e)
        {
            if (e.CommandName == "DeleteThread")
            {
                _forumService.DeleteThreadAndPosts(int.Parse(hdnThreadId.Value, CultureInfo.InvariantCulture));
                DisplayResults();
            }
        }

        /// <summary>
        /// Rows without a post as DataItem, such as header and footer rows, fail the cast and are
        /// skipped. Labels are filled only when the template contains them.
        /// </summary>
        protected void gvForumThreadPost_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            VerticalPlatform.Core.Data.Entities.ForumThreadPost objPost = e.Row.DataItem as VerticalPlatform.Core.Data.Entities.ForumThreadPost;
            if (objPost != null)
            {
                PublicUserProfile objProfile = null;
                Label lblPostUser = e.Row.FindControl("lblPostUser") as Label;
                if (lblPostUser != null)
                {
                    // A post without a user id shows Anonymous. A public user shows the profile's
                    // first name, and any other user shows the account's first name. The label
                    // stays blank when the lookup returns null.
                    if (!objPost.UserId.HasValue)
                    {
                        lblPostUser.Text = @"Anonymous";
                    }
                    else
                    {
                        // objProfile is set only inside this block, so the nickname step below can
                        // use it only when the template contains lblPostUser.
                        if (objPost.IsPublicUser)
                        {
                            objProfile = _userService.GetPublicUserProfileByUserId(objPost.UserId.Value);
                            if (objProfile != null)
                            {
                                lblPostUser.Text = objProfile.FirstName;
                            }
                        }
                        else
                        {
                            User objUser = _userService.GetUser(objPost.UserId.Value);
                            if (objUser != null)
                            {
                                lblPostUser.Text = objUser.FirstName;
                            }
                        }
                    }
                }

                Label lblPostNickname = e.Row.FindControl("lblPostNickname") as Label;
                if (lblPostNickname != null)
                {
                    if (!objPost.UserId.HasValue)
                    {
                        lblPostNickname.Text = @"Anonymous";
                    }
                    else
                    {
                        if (objPost.IsPublicUser)
                        {
                            // Public users with a profile show their nickname, or a dash when they
                            // have none. The label stays blank when no profile was found, and
                            // non-public users always get a dash.
                            if (objProfile != null)
                            {
                                PublicUserNickname objNickname = _userService.GetPublicUserNicknameByPublicUserId(objProfile.PublicUserId);
                                if (objNickname != null)
                                {
                                    lblPostNickname.Text = objNickname.Nickname;
                                }
                                else
                                {
                                    lblPostNickname.Text = @"-";
                                }
                            }
                        }
                        else
                        {
                            lblPostNickname.Text = @"-";
                        }
                    }
                }

                Label lblCreated = e.Row.FindControl("lblCreated") as Label;
                if (lblCreated != null)
                {
                    lblCreated.Text = objPost.Created.ToString(DateFormat, CultureInfo.CurrentCulture);

                }

                HyperLink lnkEditPost = e.Row.FindControl("lnkEditPost") as HyperLink;
                if (lnkEditPost != null)
                {
                    // The edit popup receives both the thread id and the post id.
                    Dictionary<string, string> parameters = new Dictionary<string, string>();
                    parameters.Add("fthid", objPost.ForumThreadId.ToString(CultureInfo.InvariantCulture));
                    parameters.Add("fpid", objPost.Id.ToString(CultureInfo.InvariantCulture));

                    lnkEditPost.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AddEditPost, parameters);
                }

                LinkButton lbtnDeletePost = e.Row.FindControl("lbtnDeletePost") as LinkButton;
                if (lbtnDeletePost != null)
                {
                    // $get is the ASP.NET AJAX client lookup by element id. The script copies this
                    // post's id into the hidden field so the server-side row command knows which
                    // post to delete.
                    string onClientClick = @"$get('" + hdnPostId.ClientID + @"').value = '" + objPost.Id.ToString(CultureInfo.InvariantCulture) + @"'";
                    lbtnDeletePost.Attributes.Add(@"onclick", onClientClick);
                }
            }
        }

        /// <summary>
        /// Fills each thread row the same way as the post grid, and adds links to view the thread's
        /// posts, add a post and edit the thread.
        /// </summary>
        protected void gvForumThread_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            VerticalPlatform.Core.Data.Entities.ForumThread objThread = e.Row.DataItem as VerticalPlatform.Core.Data.Entities.ForumThread;
            if (objThread != null)
            {
                HyperLink lnkTitle = e.Row.FindControl("lnkTitle") as HyperLink;
                if (lnkTitle != null)
                {
                    lnkTitle.Text = HttpUtility.HtmlEncode(objThread.Title);
                    // The link reopens this page with fthid and detail=yes, which OnLoad routes
                    // into DisplayThreadResults to list the thread's posts.
                    lnkTitle.NavigateUrl = @"ForumThreadPost.aspx?fthid=" + objThread.Id.ToString() + @"&detail=yes";
                }

                PublicUserProfile objProfile = null;
                Label lblThreadUser = e.Row.FindControl("lblThreadUser") as Label;
                if (lblThreadUser != null)
                {
                    if (!objThread.UserId.HasValue)
                    {
                        lblThreadUser.Text = @"Anonymous";
                    }
                    else
                    {
                        if (objThread.IsPublicUser)
                        {
                            objProfile = _userService.GetPublicUserProfileByUserId(objThread.UserId.Value);
                            if (objProfile != null)
                            {
                                lblThreadUser.Text = objProfile.FirstName;
                            }
                        }
                        else
                        {
                            User objUser = _userService.GetUser(objThread.UserId.Value);
                            if (objUser != null)
                            {
                                lblThreadUser.Text = objUser.FirstName;
                            }
                        }
                    }
                }

                Label lblNickname = e.Row.FindControl("lblNickname") as Label;
                if (lblNickname != null)
                {
                    if (!objThread.UserId.HasValue)
                    {
                        lblNickname.Text = @"Anonymous";
                    }
                    else
                    {
                        if (objThread.IsPublicUser)
                        {
                            // The nickname needs the profile found in the user label step above,
                            // so it stays blank when that lookup found nothing or the user label
                            // is absent.
                            if (objProfile != null)
                            {
                                PublicUserNickname objNickname = _userService.GetPublicUserNicknameByPublicUserId(objProfile.PublicUserId);
                                if (objNickname != null)
                                {
                                    lblNickname.Text = objNickname.Nickname;
                                }
                                else
                                {
                                    lblNickname.Text = @"-";
                                }
                            }
                        }
                        else
                        {
                            lblNickname.Text = @"-";
                        }
                    }
                }

                Label lblCreated = e.Row.FindControl("lblCreated") as Label;
                if (lblCreated != null)
                {
                    lblCreated.Text = objThread.Created.ToString(DateFormat, CultureInfo.CurrentCulture);

                }

                HyperLink lnkAddPost = e.Row.FindControl("lnkAddPost") as HyperLink;
                if (lnkAddPost != null)
                {
                    // Adding a post needs only the thread id, and the popup is the same one used
                    // to edit posts.
                    Dictionary<string, string> parameters = new Dictionary<string, string>();
                    parameters.Add("fthid", objThread.Id.ToString(CultureInfo.InvariantCulture));

                    lnkAddPost.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AddEditPost, parameters);
                }

                HyperLink lnkEditThread = e.Row.FindControl("lnkEditThread") as HyperLink;
                if (lnkEditThread != null)
                {
                    Dictionary<string, string> parameters = new Dictionary<string, string>();
                    parameters.Add("fthid", objThread.Id.ToString(CultureInfo.InvariantCulture));

                    lnkEditThread.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AddEditThread, parameters);
                }

                LinkButton lbtnDeleteThread = e.Row.FindControl("lbtnDeleteThread") as LinkButton;
                if (lbtnDeleteThread != null)
                {
                    // Copies this thread's id into hdnThreadId for gvForumThread_RowCommand before
                    // the postback.
                    string onClientClick = @"$get('" + hdnThreadId.ClientID + @"').value = '" + objThread.Id.ToString(CultureInfo.InvariantCulture) + @"'";
                    lbtnDeleteThread.Attributes.Add(@"onclick", onClientClick);
                }
            }
        }

        /// <summary>
        /// Paging is reset to the first page before validation, so it stays reset even when
        /// validation fails and no binding happens here. OnLoad has already bound once for this
        /// postback.
        /// </summary>
        protected void btnRetrieve_Click(object sender, EventArgs e)
        {
            PageIndex = 1;
            pgForum.ResetCurrentPage();
            pgForum.TotalRecords = 0;
            if (ValidateControls())
            {
                DisplayResults();
            }
        }

        /// <summary>
        /// Switches results to threads. Post id search has no thread form, so that mode falls back
        /// to most recent. ClearControls binds before the fallback, so its binding still sees the
        /// post id mode.
        /// </summary>
        protected void rdbThread_CheckedChanged(object sender, EventArgs e)
        {
            trPost.Visible = false;
            ClearControls();

            if (rdbPostId.Checked)
            {
                rdbMostRecent.Checked = true;
                rdbPostId.Checked = false;
            }
        }

        /// <summary>
        /// Switches results to posts and resets the search mode to most recent with all inputs
        /// hidden. The post-only row is shown again, then ClearControls rebinds.
        /// </summary>
        protected void rdbPost_CheckedChanged(object sender, EventArgs e)
        {
            rdbMostRecent.Checked = true;
            rdbThreadId.Checked = false;
            rdbPostId.Checked = false;
            txtPostId.Visible = false;
            txtThreadId.Visible = false;
            trPost.Visible = true;
            ClearControls();
        }

        /// <summary>
        /// ClearControls rebinds first; the input visibility set afterwards takes effect when the
        /// page renders.
        /// </summary>
        protected void rdbMostRecent_CheckedChanged(object sender, EventArgs e)
        {
            ClearControls();
            txtThreadId.Visible = false;
            txtPostId.Visible = false;
            tblDateRange.Visible = false;
        }

        /// <summary>
        /// Only toggles input visibility. The results shown are the ones OnLoad bound for this
        /// postback until Retrieve is pressed.
        /// </summary>
        protected void rdbThreadId_CheckedChanged(object sender, EventArgs e)
        {
            txtThreadId.Visible = true;
            txtPostId.Visible = false;
            tblDateRange.Visible = false;
        }

        /// <summary>
        /// Only toggles input visibility, and a post id search runs when Retrieve is pressed.
        /// </summary>
        protected void rdbPostId_CheckedChanged(object sender, EventArgs e)
        {
            txtThreadId.Visible = false;
            txtPostId.Visible = true;
            tblDateRange.Visible = false;
        }

        /// <summary>
        /// ClearControls fills the date boxes with the last seven days before the date table is
        /// shown.
        /// </summary>
        protected void rdbDateRange_CheckedChanged(object sender, EventArgs e)
        {
            ClearControls();
            txtThreadId.Visible = false;
            txtPostId.Visible = false;
            tblDateRange.Visible = true;
        }

        /// <summary>
        /// Resets every input to its default: empty id boxes, today in the to box and seven days
        /// earlier in the from box. It puts paging back on page 1 and rebinds, so each caller gets
        /// a fresh binding of the current mode.
        /// </summary>
        private void ClearControls()
        {
            txtThreadId.Text = string.Empty;
            txtPostId.Text = string.Empty;
            txtToDate.Text = System.DateTime.Today.ToString(DateFormat,
                CultureInfo.CurrentCulture);
            txtFromDate.Text = System.DateTime.Today.AddDays(-7).ToString(DateFormat,
                CultureInfo.CurrentCulture);
            PageIndex = 1;
            pgForum.TotalRecords = 0;
            pgForum.ResetCurrentPage();

            DisplayResults();
        }
    }
}
