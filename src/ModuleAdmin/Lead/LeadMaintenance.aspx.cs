/*
 * Lists the site's leads in Active, Verified or Conflict status, 20 per page, filtered by lead id,
 * product id, a date range and an optional vid query value, and lets an administrator verify,
 * delete or send them. OnLoad reads the site's LeadDeployment parameter on every request, and when
 * it is "False" it disables sending and sets _isLeadDeploymentDisabled, which BindDataToGrid
 * consults later in the same request. BindDataToGrid is the single refresh path: it turns the
 * ViewState-backed page number into a row range, queries the service, sets button and pager state
 * and binds the grid, whose DataBound handler fills each row. Verify, delete, filter, reset and
 * paging rebind afterwards, and sending rebinds when leads were selected. Bulk send collects the
 * checked lead ids, ensures a Temp folder exists and passes both to LeadDeploymentManager, per
 * vendor when vid is present.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Util;
using System.IO;
using System.Text;
using System.Globalization;
using VerticalPlatform.Core.Data.Entities.Parameters;
using EvlaRix.Helpers;

namespace EvlaRix.ModuleAdmin.Lead
{
    public partial class LeadMaintenance : PageBase
    {
        protected override AdminSubsystem Subsystem
        {
            get
            {
                return AdminSubsystem.Lead;
            }
        }
        protected override AdminOperation Operation
        {
            get
            {
                return AdminOperation.Maintain;
            }
        }

        /// <summary>
        /// One service instance per page object, shared by loading, verifying and deleting.
        /// </summary>
        LeadService _leadService = ServiceFactory.CreateService<LeadService>();
        private const int PageSize = 20;
        /// <summary>
        /// Only OnLoad sets this, before BindDataToGrid runs on the same request; on every new
        /// request it starts out false.
        /// </summary>
        private bool _isLeadDeploymentDisabled = false;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);            
            pgLead.RecordsPerPage = PageSize;
            Title = "Lead Maintenance";

            SiteService siteService = ServiceFactory.CreateService<SiteService>();
            // A missing parameter leaves deployment enabled; only the exact, case-sensitive string
            // "False" disables it.
            SiteParameter leadDeploymentSiteParameter = siteService.GetSiteParameter(this.SiteId, ParameterType.LeadDeployment);
            if (leadDeploymentSiteParameter != null && leadDeploymentSiteParameter.ParameterValue == "False") 
            {
                btnSendBottom.Enabled = false;
                btnSendTop.Enabled = false;
                NotifyHelper.SetMessage("Lead deployment disabled for this site.", "info");
                _isLeadDeploymentDisabled = true;
            }
            else
            {
                // Clears any earlier notice so a stale "disabled" message does not linger once the
                // parameter allows deployment.
                NotifyHelper.ClearMessage();
            }

            // On postbacks the grid is rebuilt by the event handlers, each of which calls
            // BindDataToGrid after changing data or paging.
            if (!IsPostBack)
                BindDataToGrid();
        }

        #region Data Loading

        /// <summary>
        /// Kept in ViewState so the current page survives postbacks; a missing or empty entry means
        /// page 1.
        /// </summary>
        private int PageIndex
        {
            get
            {
                if ((this.ViewState["PageIndex"] != null) && !string.IsNullOrEmpty(this.ViewState["PageIndex"].ToString()))
                    return System.Convert.ToInt32(ViewState["PageIndex"], CultureInfo.InvariantCulture);
                return 1;
            }
            set
            {
                this.ViewState["PageIndex"] = value;
            }
        }

        private void BindDataToGrid()
        {
            // The range is 1-based and inclusive, e.g. page 3 gives rows 41 to 60.
            int startIndex = (PageIndex - 1) * PageSize + 1;
            int endIndex = PageIndex * PageSize;
            LeadDeployInformationCollection leadCollection = GetLeadCollection(startIndex, endIndex);
            // A null result leaves the grid, pager and buttons as they were.
            if (leadCollection == null)
                return;

            // An empty page has nothing to select, so both bulk actions are switched off at top
            // and bottom.
            if (leadCollection.Count == 0)
            {
                btnSendTop.Enabled = false;
                btnSendBottom.Enabled = false;
                btnDeleteTop.Enabled = false;
                btnDeleteBottom.Enabled = false;
            }
            else
            {
                // Send is re-enabled only when OnLoad found deployment allowed, so an empty page
                // followed by a full one cannot override the site setting.
                if (!_isLeadDeploymentDisabled)
                {
                    btnSendTop.Enabled = true;
                    btnSendBottom.Enabled = true;
                }
                btnDeleteTop.Enabled = true;
                btnDeleteBottom.Enabled = true;

            }
            // TotalCount is the count across all pages, which the pager needs to draw its page
            // links.
            pgLead.TotalRecords = leadCollection.TotalCount.Value;
            pgLead.CreatePager();

            gvLeads.DataSource = leadCollection;
            gvLeads.DataBind();
            
        }

        /// <summary>
        /// The leads of the site (of the vendor vid, when given) to verify, send or delete: those of the filters, from startIndex to endIndex.
        /// </summary>
        private LeadDeployInformationCollection GetLeadCollection(int startIndex, int endIndex)
        {
            int leadId, productId, vendorId;
            DateTime startDate, endDate;
            // A blank or unparseable text box is passed as null instead of throwing; a missing or
            // non-numeric vid is passed as -1, and dates are read in the current culture.
            return _leadService.GetFilteredLeadsWithPageList(
                int.TryParse(txtLeadId.Text, out leadId) ? (int?)leadId : null,
                int.TryParse(Request.QueryString["vid"], out vendorId) ? vendorId : -1,
                null,
                null,
                int.TryParse(txtleadProductId.Text, out productId) ? (int?)productId : null,
                DateTime.TryParse(txtStartDate.Text, CultureInfo.CurrentCulture, DateTimeStyles.None, out startDate) ? (DateTime?)startDate : null,
                DateTime.TryParse(txtEndDate.Text, CultureInfo.CurrentCulture, DateTimeStyles.None, out endDate) ? (DateTime?)endDate : null,
                new[] { LeadStatus.Active, LeadStatus.Verified, LeadStatus.Conflict },
                startIndex,
                endIndex);
        }

        /// <summary>
        /// Fills each row from the matching collection item by position, so row index i must
        /// correspond to leads[i]; DataSource is only set during BindDataToGrid on the same
        /// request.
        /// </summary>
        protected void gvLeads_DataBound(object sender, EventArgs e)
        {
            LeadDeployInformationCollection leads = gvLeads.DataSource as LeadDeployInformationCollection;
            for (int index = 0; index < leads.Count; index++)
            {
                Label lblLeadId = gvLeads.Rows[index].Cells[1].FindControl("lblLeadId") as Label;
                if (lblLeadId != null)
                {
                    lblLeadId.Text = leads[index].Lead.Id.ToString(CultureInfo.CurrentCulture);
                }

                Label lblCreated = gvLeads.Rows[index].Cells[2].FindControl("lblCreated") as Label;
                if (lblCreated != null)
                {
                    lblCreated.Text = leads[index].Lead.Created.ToShortDateString();
                }

                if (leads[index].Product != null)
                {
                    Label lblProductName = gvLeads.Rows[index].Cells[3].FindControl("lblProductName") as Label;
                    if (lblProductName != null)
                    {
                        lblProductName.Text = leads[index].Product.Name;
                    }
                }

                if (leads[index].Profile != null)
                {
                    Label lblUserName = gvLeads.Rows[index].Cells[4].FindControl("lblUserName") as Label;
                    if (lblUserName != null)
                    {
                        lblUserName.Text = leads[index].Profile.GetName();
                    }

                    Label lblAddress = gvLeads.Rows[index].Cells[5].FindControl("lblAddress") as Label;
                    if (lblAddress != null)
                    {
                        lblAddress.Text = leads[index].Profile.GetAddress();
                    }

                    Label lblPhone = gvLeads.Rows[index].Cells[6].FindControl("lblPhone") as Label;
                    if (lblPhone != null)
                    {
                        lblPhone.Text = leads[index].Profile.PhoneNumber;
                    }

                }

                if (leads[index].User != null)
                {
                    Label lblEmail = gvLeads.Rows[index].Cells[7].FindControl("lblEmail") as Label;
                    if (lblEmail != null)
                    {
                        lblEmail.Text = leads[index].User.Email;
                    }
                }

                LinkButton lbtnVerify = gvLeads.Rows[index].FindControl("lbtnVerify") as LinkButton;
                if (lbtnVerify != null)
                {
                    // Only Active leads can be verified; their selection box is disabled, so bulk
                    // send can pick only Verified or Conflict leads.
                    if (leads[index].Lead.LeadStatus != LeadStatus.Active)
                    {
                        lbtnVerify.Enabled = false;
                    }
                    else
                    {
                        lbtnVerify.Enabled = true;
                        lbtnVerify.CommandArgument = leads[index].Lead.Id.ToString(CultureInfo.InvariantCulture);
                        CheckBox chk = gvLeads.Rows[index].FindControl("chkSelect") as CheckBox;
                        if (chk != null)
                        {
                            chk.Enabled = false;
                        }
                    }
                }

                LinkButton lbtnDelete = gvLeads.Rows[index].FindControl("lbtnDelete") as LinkButton;
                if (lbtnDelete != null)
                {
                    // Row-level delete is offered for Active and Conflict leads only, behind a
                    // browser confirm dialog; Verified leads stay undeletable here.
                    if ((leads[index].Lead.LeadStatus == LeadStatus.Active) || (leads[index].Lead.LeadStatus == LeadStatus.Conflict))
                    {
                        lbtnDelete.Enabled = true;
                        lbtnDelete.OnClientClick = "return confirm('Are you sure to delete lead?');";
                        lbtnDelete.CommandArgument = leads[index].Lead.Id.ToString(CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        lbtnDelete.Enabled = false;
                    }
                }
            }
        }
        #endregion
        #region Methods for bulk send and delete

        /// <summary>
        /// Top and bottom buttons share the same send and delete logic.
        /// </summary>
        protected void btnSendTop_Click(object sender, EventArgs e)
        {
            SendLeads();
        }

        protected void btnDeleteTop_Click(object sender, EventArgs e)
        {
            DeleteLeads();
        }

        protected void btnSendBottom_Click(object sender, EventArgs e)
        {
            SendLeads();
        }

        protected void btnDeleteBottom_Click(object sender, EventArgs e)
        {
            DeleteLeads();
        }

        /// <summary>
        /// Reads ids back from the lblLeadId labels of checked rows, whose text persists across the
        /// postback, for the deployment manager's list overload.
        /// </summary>
        private List<int> GetSelectedLeadsList()
        {
            List<int> selectedLeads = new List<int>();

            foreach (GridViewRow row in gvLeads.Rows)
            {
                CheckBox chkSelect = row.Cells[0].FindControl("chkSelect") as CheckBox;
                if (chkSelect != null)
                {
                    if (chkSelect.Checked)
                    {
                        Label lblLeadId = row.FindControl("lblLeadId") as Label;
                        if (lblHeader != null)
                        {
                            selectedLeads.Add(int.Parse(lblLeadId.Text, CultureInfo.InvariantCulture));
                        }
                    }
                }
            }
            return selectedLeads;
        }

        /// <summary>
        /// Builds a comma-separated id string, e.g. checked leads 5 and 9 give "5,9", for
        /// UpdateLeadList.
        /// </summary>
        private string GetSelectedLeads()
        {
            string selectedLeads = string.Empty;

            foreach (GridViewRow row in gvLeads.Rows)
            {
                CheckBox chkSelect = row.Cells[0].FindControl("chkSelect") as CheckBox;
                if (chkSelect != null)
                {
                    if (chkSelect.Checked)
                    {
                        if (string.IsNullOrEmpty(selectedLeads) == false)
                        {
                            selectedLeads += ",";
                        }

                        Label lblLeadId = row.FindControl("lblLeadId") as Label;

                        if (lblHeader != null)
                        {
                            selectedLeads += lblLeadId.Text;
                        }
                    }
                }
            }

            return selectedLeads;
        }

        /// <summary>
        /// Marks the checked leads with Deleted status, then rebinds even when none were checked.
        /// </summary>
        private void DeleteLeads()
        {
            string selectedLeads = GetSelectedLeads();
            if (string.IsNullOrEmpty(selectedLeads) == false)
            {
                _leadService.UpdateLeadList(GetSelectedLeads(), LeadStatus.Deleted);
            }
            BindDataToGrid();
        }
        #endregion

        /// <summary>
        /// Returns the Temp folder under this module, creating it when absent.
        /// </summary>
        private string GetLeadSavePath()
        {
            string leadSavePath = Server.MapPath("~/ModuleAdmin/Lead/Temp");
            StringBuilder errorCatcher = new StringBuilder();

            // An existing folder skips creation, so errorCatcher stays empty and the path is
            // returned directly.
            if (Directory.Exists(leadSavePath) == false)
            {
                try
                {
                    Directory.CreateDirectory(leadSavePath);
                }
                catch (IOException)
                {
                    errorCatcher.Append("Lead save directory creation failed due to IO exception. Path : " + leadSavePath);
                }
                catch (UnauthorizedAccessException)
                {
                    errorCatcher.Append("Lead save directory creation failed due to lack of required permission. Path : " + leadSavePath);
                }
                catch (ArgumentException)
                {
                    errorCatcher.Append("Lead save directory creation failed due to invalid arguments. Path : " + leadSavePath);

                }
                catch (NotSupportedException)
                {
                    errorCatcher.Append("Lead save directory creation failed due to not supported naming convention. Path : " + leadSavePath);
                }
            }
            // Each creation failure becomes one WebException, which SendLeads catches and shows as
            // an error notice.
            if (errorCatcher.Length > 0)
            {
                throw new WebException(errorCatcher.ToString());
            }

            return leadSavePath;
        }

        /// <summary>
        /// Bulk deployment of the checked leads.
        /// </summary>
        private void SendLeads()
        {
            // The site parameter is checked again at click time instead of relying on the button
            // state set in OnLoad.
            if (IsLeadDeploymentEnabled(this.SiteId))
            {
                List<int> selectedLeads = GetSelectedLeadsList();

                if (selectedLeads.Count > 0)
                {
                    try
                    {
                        string saveLeadDirPath = GetLeadSavePath();
                        LeadDeploymentManager lead = new LeadDeploymentManager(SiteId);
                        // Without vid the leads are deployed by the site-wide overload; with it,
                        // the vid is parsed with the invariant culture and passed to the vendor
                        // overload.
                        if (string.IsNullOrEmpty(Request.QueryString["vid"]))
                        {
                            if (lead.Deploy(selectedLeads, saveLeadDirPath))
                                NotifyHelper.SetMessage("Lead Submission Successful.", "ok");
                            else
                                NotifyHelper.SetMessage("Lead submission failed. Check the log file for more information.", "error");
                        }
                        else
                        {
                            if (lead.Deploy(int.Parse(Request.QueryString["vid"], CultureInfo.InvariantCulture), selectedLeads, saveLeadDirPath))
                                NotifyHelper.SetMessage("Lead Submission Successful.","ok");
                            else
                                NotifyHelper.SetMessage("Lead submission failed. Check the log file for more information.", "error");
                        }
                    }
                    catch (WebException ex)
                    {
                        // Only WebException is caught here, which covers a failure to prepare the
                        // save folder.
                        NotifyHelper.SetMessage("Lead submission failed. " + ex.Message, "error");
                    }
                    // Rebinds so the grid shows the current data after the deployment attempt.
                    BindDataToGrid();
                }
            }
        }

        #region LeadVerification

        /// <summary>
        /// Verify and DeleteLead carry the lead id in CommandArgument, set during DataBound.
        /// </summary>
        protected void gvLeads_RowCommand(object sender, CommandEventArgs e)
        {
            if (e.CommandName == "Verify")
            {
                int id = int.Parse(e.CommandArgument.ToString(), CultureInfo.InvariantCulture);
                VerticalPlatform.Core.Data.Entities.Lead lead = _leadService.GetLead(id);
                // Verification loads the lead, changes only its status to Verified and saves it
                // back.
                lead.LeadStatus = LeadStatus.Verified;
                _leadService.SaveLead(lead);
                BindDataToGrid();
            }

            if (e.CommandName == "DeleteLead")
            {
                // Single-row delete reuses the list update with a one-id string such as "7".
                _leadService.UpdateLeadList(e.CommandArgument.ToString(), LeadStatus.Deleted);
                BindDataToGrid();
            }
        }
        #endregion

        #region Paging
        /// <summary>
        /// Copies the pager's chosen page into ViewState before rebinding, so later postbacks stay
        /// on that page.
        /// </summary>
        protected void pgLead_PageIndexClick()
        {
            PageIndex = pgLead.CurrentPageNumber;
            BindDataToGrid();
        }
        #endregion


        /// <summary>
        /// This method checks whether lead deployment parameter for the site is enabled or disabled
        /// </summary>
        private bool IsLeadDeploymentEnabled(int siteId)
        {
            // Defaults to enabled; the check is the same as in OnLoad, but this version also posts
            // a notice when disabled.
            bool isLeadDeploymentEnabled = true;
            SiteService siteService = ServiceFactory.CreateService<SiteService>();
            SiteParameter leadDeploymentSiteParameter = siteService.GetSiteParameter(siteId, ParameterType.LeadDeployment);
            if (leadDeploymentSiteParameter != null && leadDeploymentSiteParameter.ParameterValue == "False")
            {
                NotifyHelper.SetMessage("Lead deployment disabled for site.", "info");
                isLeadDeploymentEnabled = false;
            }
            return isLeadDeploymentEnabled;
        }
        /// <summary>
        /// Filters are read from the text boxes inside GetLeadCollection; the page resets to 1
        /// because a new filter can leave fewer pages.
        /// </summary>
        protected void btnfilter_Click(object sender, EventArgs e)
        {
            PageIndex = 1;
            pgLead.CurrentPageNumber = PageIndex;
            BindDataToGrid();
        }

        /// <summary>
        /// Clearing all four boxes makes every filter null again, and the view returns to page 1.
        /// </summary>
        protected void btnReset_Click(object sender, EventArgs e)
        {
            txtLeadId.Text = string.Empty;
            txtStartDate.Text = string.Empty;
            txtEndDate.Text = string.Empty;
            txtleadProductId.Text = string.Empty;

            PageIndex = 1;
            pgLead.CurrentPageNumber = PageIndex;
            BindDataToGrid();
        }
    }
}
