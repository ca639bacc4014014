/*
 * Admin page for deleting a site. On the first request it fills a dropdown with the sites the
 * current admin may manage, grouped under site-type headings. A client-side script asks for
 * confirmation before the Delete button posts back. The click handler runs a SiteDeleteTransaction
 * for the chosen site id and then redirects. If the deleted site was the admin context's current
 * site, that context is cleared first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;

using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Core.Transactions;
using EvlaRix.Helpers;
using System.Globalization;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;

namespace EvlaRix.Platform.Site
{
    /// <summary>
    /// Summary description for DeleteSite
    /// </summary>
    public class DeleteSite : PageBase
    {
        #region Private Variables
        /// <summary>
        /// Supplies both the site list and the site-type list that the dropdown is built from.
        /// </summary>
        private SiteService _siteService = ServiceFactory.CreateService<SiteService>();
        #endregion

        #region Protected Controls
        protected DropDownList ddlSite;
        protected Button btnDelete;
        #endregion

        #region Protected Properties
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
                return AdminOperation.Delete;
            }
        }
        #endregion

        #region Event Handlers
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            Title = "Delete Site";

            // The dropdown builder appends items without clearing the list, so it only runs on the
            // first request.
            if (!IsPostBack)
            {
                LoadSites();
            }
            // Registered on every request because the button's OnClientClick calls deleteSite.
            RegisterClientScript();

            btnDelete.OnClientClick = "return deleteSite()";
        }

        private void RegisterClientScript()
        {
            // Reads the selected option's value. A value of -1 shows an alert and cancels the
            // postback; any other value lets the confirm dialog decide whether the postback
            // happens.
            string script = "<script>"
                            + "function deleteSite(){var ddlId = $get('" + ddlSite.ClientID + "');var selectedvalue = ddlId.options[ddlId.selectedIndex].value;if(selectedvalue == -1){alert('Select a site to delete.'); return false;}else {return confirm('Are you sure to delete this site completely?');}}"
                            + "</script>";
            Page.ClientScript.RegisterStartupScript(typeof(System.Web.UI.Page), "DeleteSite", script);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

        }

        protected void btnDelete_Click(object sender, EventArgs e)
        {
            // Parsed with the invariant culture, matching how the item values are written when the
            // list is built.
            int siteId = int.Parse(ddlSite.SelectedValue, CultureInfo.InvariantCulture);
            // The name is captured before the transaction runs so the message can still use it
            // afterwards.
            string selectedSiteName = ddlSite.SelectedItem.Text;

            // Repeats the client-side -1 check on the server.
            if (siteId != -1)
            {
                SiteDeleteTransaction tx = new SiteDeleteTransaction();
                tx.SiteId = int.Parse(ddlSite.SelectedValue, CultureInfo.InvariantCulture);
                tx.Execute();
                LoadSites();
                NotifyHelper.SetMessage("Site " + selectedSiteName + " deleted.", "ok");
                RedirectPage(siteId);
            }
        }
        #endregion

        #region Manage Site

        #region Private Methods
        private void LoadSites()
        {
            PopulateSiteDropDownListControl();
        }

        private void PopulateSiteDropDownListControl()
        {
            // HtmlDecode turns the four &nbsp; entities into non-breaking space characters, which
            // indent site names under their type heading.
            string spacer = Server.HtmlDecode("&nbsp;&nbsp;&nbsp;&nbsp;");

            SiteCollection sites = _siteService.GetSiteList();
            SiteTypeCollection siteTypes = _siteService.GetSiteTypeList();


            foreach (SiteType siteType in siteTypes)
            {
                IEnumerable<VerticalPlatform.Core.Data.Entities.Site> filterSites = sites.Where(s => s.SiteTypeId == siteType.Id);

                if (filterSites.Count() > 0)
                {
                    // The heading is disabled and has an empty value, so it groups the sites that
                    // follow it.
                    ListItem item = new ListItem(siteType.SiteTypeName, string.Empty);
                    item.Attributes.Add("disabled", "disabled");
                    ddlSite.Items.Add(item);

                    bool isSiteTypeAdded = false;
                    foreach (VerticalPlatform.Core.Data.Entities.Site site in filterSites)
                    {
                        if (AdminContext.IsSuperUser || AdminContext.HasSiteRole(site.Id))
                        {
                            ddlSite.Items.Add(new ListItem(spacer + site.Name, site.Id.ToString(CultureInfo.InvariantCulture)));
                            isSiteTypeAdded = true;
                        }
                    }
                    // A heading is removed if the user may manage none of its sites. For example,
                    // a type with three sites and no matching role leaves no heading at all.
                    if (isSiteTypeAdded == false)
                    { ddlSite.Items.Remove(item); }
                }
            }
        }

        private void RedirectPage(int selectedSiteId)
        {
            string url = string.Empty;
            // Deleting the site the admin is currently working in clears that context and sends
            // them to the add-site page. Otherwise they return to this page with a freshly built
            // list.
            if (AdminContext.Current.Site != null && selectedSiteId == AdminContext.Current.Site.Id)
            {
                AdminContext.Current.Site = null;
                url = Navigation.GetAddSitePageUrl(0);
            }
            else
            {
                url = Navigation.GetDeleteSitePageUrl();
            }
            Response.Redirect(url);
        }
        #endregion
        #endregion
    }
}
