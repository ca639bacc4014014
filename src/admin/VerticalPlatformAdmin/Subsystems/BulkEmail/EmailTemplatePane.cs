/*
 * Shows the panes of one email template in a grid and lets the user add, edit and delete them
 * through a form of pane name and enabled flag. The template comes from the "eti" query value. The
 * pane being edited is kept in ViewState, so a later Save updates that pane rather than adding
 * one: Id 0 means add, a positive Id means update. A non-empty "n" query value switches the dialog
 * into workflow mode, which changes the button captions, the dialog buttons, the CSS class and the
 * Save-and-continue behaviour. Each save or delete rebinds the grid from the service, and the
 * popup title is rebuilt on every request.
 */
namespace EvlaRix.ModuleAdmin.BulkEmail
{
    #region Using Directives
    using System;
    using System.Globalization;
    using System.Text;
    using System.Web.UI.WebControls;
    using VerticalPlatform.Admin.Web;
    using VerticalPlatform.Admin.Web.UI;
    using VerticalPlatform.Core;
    using VerticalPlatform.Core.Data.Collections;
    using VerticalPlatform.Core.Data.Entities;
    using VerticalPlatform.Core.Services;
    #endregion

    /// <summary>
    /// Manages Email Template Panes
    /// </summary>
    public class EmailTemplatePane : DialogBase
    {
        #region :: Dependency Properties ::

        /// <summary>
        /// One service instance per dialog instance, shared by every grid, save and title call
        /// below.
        /// </summary>
        private BulkEmailService _bulkEmailService = ServiceFactory.CreateService<BulkEmailService>();

        #endregion

        #region :: Privates ::
        /// <summary>
        /// Holds whatever list was last bound to the grid; only LoadPanesToGrid assigns it.
        /// </summary>
        private EmailTemplatePaneCollection _emailTemplatePanes = new EmailTemplatePaneCollection();
        /// <summary>
        /// Stays empty when SetPopupTitle finds no template for the current id.
        /// </summary>
        private string _title = string.Empty;

        protected TextBox txtPane;
        protected RequiredFieldValidator rfvPane;
        protected CheckBox chkEnabled;
        protected Button btnSave;
        protected Button btnReset;
        protected GridView gvPanes;
        /// <summary>
        /// Receives the ClientID of the edit link last clicked, and is cleared again by
        /// ResetValues.
        /// </summary>
        protected HiddenField hdnEditButton;
        #endregion

        #region :: Properties ::

        /// <summary>
        /// Gets the email template Id.
        /// </summary>
        private int EmailTemplateId
        {
            get
            {
                // The query string is read on every access, so the id always follows the current
                // request URL.
                string id = Request.QueryString["eti"];
                int value = 0;

                // The backing field changes only when "eti" parses as an integer; a missing or
                // non-numeric value keeps the earlier value, initially 0. For example, "eti=42"
                // gives 42 and "eti=abc" gives 0.
                if ((!string.IsNullOrEmpty(id)) && Int32.TryParse(id, out value))
                {
                    _emailTemplateId = value;
                }

                return _emailTemplateId;
            }
        }

        /// <summary>
        /// Gets the email template pane Id.
        /// </summary>
        private int EmailTemplatePaneId
        {
            get
            {
                // ViewState carries the pane id from the Edit postback to the later Save postback.
                // Without it, Save would always see 0 and add a new pane instead of updating.
                if (ViewState["EmailTemplatePaneId"] != null)
                {
                    _emailTemplatePaneId = Convert.ToInt32(ViewState["EmailTemplatePaneId"], CultureInfo.InvariantCulture);
                }

                return _emailTemplatePaneId;
            }

            set
            {
                // Setting 0 puts the form back into add mode for btnSave_Click and IsAutherized.
                ViewState["EmailTemplatePaneId"] = value;
            }
        }

        private int _emailTemplateId;
        private int _emailTemplatePaneId;

