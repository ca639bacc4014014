/*
 * Backs a dialog that clones an article, named by the aid and an query values, as the template for
 * another article type of the current site. The type list is bound once, with a placeholder at
 * index 0. On save the code refuses a type that already has a template, then validates and clones
 * through ArticleService. It then copies the source article's content images to the clone through
 * the media web service and reports the audit text to the dialog host.
 */
using System;
using System.Globalization;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;
using EvlaRix.VpMediaServiceReference;

namespace EvlaRix.Platform
{
	public partial class ArticleTypePopUp : DialogBase
	{
		ArticleService _articleService = ServiceFactory.CreateService<ArticleService>();
		/// <summary>
		/// Value of the placeholder item inserted at index 0; ValidateData rejects it by checking
		/// for a negative id.
		/// </summary>
		private const string EmptyArticleTypeSelectionValue = "-1";

		public override string Title
		{
			get { return "Clone Article Template - " + Request.QueryString["an"]; }
		}

		public override string SaveButtonCaption
		{
			get { return "Clone Article Template"; }
		}

		protected override void OnLoad(System.EventArgs e)
		{
			base.OnLoad(e);
			
			if (!Page.IsPostBack)
			{
				ArticleTypeCollection articleTypeCollection = _articleService.GetArticleTypes(AdminContext.Current.Site.Id);
				ddlArticleType.DataValueField = "Id";
				ddlArticleType.DataTextField = "ArticleTypeName";
				ddlArticleType.DataSource = articleTypeCollection;
				ddlArticleType.DataBind();
				ddlArticleType.Items.Insert(0, new System.Web.UI.WebControls.ListItem("-Select Article Type-", EmptyArticleTypeSelectionValue));
			}
		}

		public override void OnSave()
	    {
		    base.OnSave();
		    int articleTypeId = Convert.ToInt32(ddlArticleType.SelectedValue, CultureInfo.InvariantCulture);
		    int articleId = Convert.ToInt32(Request.QueryString["aid"], CultureInfo.InvariantCulture);

		    // Check if the the template is defined already for selected article type
		    ArticleCollection articleTemplateColl = _articleService.GetArticles(AdminContext.Current.Site.Id, articleTypeId, true);

		    // This lookup runs before ValidateData, so with the placeholder selected it is made
		    // with type id -1. The "select an article type" message appears only when that lookup
		    // returns nothing.
		    if (articleTemplateColl.Count > 0)
		    {
				NotifyHelper.SetMessage("A template already defined for this article type.", "error");
			}
			else
		    {
                if (ValidateData())
		        {
		            Article newArticle = _articleService.CloneArticle(articleId, articleTypeId);
		   
		            // Fire User Event
		            string auditData = string.Format(CultureInfo.InvariantCulture, 
		                "Article (id: {0} clone. The new article id: {1}).", articleId, newArticle.Id);

		            using (var ws = new VpMediaService())
		            {
		                // The media service call is authenticated with a token from configuration.
		                // It copies images keyed by content type and id from the source article to
		                // the new one.
		                ws.AuthenticationValue = new Authentication { Token = Configuration.GetMediaSiteAuthToken() };

		                ws.CopyContentImages(newArticle.SiteId.ToString(CultureInfo.InvariantCulture), ContentTypes.Article, articleId,
		                    ContentTypes.Article, newArticle.Id);
		            }

		            OnDialogEvent(this, DialogEventResult.Saved, auditData, true);
		        }
			}
        }

		private bool ValidateData()
		{
			bool valid = true;
			if (!Page.IsValid)
			{
				valid = false;
			}
			int articleTypeId = Convert.ToInt32(ddlArticleType.SelectedValue, CultureInfo.InvariantCulture);
			if (articleTypeId < 0)
			{
                NotifyHelper.SetMessage("Please select an article type.", "error");
				valid = false;
			}			
			return valid;
        }
	}
}
