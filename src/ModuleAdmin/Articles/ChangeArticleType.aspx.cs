/*
 * Dialog that moves a chosen set of articles from one article type and template to another.
 * Dropdowns list the site's types, and each type dropdown refills its template dropdown. Articles
 * are added by Id through a text box, whose content picker is filtered by the old type. They can
 * be removed from a grid. The chosen list lives in view state across postbacks, and OnSave passes
 * it with the four selected Ids to ArticleService.ChangeArticleType.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;

namespace EvlaRix.ModuleAdmin.Articles
{
    public partial class ChangeArticleType : DialogBase
    {
        private ArticleService _articleService = ServiceFactory.CreateService<ArticleService>();

        #region Properties

        /// <summary>
        /// When view state is empty, the getter returns a new empty collection without storing it.
        /// Callers that change the list must assign it back, as the add and remove handlers do.
        /// </summary>
        private ArticleCollection Articles
        {
            get
            {
                if (this.ViewState["Articles"] != null)
                {
                    return (ArticleCollection)this.ViewState["Articles"];
                }
                return new ArticleCollection();
            }
            set
            {
                this.ViewState["Articles"] = value;
            }
        }

        #endregion Properties

        #region Events

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (!IsPostBack)
            {
                // Shown once on first load to tell the user that the two templates should match.
                NotifyHelper.SetMessage("Template of the new article type should match with the template of the old article type.", "info");
                LoadArticleTypes();                
            }            
        }

        /// <summary>
        /// One type list feeds both dropdowns. Each dropdown's templates load for its initially
        /// selected type, which is the first item after binding.
        /// </summary>
        private void LoadArticleTypes()
        {
            ArticleTypeCollection articleTypes = _articleService.GetArticleTypes(AdminContext.Current.Site.Id);
            
            ddlOldArticleType.DataSource = articleTypes;
            ddlOldArticleType.DataTextField = "ArticleTypeName";
            ddlOldArticleType.DataValueField = "Id";
            ddlOldArticleType.DataBind();
            LoadArticleTemplates(ddlOldArticleType, ddlOldArticleTemplate);


            ddlNewArticleType.DataSource = articleTypes;
            ddlNewArticleType.DataTextField = "ArticleTypeName";
            ddlNewArticleType.DataValueField = "Id";
            ddlNewArticleType.DataBind();
            LoadArticleTemplates(ddlNewArticleType, ddlNewArticleTemplate);
        }

        private void LoadArticleTemplates(DropDownList ddlArticleType, DropDownList ddlArticleTemplate)
        {
            int articleTypeId = 0;
            // If the dropdown has no selection, the parse fails and the template list is left as
            // it was.
            if (int.TryParse(ddlArticleType.SelectedValue, out articleTypeId))
            {
                // The site's articles for this type, fetched with the flag true, become the
                // template choices and are listed by Title.
                ArticleCollection articleTemplates = _articleService.GetArticles(AdminContext.Current.Site.Id, articleTypeId, true);
                ddlArticleTemplate.DataSource = articleTemplates;
                ddlArticleTemplate.DataTextField = "Title";
                ddlArticleTemplate.DataValueField = "Id";
                ddlArticleTemplate.DataBind();
            }
        }

        #endregion Events

        #region Overrides

        public override string Title
        {
            get
            {
                return "Change article type";
            }
        }

        #endregion Overrides

        #region Methods

        protected void gvArticles_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Header and footer rows have no DataItem, so the cast yields null and they are
            // skipped.
            Article article = (Article)e.Row.DataItem;

            if (article != null)
            {
                LinkButton lbtnRemove = e.Row.FindControl("lbtnRemove") as LinkButton;
                if (lbtnRemove != null)
                {
                    // The remove button carries the article Id, which RowCommand parses back.
                    lbtnRemove.CommandArgument = article.Id.ToString(System.Globalization.CultureInfo.InvariantCulture);
                }
            }
        }

        protected void gvArticles_RowCommand(object sender, CommandEventArgs e)
        {
            int articleId = 0;
            // A non-numeric argument ignores the command.
            if (int.TryParse(e.CommandArgument.ToString(), out articleId))
            {
                if (e.CommandName == "Remove")
                {
                    ArticleCollection articles = this.Articles;
                    Article article = articles.FirstOrDefault(a => a.Id == articleId);
                    if (article != null)
                    {
                        // Removing an Id that is no longer listed does nothing, but the list is
                        // still written back and rebound.
                        articles.Remove(article);
                    }
                    this.Articles = articles;
                    LoadArticles();
                }
            }
        }

        protected void btnAdd_Click(object sender, EventArgs e)
        {
            string articleText = txtArticle.Text.Trim();
            int articleId = 0;
            // Text that is not a whole number is ignored silently and stays in the box.
            if (int.TryParse(articleText, out articleId))
            {
                ArticleCollection articles = this.Articles;
                Article article = _articleService.GetArticle(articleId);

                // Duplicates are detected by Id, so adding article 15 twice shows "Article already
                // added." and leaves the list unchanged.
                Article existingArticle = articles.FirstOrDefault(a => a.Id == articleId);

                if (existingArticle == null)
                {
                    articles.Add(article);
                    this.Articles = articles;

                    LoadArticles();
                }
                else
                {
                    NotifyHelper.SetMessage("Article already added.", "info");
                }
            }
        }

        private void LoadArticles()
        {
            // Clearing the box after each add or remove readies it for the next Id.
            txtArticle.Text = String.Empty;
            gvArticles.DataSource = this.Articles;
            gvArticles.DataBind();
        }

        protected void ddlOldArticleType_SelectedIndexChanged(object sender, EventArgs e)
        {
            LoadArticleTemplates(ddlOldArticleType, ddlOldArticleTemplate);
        }

        private void RenderArticleContentPicker()
        {
            // The picker's articleTypeId comes from the old type dropdown, so only articles of the
            // type being changed are offered.
            string contentPickerScript = "$(document).ready(function() {" +
                    "var options = { siteId: VP.SiteId, currentPage: \'1\', pageSize: \'10\'," +
                    "type : \'Article\', enabled:\'true\', articleTypeId: " + ddlOldArticleType.SelectedValue + "};" +
                    "$(\"input[type=text][id*=txtArticle]\").contentPicker(options);" +
                    "});";

            // Registering under a fixed key means only one copy of this script is emitted per page
            // render.
            Page.ClientScript.RegisterStartupScript(typeof(string), "ArticleContentPicker", contentPickerScript, true);
        }

        protected void ddlNewArticleType_SelectedIndexChanged(object sender, EventArgs e)
        {
            LoadArticleTemplates(ddlNewArticleType, ddlNewArticleTemplate);
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // Runs in PreRender, after any change event in the same postback, so the script uses
            // the current old-type selection.
            RenderArticleContentPicker();
        }

        #endregion Methods

        public override string SaveButtonCaption
        {
            get
            {
                return "Change Article Type";
            }
        }

        public override void OnSave()
        {
            int newArticleTypeId = 0;
            // Any selection that does not parse is passed to the service as 0.
            int.TryParse(ddlNewArticleType.SelectedValue, out newArticleTypeId);

            int oldArticleTypeId = 0;
            int.TryParse(ddlOldArticleType.SelectedValue, out oldArticleTypeId);

            int newArticleTemplateId = 0;
            int.TryParse(ddlNewArticleTemplate.SelectedValue, out newArticleTemplateId);

            int oldArticleTemplateId = 0;
            int.TryParse(ddlOldArticleTemplate.SelectedValue, out oldArticleTemplateId);

            try
            {
                // At least one article is required; with none, an error is shown and the service
                // is not called.
                if (Articles.Count > 0)
                {
                    _articleService.ChangeArticleType(newArticleTypeId, newArticleTemplateId, oldArticleTypeId, oldArticleTemplateId, Articles);                    
                    OnDialogEvent(this, DialogEventResult.Saved, "Article type changed.", true);
                }
                else
                {
                    OnDialogEvent(this, DialogEventResult.Error, "Please add article.");
                }
            }
            catch (ServiceException ex)
            {
                Log.Error(ex);
                OnDialogEvent(this, DialogEventResult.Error, "Change article type of selected articles failed.");
            }
        }
    }
}
