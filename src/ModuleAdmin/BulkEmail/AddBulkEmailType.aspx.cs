/*
 * Dialog that adds a bulk email type or edits the one given by the "bemtid" query value. On the
 * first request it fills the provider list and ticks Enabled by default. For an existing id it
 * then copies the stored values into the controls. Validate checks that a name is present and that
 * the optional emails-per-user value is a non-negative integer, and reports all problems in one
 * message. OnSave builds a fresh entity from the controls, the query id and the current site, and
 * hands it to the service.
 */
namespace EvlaRix.ModuleAdmin.BulkEmail
{
    #region using directives
    
    using System;
    using System.Globalization;
    using System.Text;
    using System.Web.UI.WebControls;
    
    using VerticalPlatform.Admin.Web;
    using VerticalPlatform.Admin.Web.UI;
    using VerticalPlatform.Core.Data.Entities;
    using VerticalPlatform.Core.Helpers;
    using VerticalPlatform.Core.Services;

    #endregion


    /// <summary>
    ///  this class represents add bulk email type.
    /// </summary>
    public class AddBulkEmailType : DialogBase
    {
        #region "Fields"

        private BulkEmailService _bulkEmailService = ServiceFactory.CreateService<BulkEmailService>();

        /// <summary>
        /// Stays 0 when "bemtid" is absent, non-numeric or 0. It is read again on every request,
        /// postbacks included, so OnSave keeps the edited id.
        /// </summary>
        private int _bulkEmailTypeId;

        /// <summary>
        /// Set in OnLoad only on the first request; as a plain field it holds its empty initial
        /// value on later requests.
        /// </summary>
        private string _title = string.Empty;

        protected TextBox txtName;
        protected RequiredFieldValidator rfvName;
        protected CheckBox chkVendorSpecific;
        protected CheckBox chkSiteContentDriven;
        protected CheckBox chkRecuring;
        protected CheckBox chkUnique;
        protected TextBox txtEmailsPerUser;
        protected CompareValidator cvEmailsPerUser;
        protected DropDownList ddlEmailProvider;
        protected CheckBox chkEnabled;
        #endregion

        #region properties

        public override string Title
        {
            get
            {
                return _title;
            }
        }
        #endregion

        #region page event

        /// <summary>
        /// OnLoad event of the page.
        /// </summary>
        /// <param name="e">Event argument for the OnLoad.</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            string bulkEmailTypeId = Request.QueryString["bemtid"];
            int id = 0;
            if (!string.IsNullOrEmpty(bulkEmailTypeId) && int.TryParse(bulkEmailTypeId, out id))
            {
                this._bulkEmailTypeId = id;
            }

            if (!this.Page.IsPostBack)
            {
                this.LoadEmailProviders();

                // Set before DisplayBulkEmailType, so a new type starts enabled while an existing
                // one shows its stored value.
                this.chkEnabled.Checked = true;

                if (this._bulkEmailTypeId > 0)
                {
                    this.DisplayBulkEmailType();
                    this._title = "Edit Bulk Email Type";
                }
                else
                {
                    this._title = "Add Bulk Email Type";
                }
            }
        }
        #endregion

        #region Email Providers

        private void LoadEmailProviders()
        {
            // Only one provider is offered. The option value is the provider's integer as
            // invariant text, which PopulateBulkEmailType parses back into the enum.
            this.ddlEmailProvider.Items.Add(new ListItem(EnumHelper.GetEmailProviderName(EmailProvider.WiredMinds), ((int)EmailProvider.WiredMinds).ToString(CultureInfo.InvariantCulture)));
        }
        #endregion

        /// <summary>
        /// This event is triggered whenever the save button is clicked.
        /// Saves the bulk email type.
        /// </summary>
        public override void OnSave()
        {
            // A new entity is filled from the form. With a non-zero id it carries that id, but any
            // property the form does not set keeps the new entity's defaults rather than the
            // stored values.
            BulkEmailType bulkEmailType = new BulkEmailType();
            this.PopulateBulkEmailType(bulkEmailType);

            _bulkEmailService.SaveBulkEmailType(bulkEmailType);

            base.OnDialogEvent(this, DialogEventResult.Success, "Bulk email type '" + bulkEmailType.Name + "' saved.", true);
        }

