/*
 * Edits the vendor's fixed URL path held in VendorInfoModel.FixedUrl. OnInit fills the text box
 * from the model, Validate checks the trimmed text, and Save writes it back without checking, so
 * Validate is expected to run first.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using VerticalPlatform.Admin.Web.UI;
using EvlaRix.Helpers;

namespace EvlaRix.ModuleAdmin.Vendors
{
    public partial class FixedUrlControl : ControlBase
    {
        #region Page Events

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            SetControlData();
        }

        #endregion

        #region Private Methods

        private void SetControlData()
        {
            txtFixedUrl.Text = VendorInfoModel.FixedUrl.Url;
        }

        #endregion

        #region Save Event

        public override bool Validate()
        {
            bool isValid = true;
            StringBuilder message = new StringBuilder();

            // Whitespace-only input counts as empty.
            if (String.IsNullOrEmpty(txtFixedUrl.Text.Trim()))
            {
                isValid = false;
                message.Append("Please enter a fixed url.");
            }
            else
            {
                // One or more segments, each "/" plus letters or digits, with "_" parts before any
                // "-" parts, then a trailing "/". "/acme-tools/" matches; "/acme" and "/a-b_c/"
                // fail.
                Regex fixedUrlRegex = new Regex(@"^((?:\/[a-zA-Z0-9]+(?:_[a-zA-Z0-9]+)*(?:\-[a-zA-Z0-9]+)*)+)/$");
                
                if (!fixedUrlRegex.IsMatch(txtFixedUrl.Text.Trim()))
                {
                    isValid = false;
                    message.Append("Fixed url is not in correct format.");
                }
            }
            if (!isValid)
            {
                // At most one of the two messages can be present here.
                NotifyHelper.SetMessage(message.ToString(), "warning");
            }
            return isValid;
        }

        public override void Save()
        {
            VendorInfoModel.FixedUrl.Url = txtFixedUrl.Text.Trim();
        }

        #endregion
    }
}
