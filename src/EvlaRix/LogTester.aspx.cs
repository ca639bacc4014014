/*
 * Admin page whose button writes one fixed error entry through Log.Error and reports on a label
 * whether the write succeeded, showing the full exception text if it threw.
 */
using System;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.Helpers;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data.Entities;

namespace EvlaRix
{
    public partial class LogTester : PageBase
    {
        /// <summary>
        /// PageBase overrides that class this page under the access-management subsystem and the
        /// login operation.
        /// </summary>
        protected override AdminSubsystem Subsystem
        {
            get { return AdminSubsystem.ACCESSMANAG; }
        }

        protected override AdminOperation Operation
        {
            get { return AdminOperation.LOGIN; }
        }

        protected void btnLog_Click(object sender, EventArgs e)
        {
            try
            {
                Log.Error("Test error message from dev team to check logging functionality.");
                lblMessage.Text = "Error logged successfully. Please check the log files.";
            }
            catch (Exception ex)
            {
                // The whole exception, stack trace included, goes to the label so a failed log
                // write can be diagnosed from the page itself.
                lblMessage.Text = ex.ToString();
            }
        }
    }
}
