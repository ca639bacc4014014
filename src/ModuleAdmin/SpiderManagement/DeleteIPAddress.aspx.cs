/*
 * A confirmation dialog that deletes one IP address record. On the first request it copies the
 * "ipid" and "ipAddress" query values into ViewState, so they are still available on the postback
 * caused by clicking OK. OnOk looks the record up by id and deletes it only if it exists, then
 * reports Ok or Failed with the address text in the message.
 */
namespace EvlaRix.ModuleAdmin.SpiderManagement
{
    using System;
    using System.Globalization;
    using VerticalPlatform.Admin.Web;
    using VerticalPlatform.Admin.Web.UI;
    using VerticalPlatform.Core.Services;

    public class DeleteIPAddress : DialogBase
    {
        private SpiderManagementService _spiderService = ServiceFactory.CreateService<SpiderManagementService>();

        /// <summary>
        /// Used only in the result messages; it returns an empty string when nothing is stored.
        /// </summary>
        public string IPAddress
        {
            get
            {
                if (ViewState["IPAddress"] != null && !string.IsNullOrEmpty(ViewState["IPAddress"].ToString()))
                {
                    return ViewState["IPAddress"].ToString();
                }

                return string.Empty;
            }
            set
            {
                ViewState["IPAddress"] = value;
            }
        }

        /// <summary>
        /// Returns 0 when no id has been stored in ViewState.
        /// </summary>
        private int IPAddressId
        {
            get
            {
                if (ViewState["IPAddressId"] != null && !string.IsNullOrEmpty(ViewState["IPAddressId"].ToString()))
                {
                    return Convert.ToInt32(ViewState["IPAddressId"].ToString(), CultureInfo.InvariantCulture);
                }

                return 0;
            }
            set
            {
                ViewState["IPAddressId"] = value;
            }
        }

        public override string Title
        {
            get
            {
                return "Delete IP Address";
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                PopulateFromQueryString();
            }
        }

        private void PopulateFromQueryString()
        {
            // "ipAddress" is read only when "ipid" is present. A non-numeric ipid makes int.Parse
            // throw a FormatException.
            if (!string.IsNullOrEmpty(Request.QueryString["ipid"]))
            {
                IPAddressId = int.Parse(Request.QueryString["ipid"], CultureInfo.InvariantCulture);
                IPAddress = Request.QueryString["ipAddress"];
            }
        }

        public override void OnOk()
        {
            base.OnOk();
            // The lookup decides between deleting with an Ok message and reporting Failed without
            // deleting anything.
            var requestIpAddress = _spiderService.GetIPAddress(IPAddressId);

            if (requestIpAddress != null)
            {
                _spiderService.DeleteIPAddressById(IPAddressId);
                var message = " IP Address '" + IPAddress + "' deleted.";
                OnDialogEvent(this, DialogEventResult.Ok, message, true);
            }
            else
            {
                string message = " IP Address '" + IPAddress + "' deletion failed.";
                OnDialogEvent(this, DialogEventResult.Failed, message, true);
            }
        }

        /// <summary>
        /// OK triggers OnOk. Cancel closes the dialog without deleting.
        /// </summary>
        public override DialogButtons Buttons
        {
            get
            {
                return DialogButtons.OkCancel;
            }
        }
    }
}
