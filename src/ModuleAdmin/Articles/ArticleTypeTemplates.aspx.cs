/*
 * Lists the article type templates for the article type given by atypeid in the query string and
 * builds popup links to add or edit them. OnLoad binds the grid on every request, postbacks
 * included, then builds the add link from the id captured during binding. The row handler fills
 * each row's type name, template title and page title by looking each one up through the services.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Core.Data.Entities;

namespace EvlaRix.ModuleAdmin.Articles
{
    public class ArticleTypeTemplates : System.Web.UI.Page
    {
        private ArticleService _articleService = ServiceFactory.CreateService<ArticleService>();

        private PageService _pageService = ServiceFactory.CreateService<PageService>();

        /// <summary>
        /// Set by LoadArticleTypeTemplates; TryParse leaves it 0 when atypeid is missing or not
        /// numeric, and the add link then carries atypeid=0.
        /// </summary>
        private int _articleTypeId;

        protected HtmlGenericControl hdrArticleList;

        protected HyperLink addArticleTypeTemplate;

        protected GridView articleTypeTemplateList;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Must run before SetAddArticleTypeTemplateLink, which reads the id this call parses.
            this.LoadArticleTypeTemplates();
            this.SetAddArticleTypeTemplateLink();
        }

        private void LoadArticleTypeTemplates()
        {
            this._articleTypeId = 0;
            if (int.TryParse(Request.QueryString["atypeid"], out this._articleTypeId))
            {
                var templates = this._articleService.GetArticleTypeTemplates(this._articleTypeId);
                this.articleTypeTemplateList.DataSource = templates;
                this.articleTypeTemplateList.DataBind();
            }
        }

        private void SetAddArticleTypeTemplateLink()
        {
            Dictionary<string, string> queryStrings = new Dictionary<string, string>();
            queryStrings.Add("atypeid", this._articleTypeId.ToString(CultureInfo.InvariantCulture));
            this.addArticleTypeTemplate.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AddEditArticleTypeTemplate, queryStrings);
        }

        /// <summary>
        /// Header and footer rows carry no ArticleTypeTemplate data item, so the cast yields null
        /// and those rows are skipped. The template and page labels stay empty when their lookups
        /// return null. The edit link passes both atypeid and aid, which the add/edit dialog reads
        /// to switch into edit mode.
        /// </summary>
        protected void articleTypeTemplateList_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            ArticleTypeTemplate articleTypeTemplate = e.Row.DataItem as ArticleTypeTemplate;
            if (articleTypeTemplate != null)
            {
                Label articleTypeName = e.Row.FindControl("articleTypeName") as Label;
                articleTypeName.Text = this._articleService.GetArticleType(articleTypeTemplate.ArticleTypeId).ArticleTypeName;
                Article templateArticle = this._articleService.GetArticle(articleTypeTemplate.TemplateId);
                if (templateArticle != null)
                {
                    Label templateName = e.Row.FindControl("templateName") as Label;
                    templateName.Text = templateArticle.Title;
                }
                if (articleTypeTemplate.PageId.HasValue)
                {
                    VerticalPlatform.Core.Data.Entities.Page page = this._pageService.GetPage(articleTypeTemplate.PageId.Value);
                    if (page != null)
                    {
                        Label pageName = e.Row.FindControl("pageName") as Label;
                        pageName.Text = page.Title;
                    }
                }
                HyperLink editTemplateLink = e.Row.FindControl("editArticleTypeTemplate") as HyperLink;
                if (editTemplateLink != null)
                {
                    Dictionary<string, string> queryStrings = new Dictionary<string, string>();
                    queryStrings.Add("atypeid", articleTypeTemplate.ArticleTypeId.ToString(CultureInfo.InvariantCulture));
                    queryStrings.Add("aid", articleTypeTemplate.TemplateId.ToString(CultureInfo.InvariantCulture));
                    editTemplateLink.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AddEditArticleTypeTemplate, queryStrings);
                }
            }
        }
    }
}
