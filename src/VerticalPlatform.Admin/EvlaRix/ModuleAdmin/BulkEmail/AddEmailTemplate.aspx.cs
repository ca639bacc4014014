/*
 * Runs an admin dialog that adds or edits an email template for the current site. OnInit reads the
 * template id from the "eti" query value, and the button, caption and CSS class properties branch
 * on it. On the first request an existing template is loaded; if its stored body is empty, a
 * skeleton is built from its enabled panes. Save stores the form as an EmailTemplate, and Save and
 * Continue then redirects to the next workflow step with the new id.
 */
using System;
using System.Web;
using System.Text;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using System.Collections.Specialized;
using System.Globalization;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Admin.Web;

namespace EvlaRix.ModuleAdmin.BulkEmail
{
    public class AddEmailTemplate : DialogBase
    {
        private int _emailTemplateId = 0;
        BulkEmailService _bulkEmailService = ServiceFactory.CreateService<BulkEmailService>();
        /// <summary>
        /// Returned by Title; it is assigned only on the first request in OnLoad or
        /// DisplayEmailTemplateValues.
        /// </summary>
        private string _title = string.Empty;
        /// <summary>
        /// Caches the result of EmailTemplateWorkFlow so the query string is read once per request.
        /// </summary>
        private bool? _emailTemplateWorkFlow;

        protected TextBox txtTemplateName;
        protected RequiredFieldValidator rfvTemplateName;
        protected HtmlGenericControl liTemplate;
        protected TextBox txtTemplate;
        protected RequiredFieldValidator rfvTemplate;
        protected CheckBox chkEnabled;

        public override string Title
        {
            get
            {
                return _title;
            }
        }

        private bool EmailTemplateWorkFlow
        {
            get
            {
                // True for a new template or when the "n" flag is present, which OnSaveAndContinue
                // adds when it redirects after creating a template. This keeps the workflow style
                // on the following step.
                if (!_emailTemplateWorkFlow.HasValue)
                {
                    _emailTemplateWorkFlow = false;
                    if (_emailTemplateId == 0 || !string.IsNullOrEmpty(Request.QueryString["n"]))
                    {
                        _emailTemplateWorkFlow = true;
                    }
                }
                return _emailTemplateWorkFlow.Value;
            }
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // Read in OnInit, before OnLoad, so the id-dependent properties and the load logic all
            // see it.
            string templateIdGet = this.Request.QueryString["eti"];
            int templateIdValue = 0;
            if (!String.IsNullOrEmpty(templateIdGet) && int.TryParse(templateIdGet, out templateIdValue))
            {
                _emailTemplateId = templateIdValue;
            }
        }

        public override DialogButtons Buttons
        {
            get
            {
                if (_emailTemplateId == 0)
                {
                    return DialogButtons.SaveAndContinue;
                }

                return base.Buttons;
            }
        }

        public override string SaveAndContinueButtonCaption
        {
            get
            {
                if (_emailTemplateId == 0)
                {
                    return "Save and Add Panes";
                }

                return base.SaveAndContinueButtonCaption;
            }
        }

        public override bool RefreshParentOnClose
        {
            get
            {
                return true;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (!Page.IsPostBack)
            {
                if (_emailTemplateId > 0)
                {
                    DisplayEmailTemplateValues();
                }
                else
                {
                    // The template body field is hidden when adding, so a new template is saved
                    // with an empty body.
                    liTemplate.Visible = false;
                    _title = "Add Email Template";
                }
            }
        }

        /// <summary>
        /// Every value comes from the form, trimmed; an Id of 0 is passed to the service for a new
        /// template.
        /// </summary>
        public EmailTemplate SaveEmailTemplate()
        {
            EmailTemplate emailTemplate = new EmailTemplate();
            emailTemplate.Id = _emailTemplateId;
            emailTemplate.SiteId = AdminContext.Current.Site.Id;
            emailTemplate.TemplateName = txtTemplateName.Text.Trim();
            emailTemplate.Template = txtTemplate.Text.Trim();
            emailTemplate.Enabled = chkEnabled.Checked;

            _bulkEmailService.SaveEmailTemplate(emailTemplate);

            return emailTemplate;
        }

        public override void OnSave()
        {
            EmailTemplate emailTemplate = this.SaveEmailTemplate();
            OnDialogEvent(this, DialogEventResult.Saved, "Email template '" + emailTemplate.TemplateName + "' saved.", true);
        }

        public override void OnSaveAndContinue()
        {
            EmailTemplate emailTemplate = this.SaveEmailTemplate();
            OnDialogEvent(this, DialogEventResult.Saved, "Email template '" + emailTemplate.TemplateName + "' saved.");

            NameValueCollection qsParameters = new NameValueCollection();
            // Uses the id read from the entity after the service save call; "n=1" marks that the
            // template was just created.
            qsParameters.Add("eti", emailTemplate.Id.ToString(CultureInfo.InvariantCulture));
            if (_emailTemplateId == 0)
            {
                qsParameters.Add("n", "1");
            }

            string workFlowUrl = NavigationFlow.GetEmailTemplateWorkFlowUrl(PopupControl.EmailTemplate, qsParameters);
            if (!string.IsNullOrEmpty(workFlowUrl))
            {
                this.Response.Redirect(workFlowUrl);
            }
            else
            {
                OnDialogEvent(this, DialogEventResult.Cancelled, string.Empty, true);
            }
        }

        private void DisplayEmailTemplateValues()
        {
            EmailTemplate emailTemplate = _bulkEmailService.GetEmailTemplate(_emailTemplateId);
            if (emailTemplate != null)
            {
                _title = string.Format(CultureInfo.CurrentCulture, "Edit Email Template '{0}'", emailTemplate.TemplateName);
                txtTemplateName.Text = emailTemplate.TemplateName;
                chkEnabled.Checked = emailTemplate.Enabled;
                // An empty stored body is replaced by a generated skeleton instead of showing a
                // blank box.
                if (string.IsNullOrEmpty(emailTemplate.Template))
                {
                    this.SetDefaultTemplate();
                }
                else
                {
                    txtTemplate.Text = emailTemplate.Template;
                }
            }
        }

        /// <summary>
        /// Produces an HTML page with a hidden preheader placeholder span followed by one div per
        /// enabled pane, in the order the service returns them. For example, an enabled pane named
        /// Header and a disabled pane named Footer give a single div containing [Header].
        /// </summary>
        private void SetDefaultTemplate()
        {
            StringBuilder template = new StringBuilder();
            template.Append("<html>\n");
            template.Append("<head>\n");
            template.Append("<title></title>\n");
            template.Append("</head>\n");
            template.Append("<body>\n");
            template.Append("<span style=\"display:none;\">[##PreheaderTextPlaceHolder##]</span>\n");
            EmailTemplatePaneCollection emailTemplatePanes = _bulkEmailService.GetEmailTemplatePanes(_emailTemplateId);
            foreach (VerticalPlatform.Core.Data.Entities.EmailTemplatePane pane in emailTemplatePanes)
            {
                if (pane.Enabled)
                {
                    template.Append("<div>");
                    template.Append("[" + pane.Pane + "]");
                    template.Append("</div>\n");
                }
            }
            template.Append("</body>\n");
            template.Append("</html>\n");
            txtTemplate.Text = template.ToString();
        }

        public override string DialogContainerCssClass
        {
            get
            {
                // Uses the workflow style for new templates and for templates reached through the
                // "n" flag.
                if (this.EmailTemplateWorkFlow)
                {
                    return "emailTemplateWorkFlow";
                }

                return base.DialogContainerCssClass;
            }
        }
    }
}
