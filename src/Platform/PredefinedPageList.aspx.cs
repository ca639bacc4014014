/*
 * Shows the predefined pages in gvPage and gives each row two popup links that carry the page's id
 * as "ppid". One link opens the PredefinedPage editor and the other opens that page's
 * DefaultModuleList. The grid is rebound on every load. The lnkAdd link opens the same
 * PredefinedPage popup without an id.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;

namespace EvlaRix.Platform
{
    public partial class PredefinedPageList : PageBase
    {
        private PageService _pageService = ServiceFactory.CreateService<PageService>();
                
        protected override AdminSubsystem Subsystem
        {
            get
            {
                return AdminSubsystem.Dashboard;
            }
        }

        protected override AdminOperation Operation
        {
            get
            {
                return AdminOperation.Read;
            }
        }

        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);

            Title = "Page List";

            ShowPredefinedPages();

            lnkAdd.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.PredefinedPage, null);
        }

        private void ShowPredefinedPages()
        {
            var predefinedPages = _pageService.GetPredefinedPageList();

            gvPage.DataSource = predefinedPages;
            gvPage.DataBind();
        }
                
        protected void gvPage_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            var page = e.Row.DataItem as VerticalPlatform.Core.Data.Entities.PredefinedPage;
            // Header and footer rows have no PredefinedPage data item, so the "as" cast yields
            // null and those rows are skipped.
            if (page != null)
            {
                // One query-string dictionary is shared by both links, so they always carry the
                // same value: page id 12 puts ppid=12 on the edit link and on the default-modules
                // link.
                var qsList = new Dictionary<string, string> 
                {
                    { "ppid", page.Id.ToString(CultureInfo.InvariantCulture) },
                };
                            
                var lnkPredefinedPage = e.Row.FindControl("lnkEdit") as HyperLink;
                if (lnkPredefinedPage != null)
                {
                    lnkPredefinedPage.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.PredefinedPage, qsList);
                }

                var lnkDefaultModules = e.Row.FindControl("lnkDefaultModules") as HyperLink;
                if (lnkDefaultModules != null)
                {
                    lnkDefaultModules.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.DefaultModuleList, qsList);
                }

            }
        }
    }
}
