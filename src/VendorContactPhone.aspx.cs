/*
 * Shows, adds and removes the phone numbers of one vendor contact: the contact picked by the
 * "index" query value from VendorInfoModel.ContactInformationList. The grid is bound from that
 * contact's Phones collection on the first request. The add and remove handlers change that
 * collection in place and then rebind the grid. OK raises a results dialog event, and
 * Save-and-continue redirects to the next step of the vendor contact workflow. Neither dialog
 * button validates the page, and the add button does its own empty check.
 */
using System;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Admin.Web.UI;
using EvlaRix.Helpers;
using System.Globalization;
using VerticalPlatform.Core.Services;
using System.Web.UI.WebControls;
using VerticalPlatform.Core.Data.CompositeEntities;

namespace EvlaRix.ModuleAdmin.Vendors
{
    public class VendorContactPhone : DialogBase
    {
        protected TextBox txtPhoneNumber;
        protected Button btnAddPhoneNumber;
        protected RequiredFieldValidator rfvPhoneNumber;
        protected GridView gvPhoneNumber;

        #region Private Properties

        /// <summary>
        /// A missing or non-numeric "index" query value falls back to 0, so "?index=abc" selects
        /// the first contact.
        /// </summary>
        private int CurrentIndex
        {
            get
            {
                int index = 0;
                int num;

                if (int.TryParse(Request.QueryString["index"], out num))
                {
                    index = num;
                }
                return index;
            }
        }

        /// <summary>
        /// Every add and remove in this dialog goes through the collection returned here, so the
        /// changes are made on the contact held in VendorInfoModel.
        /// </summary>
        private PhoneInformationCollection PhoneInformationList
        {
            get
            {
                return VendorInfoModel.ContactInformationList[CurrentIndex].Phones;
            }
        }

        #endregion

        #region Public Properties

        public override string Title
        {
            get
            {
                string title = "Edit Phone Numbers";
                if (NewPhone)
                {
                    title = "Add Phone Numbers";
                }
                return title;
            }
        }

        /// <summary>
        /// Any non-empty "n" value counts as new, whatever it holds, so "n=0" still gives the "Add
        /// Phone Numbers" title.
        /// </summary>
        private bool NewPhone
        {
            get
            {
                bool isNew = false;
                if (!string.IsNullOrEmpty(Request.QueryString["n"]))
                {
                    isNew = true;
                }
                return isNew;
            }
        }

        public override DialogButtons Buttons
        {
            get
            {
                return DialogButtons.Ok | DialogButtons.SaveAndContinue;
            }
        }

        public override string SaveAndContinueButtonCaption
        {
            get
            {
                return "Add Website";
            }
        }

        public override void OnOk()
        {
            OnDialogEvent(this, DialogEventResult.Results, "Phone numbers added successfully.", true);
        }

        public override void OnSaveAndContinue()
        {
            // The target URL is built from this dialog's popup id plus the current query string,
            // so the next step receives the same query values.
            Response.Redirect(NavigationFlow.GetVendorContactWorkflowUrl(PopupControl.VendorContactPhone, Request.QueryString));
        }

        /// <summary>
        /// False keeps page validators such as rfvPhoneNumber from blocking OK when the entry box
        /// is left empty after numbers were added.
        /// </summary>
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

        #endregion

        #region Event Handlers

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // The grid is bound only on the first request. On postbacks the add and remove
            // handlers rebind it after each change.
            if (!IsPostBack)
            {
                ShowPhoneNumbers();
            }
        }

        private void ShowPhoneNumbers()
        {
            gvPhoneNumber.DataSource = PhoneInformationList;
            gvPhoneNumber.DataBind();
        }

        protected void btnAddPhoneNumber_Click(object sender, EventArgs e)
        {
            if (ValidatePhoneNumber())
            {
                // Each added number is an enabled support phone whose contact link is enabled and
                // marked primary, so several added numbers all carry IsPrimary = true.
                PhoneInformation pInfo = new PhoneInformation();
                pInfo.Phone = new Phone()
                {
                    Number = txtPhoneNumber.Text.Trim(),
                    ContactType = ContactType.SupportPhone
                };
                pInfo.Phone.Enabled = true;
                pInfo.ContactPhone = new ContactPhone();
                pInfo.ContactPhone.Enabled = true;
                pInfo.ContactPhone.IsPrimary = true;

                PhoneInformationList.Add(pInfo);
                // Clearing the box stops the same number from being resubmitted on the next click.
                txtPhoneNumber.Text = string.Empty;
                ShowPhoneNumbers();
            }
        }

        private bool ValidatePhoneNumber()
        {
            bool result = true;
            if (string.IsNullOrEmpty(txtPhoneNumber.Text.Trim()))
            {
                result = false;
                NotifyHelper.SetMessage("Please enter a phone number.", "warning");
            }
            return result;
        }

        protected void gvPhoneNumber_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Header and footer rows have no PhoneInformation data item, so the null check limits
            // the work to data rows.
            PhoneInformation phoneInfo = e.Row.DataItem as PhoneInformation;
            if (phoneInfo != null)
            {
                Label lblPhoneNumber = e.Row.FindControl("lblPhoneNumber") as Label;
                if (lblPhoneNumber != null)
                {
                    lblPhoneNumber.Text = phoneInfo.Phone.Number;
                }

                LinkButton lnkRemove = e.Row.FindControl("lbtnRemove") as LinkButton;
                if (lnkRemove != null)
                {
                    // The command argument is the row's position, which matches the list position
                    // because the grid is bound directly to the list in order. For example, the
                    // third row stores "2".
                    lnkRemove.CommandArgument = e.Row.RowIndex.ToString(CultureInfo.InvariantCulture);
                }
            }
        }

        protected void gvPhoneNumber_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            if (e.CommandName == "RemovePhoneNumber")
            {
                // "2" becomes RemoveAt(2). Rebinding straight after the removal keeps row indexes
                // aligned with list positions for the next remove.
                int i = Convert.ToInt32(e.CommandArgument, CultureInfo.InvariantCulture);
                PhoneInformationList.RemoveAt(i);
                ShowPhoneNumbers();
            }
        }

        #endregion

        public override string DialogContainerCssClass
        {
            get
            {
                return "vendorContactDetailWorkFlow";
            }
        }
    }
}
