/*
 * Maintains the email list of one vendor contact in the shared VendorInfoModel, chosen by the
 * "index" query value. The grid is bound directly to that contact's Emails collection, so adding
 * and removing rows change the model at once and then rebind. Ok closes the dialog, and save and
 * continue redirects onward with the incoming query string unchanged. Neither button triggers page
 * validation.
 */
using System;
using System.Globalization;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Entities;
using EvlaRix.Helpers;
using VerticalPlatform.Core.Data.Collections;

namespace EvlaRix.ModuleAdmin.Vendors
{
    public class VendorContactEmail : DialogBase
    {
        protected TextBox txtEmail;
        protected Button btnAddEmail;
        protected CustomValidator emailAddressValidator;
        protected GridView gvEmail;

        /// <summary>
        /// Falls back to 0, the first contact, when "index" is missing or not an integer.
        /// </summary>
        private int CurrentIndex
        {
            get
            {
                int currentIndex = 0;
                int index;
                if (int.TryParse(Request.QueryString["index"], out index))
                {
                    currentIndex = index;
                }
                return currentIndex;
            }
        }

        /// <summary>
        /// Any non-empty "n" value counts, not only "1". Here it only changes the title.
        /// </summary>
        private bool NewEmail
        {
            get
            {
                bool newEmail = false;
                if (!string.IsNullOrEmpty(Request.QueryString["n"]))
                {
                    newEmail = true;
                }
                return newEmail;
            }
        }

        /// <summary>
        /// Looked up again on every access through CurrentIndex, so reads and writes reach the
        /// contact entry in VendorInfoModel.
        /// </summary>
        private EmailInformationCollection EmailInformationList
        {
            get
            {
                return VendorInfoModel.ContactInformationList[CurrentIndex].Emails;
            }
        }

        public override string Title
        {
            get
            {
                string title = "Edit Emails";
                if (NewEmail)
                {
                    title = "Add Emails";
                }
                return title;
            }
        }

        public override DialogButtons Buttons
        {
            get
            {
                return DialogButtons.SaveAndContinue |
                DialogButtons.Ok;
            }

        }
        public override string SaveAndContinueButtonCaption
        {
            get
            {
                return "Add Phone Number";
            }
        }
        public override void OnSaveAndContinue()
        {
            // Forwards the received query string as is, so the next step gets the same "index" and
            // "n" values.
            this.Response.Redirect(NavigationFlow.GetVendorContactWorkflowUrl(PopupControl.VendorContactEmail, Request.QueryString));
        }

        public override void OnOk()
        {
            base.OnDialogEvent(this, DialogEventResult.Close, "Email addresses added successfully.", true);
        }

        public override bool CausesValidationOnOkButtonClick
        {
            get
            {
                return false;
            }
        }

        public override bool CausesValidationOnSaveAndContinueButtonClick
        {
            get
            {
                return false;
            }
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // Binds only on first load; later binds follow each add or remove.
            if (!IsPostBack)
            {
                ShowEmails();
            }
        }

        private void ShowEmails()
        {
            gvEmail.DataSource = EmailInformationList;
            gvEmail.DataBind();
        }

        protected void btnAddEmail_Click(object sender, EventArgs e)
        {
            // Every added email is marked enabled and primary with a general contact type. The
            // trimmed text is stored without further checks in this handler.
            EmailInformation emailInformation = new EmailInformation();
            emailInformation.Email = new Email();
            emailInformation.Email.EmailAddress = txtEmail.Text.Trim();
            emailInformation.Email.ContactType = ContactType.General;
            emailInformation.Email.Enabled = true;

            emailInformation.ContactEmail = new ContactEmail();
            emailInformation.ContactEmail.Enabled = true;
            emailInformation.ContactEmail.IsPrimary = true;
            EmailInformationList.Add(emailInformation);
            // Clearing the box and rebinding shows the appended entry as the last grid row.
            txtEmail.Text = string.Empty;
            ShowEmails();
        }

        protected void gvEmail_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            EmailInformation emailInfo = e.Row.DataItem as EmailInformation;
            if (emailInfo != null)
            {
                Label lblEmail = e.Row.FindControl("lblEmail") as Label;
                if (lblEmail != null)
                {
                    lblEmail.Text = emailInfo.Email.EmailAddress;
                }
                LinkButton lbtnRemove = e.Row.FindControl("lbtnRemove") as LinkButton;
                if (lbtnRemove != null)
                {
                    // The row index becomes the command argument. It matches the entry's list
                    // position because rows are bound in list order.
                    lbtnRemove.CommandArgument = e.Row.RowIndex.ToString(CultureInfo.InvariantCulture);
                }
            }
        }

        protected void gvEmail_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            if (e.CommandName == "RemoveEmail")
            {
                // Removes by that position and rebinds, which renumbers the remaining rows.
                // Example: removing row 1 of three moves the former row 2 to position 1.
                int emailInfoInex = Convert.ToInt32(e.CommandArgument, CultureInfo.InvariantCulture);
                EmailInformationList.RemoveAt(emailInfoInex);
                ShowEmails();
            }
        }

        public override string DialogContainerCssClass
        {
            get
            {
                return "vendorContactDetailWorkFlow";
            }
        }
    }
}
