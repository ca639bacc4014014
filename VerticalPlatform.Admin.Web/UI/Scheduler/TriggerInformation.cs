using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Admin.Web.UI.Scheduler
{
    /// <summary>
    /// A trigger with its settings and the addresses of its edit and settings dialogs (AjaxService.GetTriggerSettings).
    /// </summary>
    public class TriggerInformation
    {
        public TriggerInformation()
        {
            this.TriggerSettings = new List<TriggerSetting>();
        }

        public int TriggerId { get; set; }

        public TriggerType TriggerType { get; set; }

        public List<TriggerSetting> TriggerSettings { get; set; }

        public string EditPopupDialogUrl { get; set; }

        public string SettingPopupDialogUrl { get; set; }
    }
}