        private bool EmailTemplateWorkFlow
        {
            get
            {
                // The flag is worked out once per instance and cached in the nullable field, so
                // later reads skip the query string.
                if (!_emailTemplateWorkFlow.HasValue)
                {
                    _emailTemplateWorkFlow = false;

                    // Any non-empty "n" value counts, whatever it holds.
                    if (!string.IsNullOrEmpty(Request.QueryString["n"]))
                    {
                        _emailTemplateWorkFlow = true;
                    }
                }

                return _emailTemplateWorkFlow.Value;
            }
        }

        private bool? _emailTemplateWorkFlow;

        public override string Title
        {
            get
            {
                return _title;
            }
        }

        public override bool RefreshParentOnClose
        {
            get
            {
                // In workflow mode the parent is asked to refresh when this dialog closes.
                if (EmailTemplateWorkFlow)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        public override DialogButtons Buttons
        {
            get
            {
                if (EmailTemplateWorkFlow)
                {
                    return DialogButtons.WorkFlow;
                }
                else
                {
                    return DialogButtons.Generic;
                }
            }
        }

        /// <summary>
        /// Called when ok button pressed
        /// </summary>
        public override void OnOk()
        {
            OnDialogEvent(this, VerticalPlatform.Admin.Web.UI.DialogEventResult.Close, string.Empty, true);
        }

        /// <summary>
        /// Raises the System.Web.UI.Control.Init event.
        /// </summary>
        /// <param name="e">An System.EventArgs that contains the event data.</param>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // Button captions and Reset visibility are set in Init on every request, so they
            // depend only on the query string.
            if (EmailTemplateWorkFlow)
            {
                btnReset.Visible = false;
                btnSave.Text = "Add and Save";
            }
            else
            {
                btnReset.Visible = true;
                btnSave.Text = "Save";
            }
        }

        public override string SaveAndContinueButtonCaption
        {
            get
            {
                if (EmailTemplateWorkFlow)
                {
                    return "Format Template";
                }
                else
                {
                    return base.SaveAndContinueButtonCaption;
                }
            }
        }

        #endregion

        #region :: Events ::

        /// <summary>
        /// Raises the System.Web.UI.Control.Load event.
        /// </summary>
        /// <param name="e">An System.EventArgs that contains the event data.</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Only the first request clears the form and binds the grid. Postbacks rebind only
            // through save or delete, so edit state held in ViewState is not overwritten here.
            if (!IsPostBack)
            {
                ResetValues();
                LoadPanesToGrid();
            }

            // Load runs before postback event handlers in the ASP.NET lifecycle, so the title
            // reflects the pane count before any save or delete in this request.
            SetPopupTitle();
        }

        private void LoadPanesToGrid()
        {
            // Panes are fetched fresh from the service for the current template each time the grid
            // is bound.
            _emailTemplatePanes = _bulkEmailService.GetEmailTemplatePanes(EmailTemplateId);
            gvPanes.DataSource = _emailTemplatePanes;
            gvPanes.DataBind();
        }

        #endregion

        #region :: GridPane events ::

        /// <summary>
        /// Realizes the row databound event and Action items are assigned to corresponding buttons
        /// </summary>
        /// <param name="sender">Event Sender</param>
        /// <param name="e">Grid view row event arguments</param>
        protected void gvPanes_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Header, footer and pager rows carry no pane, so only data rows get their link
            // buttons wired.
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                VerticalPlatform.Core.Data.Entities.EmailTemplatePane emailTemplatePane = (VerticalPlatform.Core.Data.Entities.EmailTemplatePane)e.Row.DataItem;
                if (emailTemplatePane != null)
                {
                    LinkButton lb = e.Row.FindControl("lbtnEdit") as LinkButton;
                    if (lb != null)
                    {
                        // The edit link receives the pane id only with Update permission; without
                        // it the link is disabled and never raises paneEdit.
                        if (AdminContext.IsAuthorized(AdminSubsystem.BulkEmail, AdminOperation.Update))
                        {
                            lb.CommandArgument = emailTemplatePane.Id.ToString(CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            lb.Enabled = false;
                        }
                    }

                    LinkButton lbtnDelete = e.Row.FindControl("lbtnDelete") as LinkButton;
                    if (lbtnDelete != null)
                    {
                        // The delete link is handled the same way, but keyed on Delete permission.
                        if (AdminContext.IsAuthorized(AdminSubsystem.BulkEmail, AdminOperation.Delete))
                        {
                            lbtnDelete.CommandArgument = emailTemplatePane.Id.ToString(CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            lbtnDelete.Enabled = false;
                        }
                    }
                }
            }
        }

