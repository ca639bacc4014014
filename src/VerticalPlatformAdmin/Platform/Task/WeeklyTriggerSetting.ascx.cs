/*
 * Edits the two settings of a weekly scheduler trigger, its start time and its day of week, for
 * the trigger whose id comes from the "trgid" query string. On the first request OnLoad fills the
 * day list and then copies the stored values into the controls. On save the stored setting
 * collection is fetched again, FillEmptySettings adds any missing entries, the two entries are
 * overwritten from the controls and the whole collection goes back to the scheduler service. The
 * start time is kept as one "hour:minutes" string joined with TimeDelimiter, and the day as the
 * integer of DayOfWeek. When the id is missing or not a positive number, nothing is loaded or
 * saved.
 */
using System;
using System.Globalization;
using System.Web.UI;
using VerticalPlatform.Core.Web.UI.Extensions;
using VerticalPlatform.Core;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Core.Data.Collections.SettingCollections;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Data.Entities.Settings;
using System.Web.UI.WebControls;

namespace EvlaRix.Platform.Task
{
    public class WeeklyTriggerSetting : DialogBase

    {
        /// <summary>
        /// Created once per control instance; every read and write of trigger data in this dialog
        /// goes through it.
        /// </summary>
        private SchedulerService _schedulerService = ServiceFactory.CreateService<SchedulerService>();
        /// <summary>
        /// Separates hour from minutes in the stored start time. It is used both to split on load
        /// and to join on save, so both sides stay in step.
        /// </summary>
        private const char TimeDelimiter = ':';
        /// <summary>
        /// Cache for TriggerId; it stays 0 until a positive id is parsed.
        /// </summary>
        private int _triggerId;

        protected DropDownList ddlWeeklyTriggerDayOfWeek;
        protected TextBox txtStartTimeHour;
        protected CompareValidator startTimeHourValidator;
        protected TextBox txtStartTimeMinutes;
        protected CompareValidator startTimeMinutesValidator;

