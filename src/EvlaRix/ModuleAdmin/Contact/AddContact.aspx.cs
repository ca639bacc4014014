/*
 * Admin page for adding contacts. It reports the MainContent subsystem and WriteAccess operation
 * to its PageBase base, and its load handler only sets the page title.
 */
using System;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Entities;

namespace EvlaRix.ModuleAdmin.Contact
{
    public partial class AddContact : PageBase
    {
        protected override AdminSubsystem Subsystem
        {
            get
            {
                return AdminSubsystem.MainContent;
            }
        }

        protected override AdminOperation Operation
        {
            get
            {
                return AdminOperation.WriteAccess;
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // The title is set on every request, postbacks included.
            Title = "Add Contacts";

        }
    }
}
