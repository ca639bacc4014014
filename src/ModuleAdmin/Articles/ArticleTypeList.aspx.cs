/*
 * Lists the current site's article types in a grid and gives each row links to edit the type, open
 * its parameters and open its template. On the first load it points the add and change-type links
 * at their popups. The grid is rebound on every load. Each row's links get their targets in the
 * row-bound handler, keyed by the type's Id.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;

using VerticalPlatform.Core;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Services;

namespace EvlaRix.ModuleAdmin.Articles
{
    public partial class ArticleTypeList : PageBase
    {
        private ArticleService _articleService = ServiceFactory.CreateService<ArticleService>();
        private const string ArticleDetailModuleName = "ArticleDetail";

        protected override AdminSubsystem Subsystem
        {
            get
            {
                return AdminSubsystem.ArticleManagement;
            }
        }

        protected override AdminOperation Operation
        {
            get
            {
                return AdminOperation.ViewSubsystem;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            Title = "Article Type List";


            // HyperLink keeps NavigateUrl in view state, so these two URLs only need setting on
            // the first request.
            if (!IsPostBack)
            {
                this.lnkAddArticleType.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.ArticleType, null);
                this.lnkChangeArticleType.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.ChangeArticleType, null);
            }
            // Rebinding runs on postbacks too, so every request fetches the site's article types
            // again and rebuilds the rows.
            BindArticleTypesToGrid();

            
        }

        /// <summary>
        /// Types are always scoped to the site in AdminContext.Current; no other filter or sort is
        /// applied here.
        /// </summary>
        private void BindArticleTypesToGrid()
        {
            ArticleTypeCollection articleTypes = _articleService.GetArticleTypes(AdminContext.Current.Site.Id);
            gvArticleTypes.DataSource = articleTypes;
            gvArticleTypes.DataBind();
        }

        protected void gvArticleTypes_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Header, footer and pager rows carry no ArticleType, so only data rows get links.
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                ArticleType item = e.Row.DataItem as ArticleType;

                HyperLink lnkEdit = e.Row.FindControl("lnkEdit") as HyperLink;

                if (lnkEdit != null)
                {
                    // For a type with Id 42, clicking writes '42' into the hidden field on the
                    // client through $get before the popup opens.
                    lnkEdit.Attributes.Add("onclick", "$get('" + this.hdnArticleTypeId.ClientID + "').value = '" + item.Id.ToString() + "';");
                    // The popup URL carries the same id as atypeid=42, formatted with the
                    // invariant culture so no culture-specific digits appear.
                    var parameters = new Dictionary<string, string>() {{"atypeid", item.Id.ToString(System.Globalization.CultureInfo.InvariantCulture)}};
                    lnkEdit.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.ArticleType, parameters);
                }

                HyperLink htmlForTemplate = e.Row.FindControl("articleTypeTemplateLink") as HyperLink;

                if (htmlForTemplate != null)
                {
                    // The template link is built from the type Id alone and has no onclick
                    // handler.
                    htmlForTemplate.NavigateUrl = Navigation.GetArticleTypeTemplateLink(item.Id);
                }

                HyperLink lnkParameter = e.Row.FindControl("lnkParameter") as HyperLink;

                if (lnkParameter != null)
                {
                    // Same pattern as the edit link: the hidden field gets the Id, and the
                    // parameters popup receives it as atypeid.
                    lnkParameter.Attributes.Add("onclick", "$get('" + this.hdnArticleTypeId.ClientID + "').value = '" + item.Id.ToString() + "';");
                    var parameters = new Dictionary<string, string>() { { "atypeid", item.Id.ToString(System.Globalization.CultureInfo.InvariantCulture) } };
                    lnkParameter.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.ArticleTypeParameters, parameters);
                }
            }
        }
    }
}
