/*
 * Runs a dialog for adding or editing an article type on the current admin site. On first load, an
 * atypeid in the request puts the dialog in edit mode: the id is kept in view state, the fields
 * are filled from the stored type and the parameters link is enabled. Without atypeid the link is
 * disabled. OnSave requires a non-empty name and rejects a trimmed name already used by another
 * type on the site. It then saves and points the parameters link at the saved id.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;

namespace EvlaRix.ModuleAdmin.Articles
{
    public class ArticleTypes : DialogBase
    {
        #region "Members"

        protected TextBox txtArticleType;
        protected RequiredFieldValidator rfvArticleType;
        protected CheckBox chkEnabled;
        protected CheckBox chkContentBased;
        protected HyperLink lnkParameters;

        private ArticleService _articleService = ServiceFactory.CreateService<ArticleService>();

        #endregion

        #region "Properties"

        #region "ArticleTypeId"
        /// <summary>
        /// Kept in view state so it survives the postback that triggers OnSave; a missing or empty
        /// value returns 0, which means add mode.
        /// </summary>
        public int ArticleTypeId
        {
            get
            {
                if ((this.ViewState["ArticleTypeId"] != null) && (!String.IsNullOrEmpty(this.ViewState["ArticleTypeId"].ToString())))
                    return Convert.ToInt32(this.ViewState["ArticleTypeId"].ToString(), CultureInfo.InvariantCulture);
                else
                    return 0;
            }
            set
            {
                this.ViewState["ArticleTypeId"] = value;
            }
        }
        #endregion

        /// <summary>
        /// Stays empty until SetTitle runs, which happens only on the first load, so on postbacks
        /// Title returns an empty string.
        /// </summary>
        private string _title = String.Empty;
        public override string Title
        {
            get { return _title; }
        }


        #endregion

        #region "Methods"

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (!IsPostBack)
            {
                // The Request indexer searches the query string, form, cookies and server
                // variables in turn, so the id is not limited to the query string.
                string articleTypeId = Request["atypeid"];
                if (!string.IsNullOrEmpty(articleTypeId))
                {
                    ArticleTypeId = Convert.ToInt32(Request["atypeid"].ToString(), CultureInfo.InvariantCulture);
                    ArticleType articleType = _articleService.GetArticleType(ArticleTypeId);
                    if (articleType != null)
                    {
                        txtArticleType.Text = articleType.ArticleTypeName;
                        chkEnabled.Checked = articleType.Enabled;
                        chkContentBased.Checked = articleType.ContentBased;
                    }

                    // The link is enabled even when no type with that id was found.
                    SetAddParameterLink(articleTypeId);
                }
                else
                {
                    lnkParameters.Enabled = false;
                }

                SetTitle();
            }
        }

        private void SetAddParameterLink(string articleTypeId)
        {
            lnkParameters.Enabled = true;
            var queryStrings = new Dictionary<string, string>();
            queryStrings.Add("atypeid", articleTypeId);
            lnkParameters.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.ArticleTypeParameters, queryStrings);
        }

        /// <summary>
        /// Compares names exactly, so case matters, against all types of the current site,
        /// excluding the one being edited. For a new type the id is 0, so no existing type is
        /// excluded.
        /// </summary>
        private bool IsArticleTypeAlreadyExists(int editedArticleId, string articleTypeName)
        {
            bool isArticleTypeNameExists = false;
            var articleTypeCollection = _articleService.GetArticleTypes(AdminContext.Current.Site.Id);
            ArticleType tempArticleType = articleTypeCollection.SingleOrDefault(articleType => articleType.ArticleTypeName == articleTypeName && articleType.Id != editedArticleId);
            if (tempArticleType != null)
                isArticleTypeNameExists = true;

            return isArticleTypeNameExists;
        }

        public override void OnSave()
        {
            base.OnSave();
            // When editing, only the Id is carried over to this fresh entity, so every other
            // stored field is replaced by form values or left at the entity's defaults.
            var articleType = new ArticleType();
            var oldArticleType = new ArticleType();

            if (ArticleTypeId > 0)
            {
                articleType.Id = ArticleTypeId;
                oldArticleType = _articleService.GetArticleType(articleType.Id);
            }

            // An empty name raises a failure event and returns before any lookup or save.
            if (string.IsNullOrEmpty(txtArticleType.Text))
            {
                OnDialogEvent(this, DialogEventResult.Failure, "Please enter article type name.");
                return;
            }
            string returnText;
            string articleTypeName = txtArticleType.Text.Trim();
            if (!IsArticleTypeAlreadyExists(articleType.Id, articleTypeName))
            {

                articleType.SiteId = AdminContext.Current.Site.Id;
                articleType.ArticleTypeName = articleTypeName;
                articleType.ContentBased = chkContentBased.Checked;
                articleType.Enabled = chkEnabled.Checked;

                _articleService.SaveArticleType(articleType);

                // Reads articleType.Id after the save, so for a new type the link uses whatever id
                // the save leaves on the entity.
                SetAddParameterLink(articleType.Id.ToString(CultureInfo.InvariantCulture));
                returnText = "Article type '" + articleType.ArticleTypeName + "' saved.";
            }
            else
            {
                returnText = "Article Type already exists.";
                OnDialogEvent(this, DialogEventResult.Failure, returnText);
                return;
            }
            OnDialogEvent(this, DialogEventResult.Success, returnText, true);
        }

        /// <summary>
        /// Called only on first load, after ArticleTypeId has been set from the request.
        /// </summary>
        private void SetTitle()
        {
            if (ArticleTypeId == 0)
                _title = "Add Article Type";
            else
                _title = "Edit Article Type";
        }

        #endregion
    }
}
