/*
 * Edits one article comment in an admin dialog. On the first request Page_Load reads the comment
 * id from the "acmtid" request value, keeps it in view state through CommentId and fills the text
 * box and check box from the stored comment. OnSave reloads that comment by the same id, copies
 * the edited text and enabled flag onto it, saves it through the article service and reports the
 * outcome as a dialog event.
 */
using System;
using System.Globalization;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;

namespace EvlaRix.ModuleAdmin.Articles
{
    public class ArticleComment : DialogBase
    {
        #region Page Properties

        /// <summary>
        /// Kept in view state so the id survives postbacks; a missing or empty entry reads as 0,
        /// and OnSave then builds a new comment instead of loading one.
        /// </summary>
        public int CommentId
        {
            get
            {
                if (ViewState["CommentId"] != null && !string.IsNullOrEmpty(ViewState["CommentId"].ToString()))
                {
                    return Convert.ToInt32(ViewState["CommentId"].ToString(), CultureInfo.InvariantCulture);
                }
                return 0;
            }

            set
            {
                ViewState["CommentId"] = value;
            }
        }

        #endregion

        #region Protected & Private Members

        protected TextBox txtComment;
        protected CheckBox chkEnabled;
        protected Label lblMessage;
        private ArticleService _articleService = ServiceFactory.CreateService<ArticleService>();

        #endregion

        #region EventHandlers

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Read only on the first request; postbacks take the id from view state instead.
                CommentId = Convert.ToInt32(Request["acmtid"].ToString(), CultureInfo.InvariantCulture);

                VerticalPlatform.Core.Data.Entities.ArticleComment articleComment = _articleService.GetArticleComment(CommentId).Comment;

                if (articleComment != null)
                {
                    txtComment.Text = articleComment.Comment;
                    chkEnabled.Checked = articleComment.Enabled;
                }
            }
        }

        #endregion EventHandlers      

        #region DialogEvents

        public override void OnSave()
        {
            base.OnSave();


            VerticalPlatform.Core.Data.Entities.ArticleComment comment = null;
            if (CommentId == 0)
            {
                comment = new VerticalPlatform.Core.Data.Entities.ArticleComment();
            }
            else
            {
                comment = _articleService.GetArticleComment(CommentId).Comment;
            }

            // If the lookup yields no comment, nothing is saved and no dialog event is raised.
            if (comment != null)
            {
                try
                {
                    comment.Comment = txtComment.Text;
                    comment.Enabled = chkEnabled.Checked;

                    _articleService.SaveArticleComment(comment);
                    OnDialogEvent(this, DialogEventResult.Ok, "Article comment saved.", true);
                }
                catch (DataException)
                {
                    // Only a DataException from the save becomes a failed dialog event; other
                    // exceptions propagate.
                    OnDialogEvent(this, DialogEventResult.Failed, "Article comment save failed.");
                }
            }
        }
        #endregion

        public override string Title
        {
            get
            {
                return "Edit Article Comment";
            }
        }
    }
}