        // Properties
        private int TriggerId
        {
            get
            {
                // Only a positive cached id skips the lookup, so when the query string is missing
                // or bad the parse is retried on each access and the property returns 0. Example:
                // "?trgid=42" gives 42, while "?trgid=abc" or no parameter gives 0.
                if (_triggerId <= 0)
                {
                    string triggerIdString = this.Request.QueryString["trgid"];
                    int triggerId;
                    if (!String.IsNullOrEmpty(triggerIdString) && int.TryParse(triggerIdString, out triggerId))
                    {
                        _triggerId = triggerId;
                    }
                }

                return _triggerId;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Filling only on the first request keeps values posted back by the user from being
            // replaced by stored ones. The day list must be filled before the settings so that
            // FindByValue can match the stored day.
            if (!IsPostBack)
            {
                PopulateWeeklyTriggerDayOfWeek();
                PopulateWeeklyTriggerSettings();
            }
        }

        private void PopulateWeeklyTriggerDayOfWeek()
        {
            // Item values are the DayOfWeek integers written with the invariant culture, from
            // Sunday as "0" through Saturday as "6", and the text is the enum name. The stored day
            // setting must use these same strings to be found on load.
            ddlWeeklyTriggerDayOfWeek.Items.Add(new ListItem(DayOfWeek.Sunday.ToString(), ((int)DayOfWeek.Sunday).ToString(CultureInfo.InvariantCulture)));
            ddlWeeklyTriggerDayOfWeek.Items.Add(new ListItem(DayOfWeek.Monday.ToString(), ((int)DayOfWeek.Monday).ToString(CultureInfo.InvariantCulture)));
            ddlWeeklyTriggerDayOfWeek.Items.Add(new ListItem(DayOfWeek.Tuesday.ToString(), ((int)DayOfWeek.Tuesday).ToString(CultureInfo.InvariantCulture)));
            ddlWeeklyTriggerDayOfWeek.Items.Add(new ListItem(DayOfWeek.Wednesday.ToString(), ((int)DayOfWeek.Wednesday).ToString(CultureInfo.InvariantCulture)));
            ddlWeeklyTriggerDayOfWeek.Items.Add(new ListItem(DayOfWeek.Thursday.ToString(), ((int)DayOfWeek.Thursday).ToString(CultureInfo.InvariantCulture)));
            ddlWeeklyTriggerDayOfWeek.Items.Add(new ListItem(DayOfWeek.Friday.ToString(), ((int)DayOfWeek.Friday).ToString(CultureInfo.InvariantCulture)));
            ddlWeeklyTriggerDayOfWeek.Items.Add(new ListItem(DayOfWeek.Saturday.ToString(), ((int)DayOfWeek.Saturday).ToString(CultureInfo.InvariantCulture)));            
        }

        private void PopulateWeeklyTriggerSettings()
        {
            if (TriggerId > 0)
            {
                TriggerSettingCollection triggerSettingCollection = _schedulerService.GetTriggerSettingCollection(TriggerId);
                string timeValue = triggerSettingCollection.GetSettingValue("WeeklyTriggerStartTime", String.Empty);
                // A stored "14:30" splits into "14" and "30". The default empty string splits into
                // one element, and a value with extra separators splits into more than two, so in
                // both cases the text boxes are left as they are.
                string[] timeValueArray = timeValue.Split(TimeDelimiter);
                if (timeValueArray.Length == 2)
                {
                    txtStartTimeHour.Text = timeValueArray[0];
                    txtStartTimeMinutes.Text = timeValueArray[1];
                }

                string dayOfWeek = triggerSettingCollection.GetSettingValue("WeeklyTriggerDayOfWeek", String.Empty);
                ListItem item = ddlWeeklyTriggerDayOfWeek.Items.FindByValue(dayOfWeek);
                // A stored value is selected only if it matches one of the seven items; otherwise
                // the list shows its first item, Sunday.
                if (item != null)
                {
                    ddlWeeklyTriggerDayOfWeek.SelectedValue = dayOfWeek;
                }
            }
        }

        public override void OnSave()
        {
            base.OnSave();
            
            // Without a positive id or an existing trigger, the method returns quietly and nothing
            // is saved or reported.
            if (TriggerId > 0)
            {
                Trigger trigger = _schedulerService.GetTriggerById(TriggerId);
                if (trigger != null)
                {
                    TriggerSettingCollection triggerSettingCollection = _schedulerService.GetTriggerSettingCollection(TriggerId);
                    // Adds entries for whichever of the two settings are missing from storage, so
                    // the loop below finds both names to write into.
                    FillEmptySettings(triggerSettingCollection);

                    // Only the two weekly settings are overwritten; any other settings in the
                    // collection are sent back unchanged.
                    foreach (TriggerSetting setting in triggerSettingCollection)
                    {
                        switch (setting.SettingName)
                        {
                            case "WeeklyTriggerStartTime":
                                // Hour and minutes are trimmed and joined as typed, with no
                                // padding or range check here: hour " 9 " and minutes "05" are
                                // stored as "9:05".
                                setting.SettingValue = String.Format("{0}{1}{2}",
                                    txtStartTimeHour.Text.Trim(),
                                    TimeDelimiter.ToString(CultureInfo.InvariantCulture),
                                    txtStartTimeMinutes.Text.Trim());
                                break;
                            case "WeeklyTriggerDayOfWeek":
                                setting.SettingValue = ddlWeeklyTriggerDayOfWeek.SelectedValue;
                                break;
                        }
                    }

                    // Only a DataException is caught here; it is logged and reported as a failed
                    // dialog event, and any other exception leaves the method.
                    try
                    {
                        _schedulerService.UpdateTriggerSettings(triggerSettingCollection);
                        OnDialogEvent(this, DialogEventResult.Ok, "Weekly Trigger '" + trigger.TriggerName + "' settings saved.", true);
                    }
                    catch (DataException ex)
                    {
                        Log.Error(ex);
                        OnDialogEvent(this, DialogEventResult.Failed, "Weekly Trigger '" + trigger.TriggerName + "' settings save failed.");
                    }
                }
            }
        }

        private void FillEmptySettings(TriggerSettingCollection triggerSettings)
        {
            // New entries carry only the name and the trigger id; the loop in OnSave fills in
            // their values before the collection is saved.
            if (!triggerSettings.HasSetting("WeeklyTriggerStartTime"))
            {
                TriggerSetting setting = new TriggerSetting
                {
                    SettingName = "WeeklyTriggerStartTime",
                    TriggerId = TriggerId
                };

                triggerSettings.Add(setting);
            }

            if (!triggerSettings.HasSetting("WeeklyTriggerDayOfWeek"))
            {
                TriggerSetting setting = new TriggerSetting
                {
                    SettingName = "WeeklyTriggerDayOfWeek",
                    TriggerId = TriggerId
                };

                triggerSettings.Add(setting);
            }
        }

        /// <summary>
        /// Gets the title of the dialog
        /// </summary>
        public override string Title
        {
            get
            {
                return "Add/Edit Weekly Trigger Settings";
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
