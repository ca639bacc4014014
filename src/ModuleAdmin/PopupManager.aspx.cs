namespace EvlaRix.ModuleAdmin
{
    using System;
    using System.Globalization;
    using System.Web.UI;

    public partial class PopupManager : System.Web.UI.Page
    {
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this.LoadControl();
        }

        private void LoadControl()
        {
            PopupControl popupControl = (PopupControl)Convert.ToInt32(Request.QueryString["pconid"], CultureInfo.InvariantCulture);
            string controlPath = PopupControlPath.GetControlPath(popupControl);
            if (!string.IsNullOrEmpty(controlPath))
            {
                Control control = base.LoadControl(controlPath);
                if (control != null)
                {
                    control.ID = "PopupControl";
                    this.phPopupContainer.Controls.Clear();
                    this.phPopupContainer.Controls.Add(control);
                }
            }
        }
    }
}
