/*
 * Provides an admin page that lists the current site's forum topics one page at a time, with links
 * to edit, delete and reorder them. OnLoad sets the pager size and binds the grid on every
 * request, setting PageIndex to 1 on the first request. PageIndex lives in view state, so the
 * chosen page survives postbacks. Row commands delete or move a topic and then bind again.
 * Deleting relies on client script, written during row binding, that puts the topic id into
 * hdnForumTopicId before the postback. The move buttons carry the id as CommandArgument.
 */
using System;
using System.Globalization;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;
using System.Collections.Generic;

namespace EvlaRix.ModuleAdmin.Forum
{
    public class ForumTopic : PageBase
    {
        #region Fields (6)

        protected Label lblHeader;
        protected HyperLink lnkAddForumTopic;
        /// <summary>
        /// The delete link's onclick script fills this with the row's topic id, which RowCommand
        /// then reads.
        /// </summary>
        protected HiddenField hdnForumTopicId;
        protected GridView gvForumTopic;
        protected Pager pgForum;
        private ForumService _forumService = ServiceFactory.CreateService<ForumService>();

        #endregion Fields
        #region Properties (4)
        /// <summary>
        /// Gets or sets the page index.
        /// To keep track of the current page number in forum topic gridview.
        /// </summary>
        /// <value>The page index.</value>
        private int PageIndex
        {
            get
            {
                int index;
                // An empty stored value counts as page 1.
                if (string.IsNullOrEmpty(ViewState["PageIndex"].ToString()))
                {
                    index = 1;
                }
                else
                {
                    index = Convert.ToInt32(ViewState["PageIndex"], CultureInfo.InvariantCulture);
                }
                return index;
            }
            set
            {
                ViewState["PageIndex"] = value;
            }
        }

        /// <summary>
        /// Comes from the DefaultPageSize app setting and is read on every access. For example "50"
        /// gives 50, while a missing, empty or non-numeric value gives 20.
        /// </summary>
        private static int PageSize
        {
            get
            {
                string pageSize = System.Configuration.ConfigurationManager.AppSettings["DefaultPageSize"];
                if (!string.IsNullOrEmpty(pageSize))
                {
                    int page = 0;
                    if (int.TryParse(pageSize, out page))
                    {
                        return page;
                    }
                }
                return 20; //20 is specified as the default page size
            }
        }

        protected override AdminSubsystem Subsystem
        {
            get
            {
                return AdminSubsystem.Forum;
            }
        }

        protected override AdminOperation Operation
        {
            get
            {
                return AdminOperation.View;
            }
        }
        #endregion Properties
        #region Methods (5)

        // Protected methods (4) 

        /// <summary>
        /// Handles the RowCommand event of the gvForumTopic control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Web.UI.WebControls.CommandEventArgs"/> instance containing the event data.</param>
        protected void gvForumTopic_RowCommand(object sender, CommandEventArgs e)
        {
            if (e.CommandName == "DeleteTopic")
            {
                // The id comes from the hidden field, not from CommandArgument, because the delete
                // link's script wrote it there.
                int forumTopicId = int.Parse(hdnForumTopicId.Value, CultureInfo.InvariantCulture);
                _forumService.DeleteThreads(forumTopicId);
                // OnLoad already bound the grid before this command ran. Without a second bind,
                // the grid would show the rows as they were before the change.
                DisplayForumTopics();
            }
            else if (e.CommandName == "MoveUpButton")
            {
                int ftid = int.Parse(e.CommandArgument.ToString(), CultureInfo.InvariantCulture);
                // true moves the topic up and false moves it down, within the current site's
                // topics.
                _forumService.ChangeOrderOfForumTopic(ftid, true, AdminContext.Current.Site.Id);
                DisplayForumTopics();
            }
            else if (e.CommandName == "MoveDownButton")
            {
                int ftid = int.Parse(e.CommandArgument.ToString(), CultureInfo.InvariantCulture);
                _forumService.ChangeOrderOfForumTopic(ftid, false, AdminContext.Current.Site.Id);
                DisplayForumTopics();
            }
        }

