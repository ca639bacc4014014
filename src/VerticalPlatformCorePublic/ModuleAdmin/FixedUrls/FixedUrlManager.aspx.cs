/*
 * Provides an admin page that finds the fixed URL of one content item and links to its edit
 * dialogs. On the first request, OnInit fills the content-type list with three ContentType
 * members, using each member's numeric form as the item value. btnRetrieve_Click checks the typed
 * id, turns the selected value back into a ContentType, and asks FixedUrlService for the match. It
 * binds the result as a one-row grid, and each failure sets a message and clears the grid.
 * gvFixedUrl_RowDataBound then fills the row with the page name and two popup links that pass the
 * fixed URL id as "fuid", the parameter both dialogs in this folder read.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;

namespace EvlaRix.ModuleAdmin.FixedUrls
{
    public class FixedUrlManager : PageBase
    {
        #region Fields (6)

        protected DropDownList ddlContentType;
        protected TextBox txtContentId;
        protected Button btnRetrieve;
        protected GridView gvFixedUrl;
        private FixedUrlService _fixedUrlService = ServiceFactory.CreateService<FixedUrlService>();
        private PageService _pageService = ServiceFactory.CreateService<PageService>();

        #endregion Fields
        #region Properties (2)

        /// <summary>
        /// Tells PageBase which admin area this page belongs to. Operation below marks the page as
        /// a view.
        /// </summary>
        protected override AdminSubsystem Subsystem
        {
            get
            {
                return AdminSubsystem.FixedUrl;
            }
        }

        protected override AdminOperation Operation
        {
            get
            {
                return AdminOperation.View;
            }
        }

        #endregion Properties
        #region Methods (4)

        // Protected methods (3) 

        /// <summary>
        /// Handles the Click event of the btnRetrieve control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected void btnRetrieve_Click(object sender, EventArgs e)
        {
            // Gathers the results of both input checks, so the lookup runs only when the id is
            // present and numeric.
            bool hasError = false;
            int contentId = 0;
            // Both checks use the trimmed text, so " 42 " is accepted as 42.
            if (string.IsNullOrEmpty(txtContentId.Text.Trim()))
            {
                NotifyHelper.SetMessage("Please enter a content id.", "error");
                // Removing the grid's child controls keeps rows from an earlier lookup from
                // showing next to the error.
                gvFixedUrl.Controls.Clear();
                hasError = true;
            }
            else if (!int.TryParse(txtContentId.Text.Trim(), out contentId))
            {
                NotifyHelper.SetMessage("Please enter a valid content id.", "error");
                gvFixedUrl.Controls.Clear();
                hasError = true;
            }
            if (!hasError)
            {
                // SelectedValue holds the numeric string written by BindContentTypes. Parsing it
                // and casting it gives back the same ContentType member.
                FixedUrl fixedUrl = _fixedUrlService.GetFixedUrl((ContentType)int.Parse(ddlContentType.SelectedValue, CultureInfo.InvariantCulture), contentId);
                if (fixedUrl == null)
                {
                    NotifyHelper.SetMessage("Could not find a fixed url for the provided content type and content id.", "error");
                    gvFixedUrl.Controls.Clear();
                }
                else
                {
                    // The service returns a single FixedUrl for the pair, so it is wrapped in a
                    // one-item collection the grid can bind.
                    gvFixedUrl.DataSource = new FixedUrlCollection { fixedUrl };
                    gvFixedUrl.DataBind();
                }
            }
        }

        /// <summary>
        /// Handles the Init event of the Page control.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs"/> object that contains the event data.</param>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // The three items are added only on the first request, not again on each postback.
            if (!this.IsPostBack)
            {
                BindContentTypes();
            }
        }

        /// <summary>
        /// Handles the RowDataBound event of the gvFixedUrl control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Web.UI.WebControls.GridViewRowEventArgs"/> instance containing the event data.</param>
        protected void gvFixedUrl_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Only data rows carry a FixedUrl. For header and footer rows the cast gives null, so
            // they are skipped.
            FixedUrl fixedUrl = e.Row.DataItem as FixedUrl;
            if (fixedUrl != null)
            {
                Page page = _pageService.GetPage(fixedUrl.PageId);
                Label lblPageName = e.Row.FindControl("lblPageName") as Label;
                if (lblPageName != null)
                {
                    lblPageName.Text = page.Name;
                }
                // One dictionary serves both links, so the edit dialog and the settings dialog
                // receive the same "fuid".
                var parameters = new Dictionary<string, string>();
                parameters.Add("fuid", fixedUrl.Id.ToString(CultureInfo.InvariantCulture));
                HyperLink lnkEdit = e.Row.FindControl("lnkEdit") as HyperLink;
                if (lnkEdit != null)
                {
                    lnkEdit.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.FixedUrlControl, parameters);
                }
                HyperLink lnkSettings = e.Row.FindControl("lnkSettings") as HyperLink;
                if (lnkSettings != null)
                {
                    lnkSettings.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.FixedUrlSettingControl, parameters);
                }
            }
        }

        // Private methods (1) 

        private void BindContentTypes()
        {
            // ToString() gives the member name shown to the user. ToString("d") gives its integer
            // value as text, which btnRetrieve_Click parses back.
            ddlContentType.Items.Add(new ListItem(ContentType.Web.ToString(), ContentType.Web.ToString("d")));
            ddlContentType.Items.Add(new ListItem(ContentType.News.ToString(), ContentType.News.ToString("d")));
            ddlContentType.Items.Add(new ListItem(ContentType.Campaign.ToString(), ContentType.Campaign.ToString("d")));
        }

        #endregion Methods
    }
}
