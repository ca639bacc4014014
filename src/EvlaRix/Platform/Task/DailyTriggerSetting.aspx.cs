/*
 * Edits the settings of a daily scheduler trigger (start date, start time and the task it
 * performs) inside an admin dialog keyed by the trgid query value. On the first request the task
 * dropdown is filled from two DailyTriggerPerformTask values, and then the stored settings are
 * copied into the form, with the start time split at ':' into hour and minute boxes. On save the
 * trigger and its settings are reloaded and any missing rows are added. Each row is overwritten
 * from the form, with hour and minutes joined back with ':', and the collection is written through
 * SchedulerService. The result is reported through OnDialogEvent.
 */
using System;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Collections.SettingCollections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Data.Entities.Settings;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;

namespace EvlaRix.Platform.Task
{
    public class DailyTriggerSetting : DialogBase
    {
        protected DropDownList ddlDailyTriggerPerformTask;
        protected TextBox txtStartTimeHour;
        protected CompareValidator startTimeHourValidator;
        protected TextBox txtStartTimeMinutes;
        protected CompareValidator startTimeMinutesValidator;
        protected TextBox txtDailyTriggerStartDate;

        private SchedulerService _schedulerService = ServiceFactory.CreateService<SchedulerService>();
        /// <summary>
        /// Separator between hour and minutes in the stored start time, as in "09:30".
        /// </summary>
        private const char TimeDelimiter = ':';
        private int _triggerId;

        /// <summary>
        /// Parses trgid from the query string and caches it in _triggerId, so ?trgid=8 gives 8. A
        /// missing or non-numeric value leaves 0, which callers treat as no trigger.
        /// </summary>
        private int TriggerId
        {
            get
            {
                if (_triggerId <= 0)
                {
                    string trgId = Request.QueryString["trgid"];
                    int trgid;
                    if (!string.IsNullOrEmpty(trgId) && int.TryParse(trgId, out trgid))
                    {
                        _triggerId = trgid;
                    }
                }
                return _triggerId;
            }
        }

        public override bool Validate()
        {
            return base.Validate();
        }

        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);

