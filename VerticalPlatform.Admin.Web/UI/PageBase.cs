using System;
using System.Web;
using System.Web.Security;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Admin.Web.UI
{
    /// <summary>
    /// Base of the admin pages: a page opens only for a signed-in user whose roles hold its subsystem and operation.
    /// </summary>
    public abstract class PageBase : System.Web.UI.Page
    {
        protected abstract AdminSubsystem Subsystem { get; }

        protected abstract AdminOperation Operation { get; }

        /// <summary>
        /// Gets the id of the site chosen in the shell.
        /// </summary>
        protected int SiteId
        {
            get { return AdminContext.Current.Site.Id; }
        }

        /// <summary>
        /// Hides Page.ContentType (the response's MIME type, which no admin page sets), so that ContentType.X in the pages
        /// names the platform's content types, as the pages use it.
        /// </summary>
        protected new ContentType ContentType { get; set; }

        protected override void OnPreInit(EventArgs e)
        {
            base.OnPreInit(e);

            RedirectWhenSignedOut(this.Context);
            if (!AdminContext.IsAuthorized(this.Subsystem, this.Operation))
            {
                this.Response.Redirect(VirtualPathUtility.ToAbsolute("~/UnauthorizedAccess.aspx"), true);
            }
        }

        /// <summary>
        /// Ends the request with a redirect when the session holds no AdminContext: to SessionTimeout.aspx for a
        /// Forms-authenticated user (the session expired), else to the login page.
        /// </summary>
        internal static void RedirectWhenSignedOut(HttpContext context)
        {
            if (AdminContext.Current == null)
            {
                if (context.Request.IsAuthenticated)
                {
                    context.Response.Redirect(VirtualPathUtility.ToAbsolute("~/SessionTimeout.aspx"), true);
                }
                else
                {
                    FormsAuthentication.RedirectToLoginPage();
                    context.Response.End();
                }
            }
        }
    }
}
