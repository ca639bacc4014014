/*
 * Code-behind for a page whose OK button redirects the browser to the URL returned by
 * Navigation.GetLoginPageUrl.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace EvlaRix
{
    public class SessionTimeout : System.Web.UI.Page
    {
        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected HtmlImage Img1;
        protected Button btnOk;

        protected void btnOk_Click(object sender, EventArgs e)
        {
            // The single-argument Redirect ends the current response, so any code added after this
            // call would not run.
            Response.Redirect(Navigation.GetLoginPageUrl());
        }
    }
}
