/*
 * Edits the single start date-time setting of a one-time scheduler trigger, identified by the
 * "trgid" query string. The first non-postback load shows the stored "OnetimeTriggerStartDateTime"
 * value, and every load registers the time-picker script include. OnSave reloads the trigger's
 * settings and adds a blank start entry if none exists. It accepts the text box value only if it
 * matches an exact date-time pattern, then saves the collection through SchedulerService. A format
 * mismatch raises a failure event and returns before anything is written.
 */
namespace EvlaRix.Platform.Task
{
    using System;
    using System.Web.UI.WebControls;
    using System.Globalization;

    using VerticalPlatform.Admin.Web.UI;
    using VerticalPlatform.Admin.Web.Security;
    using VerticalPlatform.Core;
    using VerticalPlatform.Core.Data;
    using VerticalPlatform.Core.Services;
    using VerticalPlatform.Core.Data.Collections.SettingCollections;
    using VerticalPlatform.Core.Data.Entities;
    using VerticalPlatform.Core.Data.Entities.Settings;
    
    public partial class OnetimeTriggerSetting : DialogBase
    {
        private const string TimeDelimiter = ":";
        private const string DateTimeSeparater = " ";
        private SchedulerService _schedulerService = ServiceFactory.CreateService<SchedulerService>();
        private int _triggerId;

        /// <summary>
        /// Cached like the hourly dialog: "?trgid=7" yields 7, while an absent or unparsable value
        /// stays 0 and is re-read on the next access.
        /// </summary>
        private int TriggerId
        {
            get
            {
                if (_triggerId <= 0)
                {
                    string trgId = Request.QueryString["trgid"];

                    if (!string.IsNullOrEmpty(trgId) && int.TryParse(trgId, out int intValue))
                    {
                        _triggerId = intValue;
                    }
                }

                return _triggerId;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (!IsPostBack)
            {
                this.PopulateHourlyTriggerSettings();
            }

            // Runs on postbacks too, so the picker script is present on every render of the
            // dialog.
            RegisterJavaScriptFiles();
        }
        
        private void PopulateHourlyTriggerSettings()
        {
            if (this.TriggerId > 0)
            {
                TriggerSettingCollection triggerSettings = _schedulerService.GetTriggerSettingCollection(TriggerId);
                string dailyTriggerStartTime = triggerSettings.GetSettingValue("OnetimeTriggerStartDateTime", string.Empty); 

                // An empty stored value leaves the box with whatever text the markup gives it.
                if (!string.IsNullOrEmpty(dailyTriggerStartTime))
                {
                    txtDailyTriggerStartDateTime.Text = dailyTriggerStartTime;
                }
            }
        }

        public override void OnSave()
        {
            base.OnSave();
            
            if (this.TriggerId > 0)
            {
                Trigger trigger = _schedulerService.GetTriggerById(TriggerId);

                if (trigger != null)
                {
                    var triggerSettings = _schedulerService.GetTriggerSettingCollection(TriggerId);
                    // Ensures the start entry exists so the loop below always reaches the
                    // validation case, even for a trigger saved before without one.
                    FillEmptySettings(triggerSettings);

                    foreach (TriggerSetting ts in triggerSettings)
                    {
                        switch (ts.SettingName)
                        {
                            case "OnetimeTriggerStartDateTime":
                            {
                                // time format check
                                DateTime input;
                                // The raw, untrimmed text must match the pattern exactly under the
                                // invariant culture, so leading spaces or a time with no date part
                                // (for example "10:00") fail. The parsed value is only a check;
                                // the original text is what gets stored.
                                if (DateTime.TryParseExact(this.txtDailyTriggerStartDateTime.Text, @"MM/dd/yyyy HH:mm:ss tt", CultureInfo.InvariantCulture, DateTimeStyles.None, out input))
                                {
                                    ts.SettingValue = txtDailyTriggerStartDateTime.Text;
                                }
                                else
                                {
                                    OnDialogEvent(this, DialogEventResult.Faild, "Onetime Trigger '" + trigger.TriggerName + "' settings save failed. Start date-time is not in the expected format.");
                                    // Returning here skips UpdateTriggerSettings entirely, so no
                                    // setting in the collection is saved on a format error.
                                    return;
                                }
                            } 

                            break;
                        }
                    }

                    try
                    {
                        _schedulerService.UpdateTriggerSettings(triggerSettings);
                        OnDialogEvent(this, DialogEventResult.Success, "Onetime Trigger '" + trigger.TriggerName + "' settings saved.", true);
                    }
                    catch (DataException ex)
                    {
                        Log.Error(ex); 
                        OnDialogEvent(this, DialogEventResult.Faild, "Onetime Trigger '" + trigger.TriggerName + "' settings save failed.");
                    }
                }
            }
        }

        private void FillEmptySettings(TriggerSettingCollection triggerSettings)
        {
            if (!triggerSettings.HasSetting("OnetimeTriggerStartDateTime"))
            {
                TriggerSetting ts = new TriggerSetting();
                ts.SettingName = "OnetimeTriggerStartDateTime";
                ts.TriggerId = TriggerId;
                triggerSettings.Add(ts);
            }
        }

        public override string Title
        {
            get
            {
                return "Add/Edit Onetime Trigger Settings";
            }
        }

        public override bool RefreshParentOnClose
        {
            get
            {
                return false;
            }
        }

        private void RegisterJavaScriptFiles()
        {
            // The "TimePicker" key check stops the include from being registered twice when the
            // page or a control has already added it.
            if (!Page.ClientScript.IsClientScriptIncludeRegistered("TimePicker")) 
            {
                Page.ClientScript.RegisterClientScriptInclude("TimePicker", ResolveUrl("~/Js/JQuery/jquery-ui-timepicker-addon.js"));
            }
        }
    }
}
