/*
 * Serves the admin page-design screen for one page, identified by the pid query value. On the
 * first request OnInit fills the back link and the title label. On every request, postbacks
 * included, OnPreRender hands the page id and template type to client script through a startup
 * script block.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Admin.Web;
using System.Globalization;

namespace EvlaRix.Platform
{
    public class PageDesigner : PageBase
    {
        PageService _pageService = ServiceFactory.CreateService<PageService>();
        protected ScriptManagerProxy ScriptManagerProxy;
        protected Label lblTitle;
        protected HyperLink lnkBack;

        protected override AdminSubsystem Subsystem
        {
            get
            {
                return AdminSubsystem.Pages;
            }
        }

        protected override AdminOperation Operation
        {
            get
            {
                return AdminOperation.View;
            }
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // Done only on the first request, so postbacks do not look the page up again.
            if (!IsPostBack)
            {
                this.SetBackLinkUrl();
                SetPageTitile();
            }
        }

        private void SetPageTitile()
        {
            string pageId = Request.QueryString["pid"];
            int pId = 0;
            // A missing or non-numeric pid leaves the title label unchanged; for a page titled
            // Home the label reads Design - Home Page.
            if (int.TryParse(pageId, out pId))
            {
                VerticalPlatform.Core.Data.Entities.Page page = this._pageService.GetPage(pId);
                this.lblTitle.Text = "Design - " + page.Title + " Page";
            }
        }

        /// <summary>
        /// Set back link url.
        /// </summary>
        private void SetBackLinkUrl()
        {
            bool isRegistrationPage = false;
            // Any non-empty iap value, whatever it holds, makes the back link point to the
            // registration page view.
            if (!string.IsNullOrEmpty(Request.QueryString["iap"]))
            {
                isRegistrationPage = true;
            }

            string id = Request.QueryString["pid"];
            int pageId = 0;
            int parsedId = 0;
            // A missing or unparsable pid falls back to 0, so the back link is still built.
            if (!string.IsNullOrEmpty(id) && int.TryParse(id, out parsedId))
            {
                pageId = parsedId;
            }

            this.lnkBack.NavigateUrl = Navigation.GetPageUrl(isRegistrationPage, pageId);
        }
        /// <summary>
        /// On pre-render
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            string id = Request.QueryString["pid"];
            int pageId = 0;
            int parsedId = 0;
            if (!string.IsNullOrEmpty(id) && int.TryParse(id, out parsedId))
            {
                pageId = parsedId;
            }

            // Template type defaults to 1 when tt is absent; a tt that is present but not an
            // integer makes int.Parse throw a FormatException.
            int templateType = 1;
            if (!string.IsNullOrEmpty(Request.QueryString["tt"]))
            {
                templateType = int.Parse(Request.QueryString["tt"], CultureInfo.InvariantCulture);
            }


            // The key check keeps the block from being emitted twice in one response; with pid=42
            // and no tt the script sets PageId to 42 and TemplateType to 1.
            if (!this.Page.ClientScript.IsStartupScriptRegistered("SetClientIds"))
            {
                
                string script = "<script>VP.Pages.Designer.PageId = " + pageId.ToString() + ";VP.Pages.Designer.TemplateType = " + templateType.ToString() + ";</script>";
                this.Page.ClientScript.RegisterStartupScript(typeof(string), "SetClientIds", script);
            }
        }

    }
}
