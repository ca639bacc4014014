/*
 * Admin dialog that adds or edits a forum topic of the current site, with its description and
 * fixed URL. OnInit sets edit mode from the ftid query value and hides the fixed-URL row for new
 * topics. On first load it fills the form from the stored topic. OnSave reloads or creates the
 * topic, copies the form in, assigns a sort order and saves it with the fixed-URL text.
 */
using System;
using System.Globalization;
using System.Linq;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;

namespace EvlaRix.ModuleAdmin.Forum {
    public class AddEditTopic : DialogBase {
        private ForumService _forumService = ServiceFactory.CreateService<ForumService>();
        private int _topicId;
        private string _title;

        protected System.Web.UI.WebControls.TextBox txtTitle;
        protected System.Web.UI.WebControls.RequiredFieldValidator rfvTitle;
        protected System.Web.UI.WebControls.TextBox txtDescription;
        protected System.Web.UI.WebControls.RequiredFieldValidator rfvDescription;
        protected System.Web.UI.HtmlControls.HtmlTableRow fixedUrlRow;
        protected System.Web.UI.WebControls.TextBox txtFixedUrl;
        protected System.Web.UI.WebControls.RequiredFieldValidator rfvFixedUrl;
        protected System.Web.UI.WebControls.RegularExpressionValidator revFixedUrl;
        protected System.Web.UI.WebControls.CheckBox chkEnabled;

        protected override void OnInit(EventArgs e) {
            base.OnInit(e);
            if (!string.IsNullOrEmpty(Request.QueryString["ftid"])) {
                _topicId = int.Parse(Request.QueryString["ftid"], CultureInfo.InvariantCulture);
                _title = "Edit forum topic";
            } else {
                fixedUrlRow.Visible = false;
                _title = "Add forum topic";
            }

            if (!IsPostBack) {
                // Filling only on first load keeps the user's edits from being replaced on
                // postback.
                DisplayEditTopicData();
            }
        }

        private void DisplayEditTopicData() {
            if (_topicId > 0) {
                var topic = _forumService.GetForumTopic(_topicId);
                txtTitle.Text = topic.Title;
                txtDescription.Text = topic.Description;
                chkEnabled.Checked = topic.Enabled;

                var siteService = ServiceFactory.CreateService<SiteService>();
                var fixedUrl = siteService.GetFixedUrl(ContentType.ForumTopic, _topicId);
                if (fixedUrl != null) {
                    txtFixedUrl.Text = fixedUrl.Url;
                }
            }
        }

        public override string Title {
            get { return _title; }
        }

        public override void OnSave() {
            VerticalPlatform.Core.Data.Entities.ForumTopic forumTopic = new VerticalPlatform.Core.Data.Entities.ForumTopic();
            // All site topics are fetched up front so that a new topic can be placed after the
            // last one.
            var allTopics = _forumService.GetForumTopics(AdminContext.Current.Site.Id);
            if (_topicId > 0) {
                forumTopic = _forumService.GetForumTopic(_topicId);
            } else {
                // _topicId is zero on this branch, so the new topic's Id is zero; its site comes
                // from the admin context.
                forumTopic.Id = _topicId;
                forumTopic.SiteId = AdminContext.Current.Site.Id;
            }

            forumTopic.Title = txtTitle.Text;
            // Only the description is HTML-repaired; the title is stored as typed.
            forumTopic.Description = StringHelper.FixHtmlTagErrors(txtDescription.Text);
            forumTopic.Enabled = chkEnabled.Checked;

            // A new topic goes after the highest existing sort order; for example, orders 1, 3 and
            // 7 give 8. With no topics, or for an existing topic whose order is zero, the order
            // becomes 1. An existing nonzero order is kept.
            if ((_topicId == 0) && (forumTopic.SortOrder == 0) && allTopics.Count > 0) {
                forumTopic.SortOrder = allTopics.Max(x => x.SortOrder) + 1;
            } else if(forumTopic.SortOrder == 0) {
                forumTopic.SortOrder = 1;
            }
            try {
                // The topic and its fixed URL go to SaveForumTopic together; a DataException
                // becomes an error event instead of propagating.
                _forumService.SaveForumTopic(forumTopic, txtFixedUrl.Text);
                OnDialogEvent(this, DialogEventResult.Save, "Topic '" + forumTopic.Title + "' saved.", true);
            } catch (DataException) {
                OnDialogEvent(this, DialogEventResult.Error, "Topic save failed");
            }
        }
    }
}
