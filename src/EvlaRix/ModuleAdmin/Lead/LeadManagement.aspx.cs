/*
 * Lists one vendor's leads in a paged grid, optionally narrowed to one action, and lets the user
 * search, verify and delete them; it also lists and deletes the vendor's contact emails. OnLoad
 * reads the vid and actid query values into fields and sets the header. It binds the email grid on
 * every request, but binds the lead grid only on the first request. After that, each button
 * handler sets _currentPageIndex and calls DisplayLeads. DisplayLeads reads the search panel, asks
 * LeadService for one row window and passes the total count to ShowPaging. ShowPaging stores the
 * page number in hdnCurrentPage and puts the target page numbers on the navigation buttons.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;

namespace EvlaRix.ModuleAdmin.Lead
{
    public partial class LeadManagement : PageBase
    {
        /// <summary>
        /// Rows per page. DisplayLeads uses it to size the row window, and ShowPaging uses it to
        /// count pages.
        /// </summary>
        private readonly int pageSize = 20;
        LeadService _leadService = ServiceFactory.CreateService<LeadService>();
        ContactService _contactService = ServiceFactory.CreateService<ContactService>();
        ProductService _productService = ServiceFactory.CreateService<ProductService>();
        /// <summary>
        /// Stays -1 when the query string has no vid, and is then passed unchanged to the email and
        /// lead service calls.
        /// </summary>
        int _vendorId = -1;
        /// <summary>
        /// -1 means no action filter, and DisplayLeads turns it into a null argument. It is set
        /// only when vid is also present.
        /// </summary>
        int _actionId = -1;
        /// <summary>
        /// A 1-based page number. A new page object is created for each request, so this starts at
        /// 1 on every postback. Handlers must set it from a button's CommandArgument or from
        /// hdnCurrentPage before calling DisplayLeads.
        /// </summary>
        int _currentPageIndex = 1;

        protected override AdminSubsystem Subsystem
        {
            get { return AdminSubsystem.Lead; }
        }

        protected override AdminOperation Operation
        {
            get { return AdminOperation.Manage; }
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Only assigned when a vid is given.
            Vendor vendor = null;
            if (!String.IsNullOrEmpty(Request.QueryString["vid"]))
            {
                // A vid that is not an integer makes int.Parse throw.
                _vendorId = int.Parse(Request.QueryString["vid"], System.Globalization.CultureInfo.InvariantCulture);
                vendor = this._productService.GetVendor(_vendorId);
                // With Name "North" and InternalName "N1", the header reads "North (N1)".
                if (!string.IsNullOrEmpty(vendor.InternalName))
                {
                    this.lblHeader.Text = vendor.Name + " (" + vendor.InternalName + ")";
                }
                else
                {
                    this.lblHeader.Text = vendor.Name;
                }

                // The actid value is only read inside the vid branch, so an action filter without
                // a vendor is ignored.
                if (!String.IsNullOrEmpty(Request.QueryString["actid"]))
                {
                    _actionId = int.Parse(Request.QueryString["actid"], System.Globalization.CultureInfo.InvariantCulture);
                    VerticalPlatform.Core.Data.Entities.Action action = _leadService.GetActionByActionId(_actionId);
                    // This replaces the vendor header set above, so the internal name is not shown
                    // in this form.
                    this.lblHeader.Text = string.Format("{0} Leads for {1}", action.Title, vendor.Name);
                    this.lbtnClose.Visible = true;
                    this.lbtnClose.PostBackUrl = Navigation.GetEditVendorPageUrl(_vendorId);
                }
                else
                {
                    this.lbtnClose.Visible = false;
                }
            }
            this.Title = "Lead Management";

            // Runs before the control event handlers, so the email grid is rebuilt from the
            // service on each request. The delete handler binds it again after removing an email.
            this.DisplayVendorEmails();

            // On postbacks the lead grid is rebound only by the handler that fired, which lets a
            // paging, search or command handler set the page first.
            if (!IsPostBack)
            {
                this.DisplayLeads();
            }
        }

        private void DisplayVendorEmails()
        {

            EmailCollection emails = _contactService.GetEmailCollection(ContactEntityType.Vendor, _vendorId);
            this.gvEmails.DataSource = emails;
            this.gvEmails.DataBind();
        }

        private void DisplayLeads() {

            // Stays empty with TotalCount 0 when validation fails, so the grid is cleared and
            // ShowPaging hides the paging panel.
            LeadDeployInformationCollection leadsCollection = new LeadDeployInformationCollection() { TotalCount = 0 };

            int? leadId;
            int? productId;
            DateTime? startDate;
            DateTime? endDate;
            LeadStatus[] leadStatus = null;

            int start = 1;

            if (this.ValidateAndReadSearchPanel(out leadId, out productId, out startDate, out endDate)) {
                // When checked, the query is limited to Created and Confirmed. Otherwise
                // leadStatus stays null.
                if (chkShowAll.Checked) {
                    leadStatus = new LeadStatus[] { LeadStatus.Created, LeadStatus.Confirmed };
                }
                // The row window is 1-based and inclusive. Page 3 gives start = 2 * 20 + 1 = 41
                // and end = 60.
                if (_currentPageIndex > 1) {
                        start = (_currentPageIndex - 1) * this.pageSize + 1;
                }

                int end = start + this.pageSize - 1;

                // The action filter becomes null when _actionId is -1. The fourth argument is 2
                // when a product id was entered and null otherwise.
                leadsCollection = _leadService.GetFilteredLeadsWithPageList(leadId, _vendorId, _actionId == -1 ? null : (int?)_actionId, productId == null ? null : (int?)2, productId, startDate, endDate, leadStatus, start, end);

            }

            this.ShowPaging(leadsCollection.TotalCount.Value);

            this.gvLeads.DataSource = leadsCollection;
            this.gvLeads.DataBind();
        }

        /// <summary>
        /// hdnEmailId is filled on the client by the delete link's onclick script, which is set in
        /// gvEmails_RowCreated. The server only sees which email to delete through this field.
        /// </summary>
        protected void gvEmails_RowCommand(object sender, CommandEventArgs e) {
            if (e.CommandName == "DeleteEmail") {
                int emailId = int.Parse(hdnEmailId.Value, System.Globalization.CultureInfo.InvariantCulture);
                _contactService.DeleteEmailInformation(emailId);
                this.DisplayVendorEmails();
            }
        }

        /// <summary>
        /// DataItem is only set while the grid is being data-bound. Rows rebuilt from view state on
        /// a postback therefore skip this block and keep the URLs and scripts from their last
        /// binding.
        /// </summary>
        protected void gvEmails_RowCreated(object sender, GridViewRowEventArgs e) {
            if (e.Row.RowType == DataControlRowType.DataRow) {
                Email email = e.Row.DataItem as Email;
                if (email != null) {
                    HyperLink editLink = e.Row.FindControl("lnkEdit") as HyperLink;
                    if (editLink != null) {
                        Dictionary<string, string> parameters = new Dictionary<string, string>();
                        // The edit popup receives the vendor id as vid and the email id as veid.
                        parameters.Add("vid", _vendorId.ToString(System.Globalization.CultureInfo.InvariantCulture));
                        parameters.Add("veid", email.Id.ToString(System.Globalization.CultureInfo.InvariantCulture));
                        editLink.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.VendorEmail, parameters);

                    }

                    LinkButton deleteButton = e.Row.FindControl("lbtnDeleteEmail") as LinkButton;
                    if (deleteButton != null) {
                        // The script writes this row's email id into the hidden field before the
                        // confirm dialog. If the user cancels, confirm returns false and the
                        // postback is stopped.
                        string js = "$('#" + this.hdnEmailId.ClientID + "').val('" + email.Id.ToString() + "');return confirm('Are you sure to delete the email?');";
                        deleteButton.Attributes.Add("onclick", js);
                    }
                }
            }
        }

        protected void lbtnDeployLeads_Click(object sender, EventArgs e)
        {
            string url = Navigation.GetLeadMaintenancePageUrl(_vendorId);
            Response.Redirect(url);
        }

        /// <summary>
        /// _currentPageIndex is 1 on this request, so the toggled filter always shows page 1.
        /// </summary>
        protected void chkShowAll_CheckedChanged(object sender, EventArgs e) {
            this.DisplayLeads();
        }

        /// <summary>
        /// The page count is the ceiling of rows divided by pageSize. For 45 rows, 45 % 20 = 5, so
        /// the count is 2 + 1 = 3; for 40 rows it is 2. With 20 rows or fewer the panel is hidden.
        /// </summary>
        private void ShowPaging(int numberOfRows) {
            if (numberOfRows > this.pageSize) {
                int pageCount = 1;
                if (numberOfRows % this.pageSize == 0) {
                    pageCount = numberOfRows / this.pageSize;
                }
                else {
                    pageCount = (numberOfRows / this.pageSize) + 1;
                }

                this.pnlPaging.Visible = true;

                // The Start button only appears from page 3 on, because on page 2 the Previous
                // button already leads to page 1.
                if (_currentPageIndex > 2) {
                    this.lbtnStart.CommandArgument = "1";
                    this.lbtnStart.Visible = true;
                }
                else {
                    this.lbtnStart.Visible = false;
                }

                if (_currentPageIndex > 1) {
                    this.lbtnPrev.CommandArgument = (_currentPageIndex - 1).ToString(System.Globalization.CultureInfo.InvariantCulture);
                    this.lbtnPrev.Visible = true;
                }
                else {
                    this.lbtnPrev.Visible = false;
                }

                this.lblCurrent.Text = "Page " + _currentPageIndex.ToString() + " of " + pageCount.ToString();
                // Stores the page so the delete command can redisplay the same page on the next
                // postback.
                this.hdnCurrentPage.Value = _currentPageIndex.ToString();

                if (_currentPageIndex < pageCount) {
                    lbtnNext.CommandArgument = (_currentPageIndex + 1).ToString(System.Globalization.CultureInfo.InvariantCulture);
                    lbtnNext.Visible = true;
                }
                else {
                    lbtnNext.Visible = false;
                }

                // The End button only appears when at least two pages remain. On the
                // second-to-last page the Next button already reaches the end.
                if (_currentPageIndex < pageCount - 1) {
                    lbtnEnd.CommandArgument = pageCount.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    lbtnEnd.Visible = true;
                }
                else {
                    lbtnEnd.Visible = false;
                }
                
            }
            else {
                this.pnlPaging.Visible = false;
            }
        }

        /// <summary>
        /// Each of the four paging buttons parses the page number that ShowPaging put in its
        /// CommandArgument, then rebinds.
        /// </summary>
        protected void lbtnStart_Click(object sender, EventArgs e) {
            _currentPageIndex = int.Parse(((LinkButton)sender).CommandArgument, System.Globalization.CultureInfo.InvariantCulture);
            this.DisplayLeads();
        }

        protected void lbtnPrev_Click(object sender, EventArgs e) {
            _currentPageIndex = int.Parse(((LinkButton)sender).CommandArgument, System.Globalization.CultureInfo.InvariantCulture);
            this.DisplayLeads();
        }

        protected void lbtnNext_Click(object sender, EventArgs e) {
            _currentPageIndex = int.Parse(((LinkButton)sender).CommandArgument, System.Globalization.CultureInfo.InvariantCulture);
            this.DisplayLeads();
        }

        protected void lbtnEnd_Click(object sender, EventArgs e) {
            _currentPageIndex = int.Parse(((LinkButton)sender).CommandArgument, System.Globalization.CultureInfo.InvariantCulture);
            this.DisplayLeads();
        }

        protected void gvLeads_RowDataBound(object sender, GridViewRowEventArgs e) {
            // Header and footer rows carry no LeadDeployInformation and are skipped.
            LeadDeployInformation leadDeployInfo = e.Row.DataItem as LeadDeployInformation;
            if (leadDeployInfo != null) {
                Label lblLeadId = e.Row.FindControl("lblLeadId") as Label;
                if (lblLeadId != null) {
                    lblLeadId.Text = leadDeployInfo.Lead.Id.ToString(System.Globalization.CultureInfo.InvariantCulture);
                }

                Label lblLeadStatus = e.Row.FindControl("lblLeadStatus") as Label;
                if (lblLeadStatus != null) {
                    lblLeadStatus.Text = leadDeployInfo.Lead.LeadStatus.ToString();
                }

                Label lblCreated = e.Row.FindControl("lblCreated") as Label;
                if (lblCreated != null) {
                    // Formatted with the current culture's short date pattern.
                    lblCreated.Text = leadDeployInfo.Lead.Created.ToShortDateString();
                }
                // Product, Profile and User are optional. When one is missing, its labels keep
                // whatever text the row template gives them.
                if (leadDeployInfo.Product != null) {
                    Label lblProductName = e.Row.FindControl("lblProductName") as Label;
                    if (lblProductName != null) {
                        lblProductName.Text = leadDeployInfo.Product.Name;
                    }
                }

                if (leadDeployInfo.Profile != null) {
                    Label lblUserName = e.Row.FindControl("lblUserName") as Label;
                    if (lblUserName != null) {
                        lblUserName.Text = leadDeployInfo.Profile.GetName();
                    }

                    Label lblAddress = e.Row.FindControl("lblAddress") as Label;
                    if (lblAddress != null) {
                        lblAddress.Text = leadDeployInfo.Profile.GetAddress();
                    }

                    Label lblPhone = e.Row.FindControl("lblPhone") as Label;
                    if (lblPhone != null) {
                        lblPhone.Text = leadDeployInfo.Profile.PhoneNumber;
                    }
                }

                if (leadDeployInfo.User != null) {
                    Label lblEmail = e.Row.FindControl("lblEmail") as Label;
                    if (lblEmail != null) {
                        lblEmail.Text = leadDeployInfo.User.Email;
                    }
                }

                LinkButton verifybutton = e.Row.FindControl("lbtnVerify") as LinkButton;
                if (verifybutton != null) {
                    // Only leads in the Created state can be verified. The lead id travels in
                    // CommandArgument to gvLeads_RowCommand.
                    if (leadDeployInfo.Lead.LeadStatus != LeadStatus.Created) {
                        verifybutton.Enabled = false;
                    }
                    else {
                        verifybutton.Enabled = true;
                        verifybutton.CommandArgument = leadDeployInfo.Lead.Id.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    }

                }

                LinkButton deletebutton = e.Row.FindControl("lbtnDelete") as LinkButton;
                if (deletebutton != null) {

                    // Deletion is offered for Created or Verified leads, after a browser confirm.
                    if ((leadDeployInfo.Lead.LeadStatus == LeadStatus.Created) || (leadDeployInfo.Lead.LeadStatus == LeadStatus.Verified)) {
                        deletebutton.Enabled = true;
                        deletebutton.OnClientClick = "return confirm('Are you sure to delete lead?');";
                        deletebutton.CommandArgument = leadDeployInfo.Lead.Id.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    }
                    else {
                        deletebutton.Enabled = false;
                    }

                }

                

            }
        }
        protected void gvLeads_RowCommand(object sender, CommandEventArgs e) {
            // Verify sets the lead to Confirmed and saves it. _currentPageIndex is not restored
            // here, so the grid is redisplayed at page 1.
            if (e.CommandName == "Verify") {

                int leadId = int.Parse(e.CommandArgument.ToString(), CultureInfo.InvariantCulture);
                VerticalPlatform.Core.Data.Entities.Lead lead = _leadService.GetLead(leadId);
                lead.LeadStatus = LeadStatus.Confirmed;
                _leadService.SaveLead(lead);
                this.DisplayLeads();
            }

            if (e.CommandName == "DeleteLead") {
                // The lead id is passed as a string. The page number is then read back from
                // hdnCurrentPage so the user stays on the same page.
                _leadService.UpdateLeadList(e.CommandArgument.ToString(), LeadStatus.Deleted);                
                _currentPageIndex = int.Parse(this.hdnCurrentPage.Value, CultureInfo.InvariantCulture);
                this.DisplayLeads();

            }

        }

        /// <summary>
        /// A new search always starts at page 1, because _currentPageIndex is 1 on this request.
        /// </summary>
        protected void btnSearchLeads_Click(object sender, EventArgs e) {
            DisplayLeads();
        }

        /// <summary>
        /// Validates and reads search panel
        /// </summary>
        private bool ValidateAndReadSearchPanel(out int? leadId, out int? productId, out DateTime? startDate, out DateTime? endDate) {

            // All outputs start as null, so an empty text box means no filter on that field. Every
            // invalid field adds its own message, and the collected messages are shown together in
            // one warning.
            bool validationSucceed = true;
            StringBuilder builder = new StringBuilder();
            leadId = null;
            productId = null;
            startDate = null;
            endDate = null;

            //read leadId
            if (!string.IsNullOrEmpty(txtSearchLeadId.Text)) {
                int lid = 0;
                if (Int32.TryParse(txtSearchLeadId.Text, out lid)) {
                    leadId = lid;
                }
                else {
                    builder.Append("Invalid lead id. ");
                    validationSucceed = false;
                }
            }

            // read productid
            if (!string.IsNullOrEmpty(txtSearchProductId.Text)) {
                int pid = 0;
                if (Int32.TryParse(txtSearchProductId.Text, out pid)) {
                    productId = pid;
                }
                else {
                    builder.Append("Invalid product id. ");
                    validationSucceed = false;
                }
            }

            // read start date
            if (!string.IsNullOrEmpty(txtStartDate.Text)) {
                DateTime sdate;
                // DateTime.TryParse reads the text with the current culture's date format.
                if (DateTime.TryParse(txtStartDate.Text, out sdate)) {
                    startDate = sdate;
                }
                else {
                    builder.Append("Invalid from date value. ");
                    validationSucceed = false;
                }
            }

            // read end date
            if (!string.IsNullOrEmpty(txtEndDate.Text)) {
                DateTime edate;
                if (DateTime.TryParse(txtEndDate.Text, out edate)) {
                    endDate = edate;
                }
                else {
                    builder.Append("Invalid to date value. ");
                    validationSucceed = false;
                }
            }


            // The start date must be strictly earlier than the end date. Equal dates are rejected,
            // but either bound alone is accepted.
            if (startDate.HasValue && endDate.HasValue && (startDate >= endDate)) { //invalid date range
                builder.Append("Invalid date range. ");
                validationSucceed = false;
            }

            if (!validationSucceed) {
                NotifyHelper.SetMessage(builder.ToString(), "warning");
            }
            
            return validationSucceed;
        }

        /// <summary>
        /// Clears the four search boxes but leaves chkShowAll as it is, then redisplays page 1.
        /// </summary>
        protected void btnResetLeads_Click(object sender, EventArgs e) {
            txtSearchProductId.Text = String.Empty;
            txtSearchLeadId.Text = String.Empty;
            txtStartDate.Text = String.Empty;
            txtEndDate.Text = String.Empty;
            DisplayLeads();
        }
    }
}
