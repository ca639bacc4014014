/*
 * Admin dialog that creates a forum thread under a topic or edits an existing one, including its
 * fixed URL. OnInit decides between add and edit from the fthid query value and hides the
 * fixed-URL row when adding. On first load it fills the topic list and then selects a topic,
 * either from ftid or from the stored thread. OnSave builds a new thread or reloads the stored
 * one, copies the form into it and saves it together with the fixed-URL text. _forumThreadId is
 * re-read on every request, so it is valid in OnSave; zero means add.
 */
using System;
using System.Globalization;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;

namespace EvlaRix.ModuleAdmin.Forum {
    public class AddEditThread : DialogBase {
        private ForumService _forumService = ServiceFactory.CreateService<ForumService>();
        private int _forumThreadId;
        private int _forumTopicId;
        private string _title;

        protected System.Web.UI.WebControls.DropDownList ddlTopic;
        protected System.Web.UI.WebControls.TextBox txtTitle;
        protected System.Web.UI.WebControls.RequiredFieldValidator rfvTitle;
        protected System.Web.UI.HtmlControls.HtmlTableRow fixedUrlRow;
        protected System.Web.UI.WebControls.TextBox txtFixedUrl;
        protected System.Web.UI.WebControls.RequiredFieldValidator rfvFixedUrl;
        protected System.Web.UI.WebControls.RegularExpressionValidator revFixedUrl;
        protected System.Web.UI.WebControls.CheckBox chkEnabled;

        protected override void OnInit(EventArgs e) {
            base.OnInit(e);
            // ForumThreadId is present in query string only if we are updating thread, otherwise we are using ForumTopicId
            if (!string.IsNullOrEmpty(Request.QueryString["fthid"])) {
                _forumThreadId = int.Parse(Request.QueryString["fthid"], CultureInfo.InvariantCulture);
                _title = "Edit forum thread";
            } else {
                // The fixed-URL row is shown only when editing an existing thread.
                fixedUrlRow.Visible = false;
                _title = "Add forum thread";
            }

            // The list and the selections are set only on first load; on postback the drop-down
            // keeps its items and selection through view state.
            if (!IsPostBack) {
                // Topics are bound first so that the SelectedValue assignments below can find
                // their items.
                DisplayTopicData();

                // When ftid is given, the topic is fixed: the drop-down is preselected and
                // disabled. _forumTopicId is set only here, on first load.
                if (!string.IsNullOrEmpty(Request.QueryString["ftid"])) {
                    _forumTopicId = int.Parse(Request.QueryString["ftid"], CultureInfo.InvariantCulture);
                    ddlTopic.Enabled = false;
                    ddlTopic.SelectedValue = _forumTopicId.ToString(CultureInfo.InvariantCulture);
                }
                // This runs after the ftid preselection, so when editing, the thread's stored
                // topic replaces that choice.
                DisplayEditThreadData();
            }
        }

        private void DisplayEditThreadData() {
            if (_forumThreadId > 0) {
                var forumThread = _forumService.GetForumThread(_forumThreadId);
                ddlTopic.SelectedValue = forumThread.TopicId.ToString(CultureInfo.InvariantCulture);
                txtTitle.Text = forumThread.Title;
                chkEnabled.Checked = forumThread.Enabled;

                var siteService = ServiceFactory.CreateService<SiteService>();
                var fixedUrl = siteService.GetFixedUrl(ContentType.ForumThread, _forumThreadId);
                // A thread with no stored fixed URL leaves the box empty.
                if (fixedUrl != null) {
                    txtFixedUrl.Text = fixedUrl.Url;
                }
            }
        }

        private void DisplayTopicData() {
            // Only topics of the current admin site are offered, each shown by Title with Id as
            // its value.
            VerticalPlatform.Core.Data.Collections.ForumTopicCollection topics = _forumService.GetForumTopics(AdminContext.Current.Site.Id);
            ddlTopic.DataTextField = "Title";
            ddlTopic.DataValueField = "Id";
            ddlTopic.DataSource = topics;
            ddlTopic.DataBind();
        }

        public override string Title {
            get { return _title; }
        }

        public override void OnSave() {
            VerticalPlatform.Core.Data.Entities.ForumThread forumThread = null;
            if (_forumThreadId == 0) {
                forumThread = new VerticalPlatform.Core.Data.Entities.ForumThread();
                forumThread.UserId = AdminContext.Current.LoggedUser.Id;
                forumThread.IsPublicUser = false;
            } else {
                forumThread = _forumService.GetForumThread(_forumThreadId);
            }

            // The selected value is a topic Id from the bound list, parsed back to an int.
            forumThread.TopicId = int.Parse(ddlTopic.SelectedValue, CultureInfo.InvariantCulture);
            forumThread.Status = (int)ForumThreadStatus.Approved;
            forumThread.Title = txtTitle.Text;
            forumThread.Enabled = chkEnabled.Checked;
            try {
                // The thread is saved together with the fixed-URL box text; when adding, the row
                // holding that box is not shown.
                _forumService.SaveForumThreadWithoutUpdatingPosts(forumThread, txtFixedUrl.Text);
                // Search content is flagged only for an existing thread, since _forumThreadId
                // stays zero when adding.
                if (_forumThreadId != 0) {
                    _forumService.UpdateForumThreadSearchContentModified(_forumThreadId, true);
                }
                OnDialogEvent(this, DialogEventResult.Save, "Thread '" + forumThread.Title + "' saved.", true);
            } catch (DataException) {
                OnDialogEvent(this, DialogEventResult.Error, "Thread save failed");
            }
        }
    }
}