            if (!IsPostBack)
            {
                // The dropdown must be filled before the settings are read, because selecting the
                // stored task looks its value up among the dropdown's items.
                PopulateDailyTriggerPerformTask();
                PopulateDailyTriggerSettings();
            }
        }

        private void PopulateDailyTriggerSettings()
        {
            if (TriggerId > 0)
            {
                TriggerSettingCollection triggerSettings = _schedulerService.GetTriggerSettingCollection(TriggerId);

                var startTime = triggerSettings.GetSettingValue(TriggerSetting.DailyTriggerStartTime, string.Empty);
                // "09:30" splits into "09" and "30" and fills both boxes. An empty value, or one
                // with no colon or more than one, gives a length other than 2 and leaves both
                // boxes as they are.
                var splittedStartTime = startTime.Split(TimeDelimiter);
                if (splittedStartTime.Length == 2)
                {
                    txtStartTimeHour.Text = splittedStartTime[0];
                    txtStartTimeMinutes.Text = splittedStartTime[1];
                }

                // The start date is shown as stored, with no parsing, and a missing setting blanks
                // the box.
                txtDailyTriggerStartDate.Text = triggerSettings.GetSettingValue(TriggerSetting.DailyTriggerStartDate, string.Empty);

                var performTask = triggerSettings.GetSettingValue(TriggerSetting.DailyTriggerPerformTask, string.Empty);
                // A stored value that is not among the items, such as an empty one, leaves the
                // dropdown's default selection in place.
                ListItem li = ddlDailyTriggerPerformTask.Items.FindByValue(performTask);
                if (li != null)
                {
                    ddlDailyTriggerPerformTask.SelectedValue = performTask;
                }
            }
        }

        private void PopulateDailyTriggerPerformTask()
        {
            // Each item shows the enum's display name and uses the enum's integer value, written
            // in invariant culture, as its item value; that number is what gets stored on save.
            ddlDailyTriggerPerformTask.Items.Add(new ListItem(
                                                     EnumHelper.GetDailyTriggerPerformTaskName(
                                                         DailyTriggerPerformTask.ImportProduct),
                                                     ((int) DailyTriggerPerformTask.ImportProduct).ToString(
                                                         CultureInfo.InvariantCulture)));

            ddlDailyTriggerPerformTask.Items.Add(new ListItem(
                                                     EnumHelper.GetDailyTriggerPerformTaskName(
                                                         DailyTriggerPerformTask.ImportTaxonomy),
                                                     ((int) DailyTriggerPerformTask.ImportTaxonomy).ToString(
                                                         CultureInfo.InvariantCulture)));
        }

        public override void OnSave()
        {
            // The base save runs before this trigger's settings are written.
            base.OnSave();

            if (TriggerId > 0)
            {
                // The trigger is loaded to confirm it exists and to name it in the messages; if it
                // is null, nothing is saved.
                VerticalPlatform.Core.Data.Entities.Trigger trigger = _schedulerService.GetTriggerById(TriggerId);

                if (trigger != null)
                {
                    TriggerSettingCollection triggerSettings = _schedulerService.GetTriggerSettingCollection(TriggerId);

                    // Adds rows for any of the three settings not yet stored, so the loop below
                    // assigns all three.
                    FillEmptySettings(triggerSettings);

                    foreach (TriggerSetting triggerSetting in triggerSettings)
                    {
                        switch (triggerSetting.SettingName)
                        {
                            case TriggerSetting.DailyTriggerStartDate:
                                triggerSetting.SettingValue = txtDailyTriggerStartDate.Text.Trim();
                                break;
                            case TriggerSetting.DailyTriggerStartTime:
                                // Hour and minutes are joined as typed, so 9 and 5 are stored as
                                // "9:5" with no zero padding. That string still splits into two
                                // parts on the next load.
                                triggerSetting.SettingValue = txtStartTimeHour.Text.Trim() + TimeDelimiter.ToString(CultureInfo.InvariantCulture) + txtStartTimeMinutes.Text.Trim();
                                break;
                            case TriggerSetting.DailyTriggerPerformTask:
                                // Stores the selected item's value, which is the integer of the
                                // chosen DailyTriggerPerformTask.
                                triggerSetting.SettingValue = ddlDailyTriggerPerformTask.SelectedValue;
                                break;
                        }
                    }

                    try
                    {
                        _schedulerService.UpdateTriggerSettings(triggerSettings);
                        OnDialogEvent(this, DialogEventResult.Success, 
                                      "Daily Trigger '" + trigger.TriggerName + "' settings saved.", true);
                    }
                    catch (VerticalPlatform.Core.Data.DataException exception)
                    {
                        VerticalPlatform.Core.Log.Error(exception);
                        OnDialogEvent(this, DialogEventResult.Error,
                                      "Daily Trigger '" + trigger.TriggerName + "' settings save failed.");
                    }
                }
            }
        }        

        /// <summary>
        /// Each of the three settings that is not yet stored gets a new row with its name and
        /// TriggerId and no value, and OnSave sets the value. HasSetting prevents a duplicate row
        /// for a name already present.
        /// </summary>
        private void FillEmptySettings(TriggerSettingCollection triggerSettings)
        {
            if (!triggerSettings.HasSetting(TriggerSetting.DailyTriggerStartDate))
            {
                var setting = new TriggerSetting();
                setting.SettingName = TriggerSetting.DailyTriggerStartDate;
                setting.TriggerId = TriggerId;
                triggerSettings.Add(setting);
            }
            if (!triggerSettings.HasSetting(TriggerSetting.DailyTriggerStartTime))
            {
                var setting = new TriggerSetting();
                setting.SettingName = TriggerSetting.DailyTriggerStartTime;
                setting.TriggerId = TriggerId;
                triggerSettings.Add(setting);
            }
            if (!triggerSettings.HasSetting(TriggerSetting.DailyTriggerPerformTask))
            {
                var setting = new TriggerSetting();
                setting.SettingName = TriggerSetting.DailyTriggerPerformTask;
                setting.TriggerId = TriggerId;
                triggerSettings.Add(setting);
            }
        }

        public override string Title
        {
            get
            {
                return "Add/Edit Daily Trigger Settings";
            }
        }

        public override bool RefreshParentOnClose
        {
            get 
            { 
                return false; 
            }
        }
    }
}