        public override bool Validate()
        {
            bool isValid = true;

            StringBuilder errorMessages = new StringBuilder();

            if (string.IsNullOrEmpty(this.txtName.Text.Trim()))
            {
                errorMessages.Append("Please enter the name. ");
                isValid = false;
            }

            int output = 0;
            // Blank text passes, while "abc" or "-3" fails. An empty name together with "abc"
            // yields both messages joined in one string.
            if (!string.IsNullOrEmpty(this.txtEmailsPerUser.Text.Trim()) && (!int.TryParse(this.txtEmailsPerUser.Text.Trim(), out output) || output < 0))
            {
                errorMessages.Append("Please enter an number for Emails per User. ");
                isValid = false;
            }

            if (!isValid)
            {
                base.OnDialogEvent(this, DialogEventResult.ValidationFailed, errorMessages.ToString());
            }

            return isValid;
        }

        #region Bulk email-Type Logic

        /// <summary>
        /// This method populate's the bulk emailtype entity
        /// with the field values in the UI.
        /// </summary>
        /// <param name="bulkEmailType">Bulk email type to populate.</param>
        private void PopulateBulkEmailType(BulkEmailType bulkEmailType)
        {
            bulkEmailType.Id = this._bulkEmailTypeId;
            bulkEmailType.Name = this.txtName.Text.Trim();
            bulkEmailType.SiteId = AdminContext.Current.Site.Id;
            bulkEmailType.VendorSpecific = this.chkVendorSpecific.Checked;
            bulkEmailType.SiteContentDriven = this.chkSiteContentDriven.Checked;
            bulkEmailType.UniquePerUser = this.chkUnique.Checked;
            bulkEmailType.Recurring = this.chkRecuring.Checked;
            // Blank text leaves EmailsPerUser unset. Otherwise " 12 " becomes 12, and non-numeric
            // text would give 0, since TryParse sets its output to 0 on failure.
            if (!string.IsNullOrEmpty(this.txtEmailsPerUser.Text.Trim()))
            {
                int emailsPerUser = 0;
                int.TryParse(this.txtEmailsPerUser.Text.Trim(), out emailsPerUser);
                bulkEmailType.EmailsPerUser = emailsPerUser;
            }
            bulkEmailType.EmailProvider = (EmailProvider)int.Parse(this.ddlEmailProvider.SelectedValue, CultureInfo.InvariantCulture);

            bulkEmailType.Enabled = this.chkEnabled.Checked;
        }
        #endregion

        /// <summary>
        /// This method displays the bulk-emailType details.
        /// </summary>
        private void DisplayBulkEmailType()
        {
            // When no type has this id, the controls keep their defaults while the dialog still
            // shows the edit title and saves with that id.
            BulkEmailType bulkEmailType = _bulkEmailService.GetBulkEmailType(this._bulkEmailTypeId);

            //
            // Make sure bulk email type is found.
            //
            if (bulkEmailType != null)
            {
                this.txtName.Text = bulkEmailType.Name;
                this.chkVendorSpecific.Checked = bulkEmailType.VendorSpecific;
                this.chkSiteContentDriven.Checked = bulkEmailType.SiteContentDriven;
                this.chkUnique.Checked = bulkEmailType.UniquePerUser;
                this.chkRecuring.Checked = bulkEmailType.Recurring;
                // The text box stays empty when the stored type has no per-user limit.
                if (bulkEmailType.EmailsPerUser.HasValue)
                {
                    this.txtEmailsPerUser.Text = bulkEmailType.EmailsPerUser.Value.ToString(CultureInfo.CurrentCulture);
                }
                this.ddlEmailProvider.SelectedValue = ((int)bulkEmailType.EmailProvider).ToString(CultureInfo.InvariantCulture);
                this.chkEnabled.Checked = bulkEmailType.Enabled;
            }
        }
    }
}