        protected void gvPanes_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            // Editing loads the pane into the form and stores its id. No save happens until
            // btnSave_Click runs.
            if (e.CommandName == "paneEdit")
            {
                int id = Convert.ToInt32(e.CommandArgument, CultureInfo.InvariantCulture);
                VerticalPlatform.Core.Data.Entities.EmailTemplatePane emailTemplatePane = _bulkEmailService.GetEmailTemplatePane(id);
                if (emailTemplatePane != null)
                {
                    // A positive id here switches the next Save to update mode in IsAutherized.
                    EmailTemplatePaneId = id;
                    txtPane.Text = emailTemplatePane.Pane;
                    chkEnabled.Checked = emailTemplatePane.Enabled;

                    LinkButton lbtnEdit = e.CommandSource as LinkButton;
                    if (lbtnEdit != null)
                    {
                        // Records which row's edit link started the edit, so the client side can
                        // find it by its ClientID.
                        hdnEditButton.Value = lbtnEdit.ClientID;
                    }
                }
            }
            else if (e.CommandName == "paneDelete" && AdminContext.IsAuthorized(AdminSubsystem.BulkEmail, AdminOperation.Delete))
            {
                // The delete branch is reached only when Delete permission holds on the server as
                // well. The grid is then rebound so the removed pane disappears.
                int paneId = Convert.ToInt32(e.CommandArgument, CultureInfo.InvariantCulture);
                _bulkEmailService.DeleteEmailTemplatePane(paneId);
                OnDialogEvent(this, DialogEventResult.Ok, "Email template pane deleted.");
                LoadPanesToGrid();
            }
        }

        #endregion

        #region :: Action btn events ::

        protected void btnSave_Click(object sender, EventArgs e)
        {
            //Add mode; check whether the user has insert permisson? 
            //Edit mode; check whether the user has update permisson? 
            if (IsAutherized())
            {
                // A new entity is built from the form each time; its Id decides between adding and
                // updating a pane.
                VerticalPlatform.Core.Data.Entities.EmailTemplatePane emailTemplatePane = new VerticalPlatform.Core.Data.Entities.EmailTemplatePane();
                emailTemplatePane.Id = EmailTemplatePaneId;
                emailTemplatePane.EmailTemplateId = EmailTemplateId;
                // The name is trimmed, so leading or trailing spaces never reach the stored pane
                // name.
                emailTemplatePane.Pane = txtPane.Text.Trim();
                emailTemplatePane.Enabled = chkEnabled.Checked;

                _bulkEmailService.SaveEmailTemplatePane(emailTemplatePane);

                // Workflow mode shows a short confirmation. Otherwise the message also reminds the
                // user that a pane must be placed in the template by its exact name.
                if (EmailTemplateWorkFlow)
                {
                    OnDialogEvent(
                        this,
                        DialogEventResult.Ok,
                        string.Format(CultureInfo.InvariantCulture, "The email template pane '{0}' saved.", emailTemplatePane.Pane));
                }
                else
                {
                    //Message Format
                    string message = string.Format(
                        CultureInfo.InvariantCulture,
                            "{0}{1}{2}",
                            string.Format(
                                CultureInfo.InvariantCulture,
                                "The email template pane '{0}' saved. ",
                                emailTemplatePane.Pane),
                            "Panes won’t be added to the templates automatically and you have ",
                            "to manually add them with the exact name of the pane.");

                    OnDialogEvent(this, DialogEventResult.Ok, message);
                }

                // The grid is rebound before ResetValues, which sets the pane id back to 0 so the
                // next Save adds a new pane.
                LoadPanesToGrid();
                ResetValues();
            }
            else
            {
                // Return keeps the dialog open with the message, and nothing is saved.
                OnDialogEvent(this, DialogEventResult.Return, "No enough permission.");
            }
        }

