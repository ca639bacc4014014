/*
 * Admin page that shows one of two article list user controls inside a tab placeholder and keeps
 * the selected tab in view state across postbacks. On each load it marks the matching tab button
 * and loads the control for the stored tab. Clicking a tab validates and saves the current
 * control, then swaps in the chosen one. A query flag "iat" set to "true" hides the menu, retitles
 * the page and forces the active-articles tab.
 */
using System;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Entities;

namespace EvlaRix.ModuleAdmin.Articles
{
    public partial class ArticleList : PageBase
    {
        /// <summary>
        /// These numbers are the values parsed from the tab buttons' CommandArgument and matched by
        /// both switch statements.
        /// </summary>
        private const int ActiveArticleTabIndex = 1;
        private const int ArchivedArticleTabIndex = 2;

        private const string TabControlViewStateKey = "EvlaRix.ModuleAdmin.Articles.ArticleList.TabControl";
        /// <summary>
        /// Holds the control loaded for the current tab; OnLoad sets it, so lbtnTab_Click, which
        /// runs later in the same postback, can validate and save it.
        /// </summary>
        private ControlBase _controlBase = null;
        private int TabControlValue
        {
            get
            {
                // Falls back to the active-articles tab when view state holds no value, as on a
                // first request.
                int activeTab = ArticleList.ActiveArticleTabIndex;
                if (ViewState[ArticleList.TabControlViewStateKey] != null)
                {
                    activeTab = Convert.ToInt32(ViewState[ArticleList.TabControlViewStateKey], CultureInfo.InvariantCulture);
                }
                return activeTab;
            }
            set
            {
                ViewState[ArticleList.TabControlViewStateKey] = value;
            }
        }
        protected override AdminSubsystem Subsystem => AdminSubsystem.Rich;
        protected override AdminOperation Operation => AdminOperation.View;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            Title = "Article List";
            if (!string.IsNullOrEmpty(Request.QueryString["iat"]))
            {
                // The check ignores case, so "TRUE" also matches; any other value leaves the menu
                // and the stored tab as they are.
                if (Request.QueryString["iat"].ToLowerInvariant() == "true")
                {
                    divMenue.Disabled = true;
                    divMenue.Visible = false;
                    Title = "Article Template List";
                    this.TabControlValue = ArticleList.ActiveArticleTabIndex;
                }
            }

            SetActiveTab(TabControlValue);
            LoadArticleListTabControls(TabControlValue);
        }

        protected void lbtnTab_Click(object sender, EventArgs e)
        {
            // If validation fails, nothing is saved and the current tab stays on screen.
            if (this._controlBase.Validate())
            {
                this._controlBase.Save();
                LinkButton lnkBtn = sender as LinkButton;
                if (lnkBtn != null)
                {
                    int selectedValue;
                    // A non-numeric argument leaves the tab unchanged.
                    if (int.TryParse(lnkBtn.CommandArgument, out selectedValue))
                    {
                        SetActiveTab(selectedValue);
                        LoadArticleListTabControls(selectedValue);
                    }
                }
            }
        }

        private void LoadArticleListTabControls(int selectedValue)
        {
            cphArticlesControl.Controls.Clear();
            switch (selectedValue)
            {
                case ArticleList.ActiveArticleTabIndex:
                    ArchivedArticleList.HasSearched = false;
                    _controlBase = Page.LoadControl("~/ModuleAdmin/Article/ActiveArticleList.ascx") as ControlBase;
                    break;
                case ArticleList.ArchivedArticleTabIndex:
                    _controlBase = Page.LoadControl("~/ModuleAdmin/Article/ArchivedArticleList.ascx") as ControlBase;
                    break;
            }

            // Storing the tab here makes the next postback's OnLoad rebuild this same tab.
            this.TabControlValue = selectedValue;
            // A fixed ID keeps the loaded control's naming stable between postbacks, so its view
            // state and posted values line up.
            _controlBase.ID = "articleListTab";
            cphArticlesControl.Controls.Add(_controlBase);
        }

        private void SetActiveTab(int selectedValue)
        {
            string cssClass = "vendor_tab_button";
            string activeClass = cssClass + " active";

            // Both buttons are reset first so that only the selected one ends up with the "
            // active" class.
            lbtnActiveArticles.CssClass = cssClass;
            lbtnArchivedArticles.CssClass = cssClass;

            switch (selectedValue)
            {
                case ArticleList.ActiveArticleTabIndex:
                    lbtnActiveArticles.CssClass = activeClass;
                    break;
                case ArticleList.ArchivedArticleTabIndex:
                    lbtnArchivedArticles.CssClass = activeClass;
                    break;
            }
        }
    }
}