        /// <summary>
        /// Handles the RowDataBound event of the gvForumTopic control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Web.UI.WebControls.GridViewRowEventArgs"/> instance containing the event data.</param>
        protected void gvForumTopic_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            VerticalPlatform.Core.Data.Entities.ForumTopic forumTopic = e.Row.DataItem as VerticalPlatform.Core.Data.Entities.ForumTopic;
            if (forumTopic != null)
            {
                HyperLink lnkEditTopic = e.Row.FindControl("lnkEditTopic") as HyperLink;
                if (lnkEditTopic != null)
                {
                    Dictionary<string, string> parameters = new Dictionary<string, string>();
                    parameters.Add("ftid", forumTopic.Id.ToString(CultureInfo.InvariantCulture));
                    lnkEditTopic.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AddEditTopic, parameters);
                }

                LinkButton lbtnDelete = e.Row.FindControl("lbtnDelete") as LinkButton;
                if (lbtnDelete != null)
                {
                    // For topic 7 this produces "$get('<client id>').value = 7". The script runs
                    // in the browser before the link posts back.
                    string onclickAttribute = "$get('" + hdnForumTopicId.ClientID + "').value = " + forumTopic.Id;
                    lbtnDelete.Attributes.Add("onclick", onclickAttribute);

                }

                LinkButton moveUpButton = e.Row.FindControl("lbtnMoveUp") as LinkButton;
                if (moveUpButton != null)
                {
                    // Both move buttons carry the topic id, which RowCommand parses to know which
                    // topic to move.
                    moveUpButton.CommandArgument = forumTopic.Id.ToString(CultureInfo.InvariantCulture);
                }

                LinkButton moveDownButton = e.Row.FindControl("lbtnMoveDown") as LinkButton;
                if (moveDownButton != null)
                {
                    moveDownButton.CommandArgument = forumTopic.Id.ToString(CultureInfo.InvariantCulture);
                }
            }
        }

        /// <summary>
        /// Called when [load].
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs"/> object that contains the event data.</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Set on every request, before binding, so the pager works out its page count from the
            // configured size.
            pgForum.RecordsPerPage = PageSize;
            if (!this.IsPostBack)
            {
                lnkAddForumTopic.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AddEditTopic, null);
                PageIndex = 1;
            }
            // Runs on every request, postbacks included. Handlers that run later in the request
            // bind again after their change.
            DisplayForumTopics();
        }

        /// <summary>
        /// Handles the PageIndexClick event of the pgForum control.
        /// </summary>
        protected void pgForum_PageIndexClick()
        {
            // Saving the pager's page number in view state lets later postbacks, such as a move,
            // show the same page again.
            PageIndex = pgForum.CurrentPageNumber;
            DisplayForumTopics();
        }

        // Private methods (1) 

        private void DisplayForumTopics()
        {
            // Row positions start at 1 and both ends are inclusive. PageIndex 3 with PageSize 20
            // gives rows 41 to 60.
            int startIndex = 1;
            if (PageIndex > 1)
            {
                startIndex = (PageIndex - 1) * PageSize + 1;
            }
            int endIndex = startIndex + PageSize - 1;
            ForumTopicCollection forumTopics = _forumService.GetForumTopicsWithPaging(AdminContext.Current.Site.Id, startIndex, endIndex);
            gvForumTopic.DataSource = forumTopics;
            gvForumTopic.DataBind();
            // TotalCount is the number of all topics, not just this page's. The pager is rebuilt
            // only when the page returned rows.
            if (forumTopics != null && forumTopics.Count != 0)
            {
                pgForum.TotalRecords = forumTopics.TotalCount.Value;
                pgForum.CreatePager();
            }
        }

        #endregion Methods
    }
}