        private bool IsAutherized()
        {
            bool isAutherized = false;

            //Edit permission
            bool hasUpdatePermission = AdminContext.IsAuthorized(AdminSubsystem.BulkEmail, AdminOperation.Update);
            //Add permission
            bool hasInsertPermission = AdminContext.IsAuthorized(AdminSubsystem.BulkEmail, AdminOperation.Insert);
            
            // Id 0 needs Insert permission and a positive Id needs Update permission. For example,
            // a user holding only Insert can add a pane but cannot save an edit to pane 7; a
            // negative Id never passes.
            if ((hasInsertPermission && EmailTemplatePaneId == 0) ||
                (hasUpdatePermission && EmailTemplatePaneId > 0))
            {
                isAutherized = true;
            }

            return isAutherized;
        }

        /// <summary>
        /// Resets all the values on UI controls
        /// </summary>
        private void ResetValues()
        {
            // Empties the name, returns to add mode, defaults Enabled to checked and forgets the
            // edit link.
            txtPane.Text = string.Empty;
            EmailTemplatePaneId = 0;
            chkEnabled.Checked = true;
            hdnEditButton.Value = string.Empty;
        }

        /// <summary>
        /// Handles the Click event of the btnReset control.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.   
        /// </param>
        /// <param name="e">
        /// The EventArgs instance containing the event data.
        /// </param>
        protected void btnReset_Click(object sender, EventArgs e)
        {
            ResetValues();
        }

        #endregion

        #region :: Additional validations ::

        public override bool Validate()
        {
            bool result = true;

            StringBuilder sbMessage = new StringBuilder();

            // Counts the panes stored for the template, not those shown in the grid. An empty list
            // fails with a message sent through a Return dialog event.
            EmailTemplatePaneCollection panes = _bulkEmailService.GetEmailTemplatePanes(EmailTemplateId);
            if (panes.Count == 0)
            {
                sbMessage.Append("Please create placeholders for the template");
                result = false;
            }

            if (!result)
            {
                OnDialogEvent(this, DialogEventResult.Return, sbMessage.ToString());
            }

            return result;
        }

        #endregion

        #region :: Button events ::

        /// <summary>
        /// Generates the name of the email template actual.
        /// </summary>
        public override void OnSaveAndContinue()
        {
            // The next workflow URL is derived from this popup's identity and the current query
            // string.
            string url = NavigationFlow.GetEmailTemplateWorkFlowUrl(PopupControl.EmailTemplatePane, Request.QueryString);

            if (!string.IsNullOrEmpty(url))
            {
                // Response.Redirect ends the current response, so the Close branch below runs only
                // when no URL comes back.
                Response.Redirect(url);
            }
            else
            {
                // Without a next step, the dialog closes the same way as OnOk.
                OnDialogEvent(this, DialogEventResult.Close, string.Empty, true);
            }
        }

        private void SetPopupTitle()
        {
            // Both the template and its panes are fetched on every request purely to build the
            // title.
            VerticalPlatform.Core.Data.Entities.EmailTemplate emailTemplate = _bulkEmailService.GetEmailTemplate(EmailTemplateId);
            EmailTemplatePaneCollection emailTemplatePanes = _bulkEmailService.GetEmailTemplatePanes(EmailTemplateId);

            if (emailTemplate != null)
            {
                // With no panes the title names the template for adding; once any pane exists, a
                // fixed edit title is used.
                if (emailTemplatePanes.Count == 0)
                {                    
                    _title = string.Format(
                        CultureInfo.CurrentCulture, 
                        "Add Email Template Panes ({0})", 
                        emailTemplate.TemplateName);
                }
                else
                {
                    _title = string.Format(
                        CultureInfo.CurrentCulture,
                        "Edit Content Panes");
                }
            }
        }

        public override string DialogContainerCssClass
        {
            get
            {
                // A missing template id (0) also selects the workflow CSS class, not only the "n"
                // flag.
                if (EmailTemplateId == 0 || EmailTemplateWorkFlow)
                {
                    return "emailTemplateWorkFlow";
                }
                else
                {
                    return base.DialogContainerCssClass;
                }
            }
        }

        #endregion
    }
}
