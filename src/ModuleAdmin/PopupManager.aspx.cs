/*
 * Loads a popup user control chosen by the pconid query-string value into the phPopupContainer
 * placeholder on every page load. When that control is a module instance settings dialog, it first
 * receives the instance id from minsid and the page id of that instance.
 */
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
            // A missing pconid gives 0 through Convert.ToInt32, and non-numeric text throws
            // FormatException; the integer is cast to PopupControl unchecked, so values outside
            // the enum still reach GetControlPath.
            PopupControl popupControl = (PopupControl)Convert.ToInt32(Request.QueryString["pconid"], CultureInfo.InvariantCulture);
            string controlPath = PopupControlPath.GetControlPath(popupControl);
            if (!string.IsNullOrEmpty(controlPath))
            {
                Control control = base.LoadControl(controlPath);
                if (control != null)
                {
                    this.SetModuleInstance(control as EvlaRix.Platform.ModuleInstanceSettings.DialogSettingBase);
                    control.ID = "PopupControl";
                    this.phPopupContainer.Controls.Clear();
                    this.phPopupContainer.Controls.Add(control);
                }
            }
        }

        /// <summary>
        /// Hands a module instance settings dialog its instance (minsid) and the instance's page, before its OnInit loads the settings.
        /// </summary>
        private void SetModuleInstance(EvlaRix.Platform.ModuleInstanceSettings.DialogSettingBase settingDialog)
        {
            int moduleInstanceId;
            if (settingDialog != null && int.TryParse(Request.QueryString["minsid"], NumberStyles.Integer, CultureInfo.InvariantCulture, out moduleInstanceId))
            {
                var moduleInstance = VerticalPlatform.Core.Services.ServiceFactory.CreateService<VerticalPlatform.Core.Services.ModuleService>().GetModuleInstance(moduleInstanceId);
                settingDialog.ModuleInstanceId = moduleInstanceId;
                // PageId falls back to 0 when no module instance is found for the id or when its
                // PageId is null.
                settingDialog.PageId = moduleInstance == null ? 0 : moduleInstance.PageId.GetValueOrDefault();
            }
        }
    }
}
