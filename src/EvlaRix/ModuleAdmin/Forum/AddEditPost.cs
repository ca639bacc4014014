/*
 * Admin dialog that adds a post to a forum thread or edits an existing one. OnInit reads the
 * thread id and the optional post id from the query string, picks the dialog title and loads an
 * existing post into the form. OnSave later uses those same ids to build a new post or reload the
 * stored one, copies the form into it and saves it. Throughout, a zero post id is what marks add
 * mode.
 */
using System;
using System.Globalization;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;

namespace EvlaRix.ModuleAdmin.Forum {
    public class AddEditPost : DialogBase {
        private ForumService _forumService = ServiceFactory.CreateService<ForumService>();
        private int _postThreadId;
        /// <summary>
        /// Set from fpid in OnInit on every request; it stays zero when no post id is given, which
        /// means a new post.
        /// </summary>
        private int _postId;
        private string _title;

        protected System.Web.UI.WebControls.TextBox txtSubject;
        protected System.Web.UI.WebControls.RequiredFieldValidator rfvSubject;
        protected System.Web.UI.WebControls.TextBox txtBody;
        protected System.Web.UI.WebControls.RequiredFieldValidator rfvBody;
        protected System.Web.UI.WebControls.TextBox txtAdminNote;
        protected System.Web.UI.WebControls.CheckBox chkPostEnabled;

        protected override void OnInit(EventArgs e) {
            base.OnInit(e);
            // ForumThreadId defined in query string, PostId defined if updating post
            _postThreadId = int.Parse(Request.QueryString["fthid"], CultureInfo.InvariantCulture);
            if (!string.IsNullOrEmpty(Request.QueryString["fpid"])) {
                _postId = int.Parse(Request.QueryString["fpid"], CultureInfo.InvariantCulture);
                _title = "Edit post";
            } else {
                _title = "Add post";
            }
            DisplayEditPostData();
        }

        private void DisplayEditPostData() {
            // Only fills the form in edit mode; for a new post the controls keep their defaults.
            if (_postId > 0) {
                var post = _forumService.GetForumThreadPost(_postId);
                txtSubject.Text = post.Subject;
                txtBody.Text = post.Post;
                txtAdminNote.Text = post.AdminNote;
                chkPostEnabled.Checked = post.Enabled;
            }
        }

        public override string Title {
            get { return _title; }
        }

        public override void OnSave() {
            VerticalPlatform.Core.Data.Entities.ForumThreadPost post = null;
            if (_postId == 0) {
                post = new VerticalPlatform.Core.Data.Entities.ForumThreadPost();
                // New posts are attributed to the logged-in admin and flagged as not from a public
                // user; an edited post keeps its stored author.
                post.UserId = AdminContext.Current.LoggedUser.Id;
                post.IsPublicUser = false;
            } else {
                post = _forumService.GetForumThreadPost(_postId);
            }

            post.ForumThreadId = _postThreadId;
            post.Subject = txtSubject.Text;
            // The body and the admin note pass through FixHtmlTagErrors, while the subject is
            // stored as typed.
            post.Post = StringHelper.FixHtmlTagErrors(txtBody.Text);
            post.AdminNote = StringHelper.FixHtmlTagErrors(txtAdminNote.Text);
            // Saved posts are always set to approved, including edits of posts that had another
            // status.
            post.Status = (int)VerticalPlatform.Core.Data.Entities.ForumThreadStatus.Approved;
            post.Enabled = chkPostEnabled.Checked;
            try {
                _forumService.SaveForumThreadPost(post);
                // After the post is saved, the parent thread is flagged as having modified search
                // content.
                _forumService.UpdateForumThreadSearchContentModified(_postThreadId, true);
                OnDialogEvent(this, DialogEventResult.Save, "Post '" + post.Subject + "' saved.", true);
            } catch (DataException) {
                OnDialogEvent(this, DialogEventResult.Error, "Post save failed");
            }
        }
    }
}
