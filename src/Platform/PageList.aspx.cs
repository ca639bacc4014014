/*
 * Site page list whose edit and delete buttons act on the page id held in the hidden field
 * hdnPageId. On first load both buttons start disabled and the clone link is pointed at the
 * ClonePage popup. Edit redirects to the page editor for that id. Delete removes the page and its
 * child pages for the current site and reports the outcome as a notification. The two add buttons
 * redirect to the editor with id 0.
 */
using System;
using System.Globalization;
using System.Web.UI;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;

namespace EvlaRix.Platform
{
    public partial class PageList : PageBase
    {
        private readonly PageService _pageService = ServiceFactory.CreateService<PageService>();

        protected override AdminSubsystem Subsystem
        {
            get
            {
                return AdminSubsystem.Sites;
            }
        }

        protected override AdminOperation Operation
        {
            get
            {
                return AdminOperation.Edit;
            }
        }

        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);

            Title = "Site Pages";

            // Set only on the first request, so later postbacks keep the button state and link URL
            // carried in view state.
            if (!IsPostBack)
            {
                btnEdit.Enabled = false;
                btnDelete.Enabled = false;
                cloneButton.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.ClonePage, null);
            }
        }

        protected void btnEdit_Click(object sender, EventArgs e)
        {
            if (!String.IsNullOrEmpty(hdnPageId.Value))
            {
                // An empty hidden value makes the click do nothing; otherwise the id is parsed
                // with invariant culture and passed to the editor URL with the flag set to true.
                var pageId = int.Parse(hdnPageId.Value, CultureInfo.InvariantCulture);
                var url = Navigation.GetPageUrl(true, pageId);
                Response.Redirect(url);
            }
        }

        protected void btnDelete_Click(object sender, EventArgs e)
        {
            if (!String.IsNullOrEmpty(hdnPageId.Value))
            {
                var pageId = int.Parse(hdnPageId.Value, CultureInfo.InvariantCulture);
                var page = _pageService.GetPage(pageId);
                if (page != null)
                {
                    // A page tied to a predefined page is refused with an info message before any
                    // delete is attempted. An id with no matching page produces no message at all.
                    if (page.PredefinedPageId.HasValue)
                    {
                        NotifyHelper.SetMessage("This is a system file. Cannot delete this page.", "info");
                        return;
                    }
                    
                    try
                    {
                        // Deletes the page together with its children for the current SiteId. A
                        // ConstraintException from the service becomes an error message instead of
                        // leaving the handler.
                        _pageService.DeletePageWithChildrenList(pageId, SiteId);
                        NotifyHelper.SetMessage("Page deleted successfully.", "ok");
                    }
                    catch (ConstraintException)
                    {
                        NotifyHelper.SetMessage("This page has associated with a article type, page type or other content type. Please remove the associations and try again later.", "error");
                    }
                }
            }
        }

        protected void btnAddPage_Click(object sender, EventArgs e)
        {
            // Id 0 asks Navigation for the editor URL of a new page. This button passes true, as
            // edit does, while btnAddSpecificPage passes false.
            var url = Navigation.GetPageUrl(true, 0);
            Response.Redirect(url);
        }

        protected void btnAddSpecificPage_Click(object sender, EventArgs e)
        {
            var url = Navigation.GetPageUrl(false, 0);
            Response.Redirect(url);
        }
    }
}
