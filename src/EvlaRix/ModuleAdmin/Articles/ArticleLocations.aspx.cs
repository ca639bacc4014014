using System;
using System.Web;
using System.Web.UI.WebControls;
using EvlaRix.Helpers;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;

namespace EvlaRix.ModuleAdmin.Articles
{
    public class ArticleLocations : VerticalPlatform.Admin.Web.UI.PageBase
    {
        #region Public Properties

        /// <summary>
        /// Gets the subsystem.
        /// </summary>
        /// <value>The subsystem.</value>
        protected override AdminSubsystem Subsystem
        {
            get { return AdminSubsystem.Articles; }
        }

        /// <summary>
        /// Gets the operation.
        /// </summary>
        /// <value>The operation.</value>
        protected override AdminOperation Operation
        {
            get { return AdminOperation.AddEdit; }
        }
        #endregion Properties

        #region Private and Protected Members

        private int _articleId;

        protected EvlaRix.ModuleAdmin.Location.ContentLocations contentLocations;
        protected Button btnSaveLocations;
        protected Button btnCancel;

        #endregion

        #region EventHandlers

        /// <summary>
        /// Called when [init].
        /// </summary>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // Get article Id from querystring.
            string id = Request.QueryString["aid"];
            int articleId;
            // Parse the id to int. 
            if (int.TryParse(id, out articleId))
            {
                _articleId = articleId;
                contentLocations.ContentType = ContentType.Article;
                contentLocations.ContentId = _articleId;
            }

            Title = "Add Article Locations";
        }

        /// <summary>
        /// Handles the Click event of the btnSaveLocations control. Saves the locations to the 
        /// data base.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The instance containing the event data.</param>
        protected void btnSaveLocations_Click(object sender, EventArgs e)
        {
            LocationService locationService = ServiceFactory.CreateService<LocationService>();

            locationService.SaveContentLocations(ContentType.Article, _articleId, EvlaRix.ModuleAdmin.Location.ContentLocations.GetUpdatedContentLocations(), EvlaRix.ModuleAdmin.Location.ContentLocations.GetDeletedContentLocations());

            ArticleService articleService = ServiceFactory.CreateService<ArticleService>();
            Article newArticle = articleService.GetArticle(this._articleId);
            articleService.SaveArticle(newArticle);

            NotifyHelper.SetMessage("Locations saved successfully for article '" + newArticle.Title + "'", "info");
            Response.Redirect(Navigation.GetArticleEditUrl(_articleId, false));
        }

        /// <summary>
        /// Handles the Click event of the btnCancel control. Redirects to the article edit page.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The instance containing the event data.</param>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            Response.Redirect(Navigation.GetArticleEditUrl(_articleId, false));
        }

        #endregion

    }
}
