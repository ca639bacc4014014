/*
 * This code-behind drives a dialog that creates or edits the send schedule of one bulk-email
 * campaign type. OnInit reads the campaign type id and the "n" flag from the query string and
 * builds the title. On first load it fills the time zones and either shows the stored schedule or
 * defaults to the one-time view. The radio list picks a ScheduleType, and SetActiveView maps it to
 * MultiView index 0–3. Validate checks the fields of the active view by that index. SaveSchedule
 * reuses or creates the Schedule, builds the matching one-time, daily, weekly or monthly record
 * from the shared time dropdowns and date boxes, and passes both to BulkEmailService.
 */
using System;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections.ObjectModel;
using System.Data.SqlClient;
using System.Data.Common;
using System.Data.OleDb;
using System.Web.Configuration;
using System.Transactions;
using System.Linq.Expressions;
using System.Globalization;

using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Admin.Web.UI;

namespace EvlaRix.ModuleAdmin.BulkEmail
{
    public partial class AddCampaignSchedule : DialogBase
    {
        #region Class variables
        /// <summary>
        /// Both parsing and display use this pattern, and parsing uses the invariant culture, so
        /// input must be four-digit year, two-digit month and two-digit day separated by slashes.
        /// </summary>
        const string SchedulerDateFormat = "yyyy/MM/dd";

        /// <summary>
        /// Campaign type service
        /// </summary>
        private BulkEmailService _bulkEmailService = ServiceFactory.CreateService<BulkEmailService>();
        /// <summary>
        /// Supplies the Schedule record and the type-specific child records, each looked up by the
        /// Schedule's Id.
        /// </summary>
        private SchedulerService _schedulerService = ServiceFactory.CreateService<SchedulerService>();

        /// <summary>
        /// Stays 0 when "cmptypeid" is missing or not an integer, and GetCampaignType is then
        /// called with 0.
        /// </summary>
        private int _campaignTypeId = 0;
        /// <summary>
        /// True when the "n" query parameter has any non-empty value; it switches Buttons,
        /// SaveAndContinueButtonCaption and DialogContainerCssClass to the new-campaign-type
        /// workflow.
        /// </summary>
        private bool _newCampaignType = false;
        /// <summary>
        /// Set on every request in OnInit, so Title is ready whenever the dialog frame reads it.
        /// </summary>
        private string _title;
        #endregion

        public override string Title
        {
            get { return _title; }
        }

        public override bool RefreshParentOnClose
        {
            get { return true; }
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // Only the presence of a value matters; its content is never read.
            if (!string.IsNullOrEmpty(Request.QueryString["n"]))
            {
                _newCampaignType = true;
            }
            string campaignid = Request.QueryString["cmptypeid"];
            int temp = 0;
            // TryParse also rejects signs, spaces or overflow, leaving the id at 0.
            if (!string.IsNullOrEmpty(campaignid) && int.TryParse(campaignid, out temp))
            {
                _campaignTypeId = temp;
            }
            CampaignType campaignType = _bulkEmailService.GetCampaignType(_campaignTypeId);
            // The "Edit" wording appears only when the campaign type is already linked to a
            // schedule; a missing campaign type gives a title ending in an empty name.
            if (campaignType != null && campaignType.ScheduleId.HasValue)
            {
                _title = "Edit Schedule for Campaign Type - " + campaignType.Name;
            }
            else
            {
                _title = "Schedule for Campaign Type - " + (campaignType != null ? campaignType.Name : string.Empty);
            }
            // Runs on postbacks too, and before DisplaySchedule, which sets
            // ddlDayOfMonth.SelectedValue and needs the 1–31 items to exist.
            PopulateDropdownDayofMonth();
            if (!IsPostBack)
            {
                // Time zones are loaded only on the first request, before any code selects a time
                // zone value.
                SetTimeZones();
                if (campaignType != null && campaignType.ScheduleId.HasValue)
                {
                    // The schedule id comes from the campaign type, so the dialog always edits the
                    // schedule the campaign type points to.
                    Schedule existingSchedule = _schedulerService.GetSchedule(campaignType.ScheduleId.Value);
                    if (existingSchedule != null)
                    {
                        // If the id points to no record, the controls keep their markup defaults.
                        DisplaySchedule(existingSchedule);
                    }
                }
                else
                {
                    // Selecting by value requires this id to be among the system time zones just
                    // added; the time zone ids serve as list values.
                    ddlTimeZone.SelectedValue = "Pacific Standard Time";
                    // A new schedule starts on the one-time view, which also hides the start and
                    // end date fields.
                    SetActiveView(ScheduleType.Onetime);
                }
            }
        }

        /// <summary>
        /// Populate Dropdown (1-31) for dayofMonth for repeat every month selection only
        /// </summary>
        private void PopulateDropdownDayofMonth()
        {
            // Offers every day a month can have; ValidateDayOfMonth later rejects days that some
            // months in the range lack, such as 31.
            for(int i = 1; i <= 31; i++)
            {
                ddlDayOfMonth.Items.Add(i.ToString(CultureInfo.CurrentCulture));
            }
        }

        /// <summary>
        /// Set Time zones for the dropdwon
        /// </summary>
        private void SetTimeZones()
        {
            ReadOnlyCollection<TimeZoneInfo> timeZones = TimeZoneInfo.GetSystemTimeZones();
            foreach (TimeZoneInfo timeZone in timeZones)
            {
                // The readable DisplayName is shown while the Id is the value, and that Id is what
                // SaveSchedule stores as TimeZoneId and DisplaySchedule selects again.
                ddlTimeZone.Items.Add(new ListItem(timeZone.DisplayName, timeZone.Id));
            }
            ddlTimeZone.DataBind();
        }

        /// <summary>
        /// Save the schedule of the campaign type to database
        /// </summary>
        private void SaveSchedule()
        {
            // The campaign type is read again here rather than reused from OnInit, so the save
            // works on its current ScheduleId.
            CampaignType campaignType = _bulkEmailService.GetCampaignType(_campaignTypeId);
            Schedule schedule = null;
            // Reusing the existing Schedule keeps its Id, so the Get*Schedule helpers find and
            // update the existing child record instead of creating a second one.
            if (campaignType.ScheduleId.HasValue)
            {
                schedule = _schedulerService.GetSchedule(campaignType.ScheduleId.Value);
            }
            if (schedule == null)
            {
                schedule = new Schedule();
            }
            // The type comes from the radio list, while Validate goes by the active view index;
            // SetActiveView keeps the two aligned.
            schedule.ScheduleType = GetSelectedScheduleType();
            schedule.TimeZoneId = ddlTimeZone.SelectedValue;
            // Saving always enables the schedule, even if it was disabled before.
            schedule.Enabled = true;

            // There is no default branch: a type outside these four cases saves nothing.
            switch (schedule.ScheduleType)
            {
                case ScheduleType.Onetime:
                    OnetimeSchedule onetimeSchedule = GetOnetimeSchedule(schedule);
                    _bulkEmailService.SaveCampaignTypeSchedule(campaignType, schedule, onetimeSchedule);
                    break;
                case ScheduleType.Daily:
                    DailySchedule dailySchedule = GetDailySchedule(schedule);
                    _bulkEmailService.SaveCampaignTypeSchedule(campaignType, schedule, dailySchedule);
                    break;
                case ScheduleType.Weekly:
                    WeeklySchedule weeklySchedule = GetWeeklySchedule(schedule);
                    _bulkEmailService.SaveCampaignTypeSchedule(campaignType, schedule, weeklySchedule);
                    break;
                case ScheduleType.Monthly:
                    MonthlySchedule monthlySchedule = GetMonthlySchedule(schedule);
                    _bulkEmailService.SaveCampaignTypeSchedule(campaignType, schedule, monthlySchedule);
                    break;
            }
        }

        /// <summary>
        /// Save schedules
        /// </summary>
        public override void OnSave()
        {
            // Only DataException is handled here; format or other exceptions from the parsing
            // helpers leave this method.
            try
            {
                SaveSchedule();
                OnDialogEvent(this, DialogEventResult.SaveOperationSucceeded, "Campaign type schedule data saved.", true);
            }
            catch (DataException de)
            {
                // The service's exception message is appended directly after the fixed text.
                OnDialogEvent(this, DialogEventResult.SaveOperationFailed, "Campaign schedule data save failed." + de.Message);
            }
        }

        #region Daily schedule
        /// <summary>
        /// Get daily schedule to be saved to database
        /// </summary>
        private DailySchedule GetDailySchedule(Schedule schedule)
        {
            // This function is called when new or existing schedule data is saved.

            DailySchedule dailySchedule = _schedulerService.GetDailySchedule(schedule.Id);
            // A new DailySchedule is created when the schedule is new or has no daily record yet,
            // for example after switching from another type.
            if (dailySchedule == null)
            {
                dailySchedule = new DailySchedule();
            }
            // ParseExact here has no date part, so the result's date is the current date and only
            // the time of day matters; dropdown texts 09, 30 and PM would give 21:30.
            dailySchedule.Time = DateTime.ParseExact(ddlHour.SelectedItem.Text + ":" + ddlMinute.SelectedItem.Text + " " + ddlTime.SelectedItem.Text, "hh:mm tt", CultureInfo.InvariantCulture);
            // int.Parse throws on empty or non-numeric text, so this relies on the page validators
            // having accepted the interval box.
            dailySchedule.RecurrenceInterval = int.Parse(txtDailyRecurringPeriod.Text.Trim(), CultureInfo.InvariantCulture);
            // The start and end boxes are shared by the daily, weekly and monthly views, and
            // ValidateStartEndDates has checked them against the same format.
            dailySchedule.StartDate = DateTime.ParseExact(txtStartDate.Text.Trim(), SchedulerDateFormat, CultureInfo.InvariantCulture);
            dailySchedule.EndDate = DateTime.ParseExact(txtEndDate.Text.Trim(), SchedulerDateFormat, CultureInfo.InvariantCulture);
            dailySchedule.Enabled = true;
            return dailySchedule;
        }
        #endregion

        #region Weekly schedule
        /// <summary>
        /// Get weekly schedule to be saved to database
        /// </summary>
        private WeeklySchedule GetWeeklySchedule(Schedule schedule)
        {
            // This function is called when new or existing schedule data is saved.

            WeeklySchedule weeklySchedule = _schedulerService.GetWeeklySchedule(schedule.Id);
            if (weeklySchedule == null)
            {
                weeklySchedule = new WeeklySchedule();
            }
            // The dropdown value is the numeric DayOfWeek, where 0 is Sunday, and DisplaySchedule
            // writes the same integer back.
            weeklySchedule.Weekday = (DayOfWeek)int.Parse(ddlDayOfWeek.SelectedValue, CultureInfo.InvariantCulture);
            weeklySchedule.Time = DateTime.ParseExact(ddlHour.SelectedItem.Text + ":" + ddlMinute.SelectedItem.Text + " " + ddlTime.SelectedItem.Text, "hh:mm tt", CultureInfo.InvariantCulture);
            weeklySchedule.StartDate = DateTime.ParseExact(txtStartDate.Text.Trim(), SchedulerDateFormat, CultureInfo.InvariantCulture);
            weeklySchedule.EndDate = DateTime.ParseExact(txtEndDate.Text.Trim(), SchedulerDateFormat, CultureInfo.InvariantCulture);
            weeklySchedule.RecurrenceInterval = int.Parse(txtWeeklyRecurringPeriod.Text.Trim(), CultureInfo.InvariantCulture);
            weeklySchedule.Enabled = true;
            return weeklySchedule;
        }
        #endregion

        #region Monthly schedule
        /// <summary>
        /// Get monthly schedule to be saved to database
        /// </summary>
        private MonthlySchedule GetMonthlySchedule(Schedule schedule)
        {
            // This function is called when new or existing schedule data is saved.

            MonthlySchedule monthlySchedule = _schedulerService.GetMonthlySchedule(schedule.Id);
            if (monthlySchedule == null)
            {
                monthlySchedule = new MonthlySchedule();
            }
            // One of the 1–31 values from PopulateDropdownDayofMonth; Validate has already checked
            // that every month in the date range has this day.
            monthlySchedule.Day = int.Parse(ddlDayOfMonth.SelectedValue.Trim(), CultureInfo.InvariantCulture);
            monthlySchedule.Time = DateTime.ParseExact(ddlHour.SelectedItem.Text + ":" + ddlMinute.SelectedItem.Text + " " + ddlTime.SelectedItem.Text, "hh:mm tt", CultureInfo.InvariantCulture);
            monthlySchedule.StartDate = DateTime.ParseExact(txtStartDate.Text.Trim(), SchedulerDateFormat, CultureInfo.InvariantCulture);
            monthlySchedule.EndDate = DateTime.ParseExact(txtEndDate.Text.Trim(), SchedulerDateFormat, CultureInfo.InvariantCulture);
            monthlySchedule.RecurrenceInterval = int.Parse(txtMonthlyRecurringPeriod.Text.Trim(), CultureInfo.InvariantCulture);
            monthlySchedule.Enabled = true;
            return monthlySchedule;
        }
        #endregion

        #region Onetime schedule
        /// <summary>
        /// Get onetime schedule data to be saved to database
        /// </summary>
        private OnetimeSchedule GetOnetimeSchedule(Schedule schedule)
        {
            // This function is called when new or existing schedule data is saved.

            OnetimeSchedule onetimeSchedule = _schedulerService.GetOnetimeSchedule(schedule.Id);
            if (onetimeSchedule == null)
            {
                onetimeSchedule = new OnetimeSchedule();
            }
            // The date box and the three time dropdowns are joined into one string, such as date,
            // hyphen, then hour:minute and AM/PM, and parsed in a single exact format.
            onetimeSchedule.DateTime = DateTime.ParseExact(txtDate.Text + "-" +
                                        ddlHour.SelectedItem.Text + ":" + ddlMinute.SelectedItem.Text + 
                                        " " + ddlTime.SelectedItem.Text, "yyyy/MM/dd-hh:mm tt", CultureInfo.InvariantCulture);                
            onetimeSchedule.Enabled = true;
            return onetimeSchedule;
        }
        #endregion

        #region Validation
        /// <summary>
        /// Check for valid date format 
        /// </summary>
        public bool ValidateDate(string dateText)
        {
            DateTime temp;
            // The trimmed text must match the format exactly in the invariant culture; any other
            // form, such as a hyphenated date or a single-digit month, returns false.
            return DateTime.TryParseExact(dateText.Trim(), SchedulerDateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out temp);
        }

        /// <summary>
        /// Adds a message to errorMessage for every failed check instead of stopping at the first,
        /// and checks the range only when both dates parse.
        /// </summary>
        public bool ValidateStartEndDates(string startDateText, string endDateText, StringBuilder errorMessage)
        {
            bool valid = true;
            if (string.IsNullOrEmpty(startDateText.Trim()))
            {
                valid = false;
                errorMessage.Append("Please enter the start date. ");
            }
            else
            {
                if (!ValidateDate(startDateText))
                {
                    valid = false;
                    errorMessage.Append("Please enter a valid start date in yyyy/MM/dd format. ");
                }
            }
            if (string.IsNullOrEmpty(endDateText.Trim()))
            {
                valid = false;
                errorMessage.Append("Please enter the end date. ");
            }
            else
            {
                if (!ValidateDate(endDateText))
                {
                    valid = false;
                    errorMessage.Append("Please enter a valid end date in yyyy/MM/dd format. ");
                }
            }
            if (valid)
            {
                // Chec for valid range
                DateTime startDate;
                // Both texts are known to parse at this point, so the return values are not
                // checked.
                DateTime.TryParseExact(startDateText.Trim(), SchedulerDateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out startDate);
                DateTime endDate;
                DateTime.TryParseExact(endDateText.Trim(), SchedulerDateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out endDate);
                // Equal start and end dates pass, and so does an end date exactly one year after
                // the start; one day more is rejected.
                if (endDate < startDate)
                {
                    valid = false;
                    errorMessage.Append("Please enter a end date later than start date. ");
                }
                else if (endDate > startDate.AddYears(1))
                {
                    valid = false;
                    errorMessage.Append("End date should not be later than one year of start date. ");
                }                
            }

            return valid;
        }

        #region Dialog Members

        /// <summary>
        /// Validate the schedule input
        /// </summary>
        public override bool Validate()
        {
            // Any failure is reported through a single SaveOperationFailed dialog event that
            // carries all collected messages, and false is returned.
            bool valid = true;
            StringBuilder errorMessage = new StringBuilder();
            // The index-to-type mapping here must match SetActiveView: 0 one-time, 1 daily, 2
            // weekly, 3 monthly.
            switch(mvCampaignSchedule.ActiveViewIndex)
            {
                case 0: // Onetime schedule
                    if (string.IsNullOrEmpty(txtDate.Text.Trim()))
                    {
                        valid = false;
                        errorMessage.Append("Please enter the date. ");
                    }
                    else
                    {
                        // ValidateDate trims its argument, so surrounding spaces pass here.
                        if (!ValidateDate(txtDate.Text))
                        {
                            valid = false;
                            errorMessage.Append("Please enter a valid date in yyyy/MM/dd format. ");
                        }
                    }
                    break;
                case 1: // Daily schedule
                    valid = ValidateStartEndDates(txtStartDate.Text, txtEndDate.Text, errorMessage);
                    break;
                case 2: // Weekly schedule
                    valid = ValidateStartEndDates(txtStartDate.Text, txtEndDate.Text, errorMessage);
                    break;
                case 3: // Monthly schedule
                    if (string.IsNullOrEmpty(ddlDayOfMonth.SelectedValue.Trim()))
                        errorMessage.Append("Please enter the day of month. ");
                    else
                    {
                        int temp;
                        if (!int.TryParse(ddlDayOfMonth.SelectedValue.Trim(), out temp))
                            errorMessage.Append("Please enter an integer for day of month. ");
                    }
                    // The date range must pass before ValidateDayOfMonth runs, because that method
                    // reads both date boxes.
                    valid = ValidateStartEndDates(txtStartDate.Text, txtEndDate.Text, errorMessage);
                    if (valid)
                    {
                        valid = ValidateDayOfMonth(errorMessage);
                    }
                    break;
            }
            if (!valid)
            {
                // The messages are joined into one string, each followed by a space.
                OnDialogEvent(this, DialogEventResult.SaveOperationFailed, errorMessage.ToString());
            }
            return valid;
        }

        /// <summary>
        /// Validate that day of the month is valid for all months during date range
        /// </summary>
        private bool ValidateDayOfMonth(StringBuilder errorMessage)
        {
            DateTime startDate;
            // Reached only after ValidateStartEndDates has accepted both boxes.
            DateTime.TryParse(txtStartDate.Text.Trim(), out startDate);
            DateTime endDate;
            DateTime.TryParse(txtEndDate.Text.Trim(), out endDate);

            string checkDate;
            DateTime temp;
            bool validDayOfMonth = true;
            // Each month is numbered as year*12 + month-1, so the loop covers every calendar month
            // from the start month to the end month inclusive; year 10, month 12 gives 131, and
            // 131/12 = 10 with 131%12+1 = 12 turns it back.
            for (int month = startDate.Year * 12 + startDate.Month - 1; month <= endDate.Year * 12 + endDate.Month - 1; month++)
            {
                // Builds a year/month/day string for the chosen day in that month; a day such as
                // 30 fails to parse for February, so one short month in the range rejects the
                // choice.
                checkDate = string.Format(CultureInfo.InvariantCulture, "{0}/{1}/{2}", month / 12, month % 12 + 1, ddlDayOfMonth.SelectedValue.Trim());
                if (!DateTime.TryParse(checkDate, out temp))
                {
                    // The loop keeps going after a failure, but the result and the single message
                    // depend only on whether any month failed.
                    validDayOfMonth = false;
                }
            }

            if (!validDayOfMonth)
            {
                errorMessage.Append("Some months do not have " + ddlDayOfMonth.SelectedValue.Trim() + " days.");
            }
            return validDayOfMonth;
        }

        #endregion

        #endregion

        #region PopupPanel event handlers
        protected void rblCampaignScheduleType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Switches the visible view as the user changes the type, before anything is saved.
            SetActiveView(GetSelectedScheduleType());
        }

        /// <summary>
        /// Get seleted campaign schedule type
        /// </summary>
        private ScheduleType GetSelectedScheduleType()
        {
            // The radio values are the integer values of ScheduleType, the same form that
            // DisplaySchedule writes into SelectedValue.
            return (ScheduleType)int.Parse(rblCampaignScheduleType.SelectedValue, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Show/hide start date and end date fields based on selected multiview
        /// </summary>
        private void SetVisible(bool visible)
        {
            // Disabling the required validators together with hiding the boxes keeps empty date
            // boxes from blocking a one-time schedule.
            txtStartDate.Visible = visible;
            txtEndDate.Visible = visible;
            lblEndDate.Visible = visible;
            lblStartDate.Visible = visible;
            rfvStartDate.Enabled = visible;
            rfvEndDate.Enabled = visible;
        }

        /// <summary>
        /// Show an active multiview based on the schedule type
        /// </summary>
        private void SetActiveView(ScheduleType type)
        {
            switch (type)
            {
                case ScheduleType.Onetime:
                    // The view indexes must match the order of the views in the markup and the
                    // cases in Validate.
                    mvCampaignSchedule.ActiveViewIndex = 0;
                    SetVisible(false);
                    break;
                case ScheduleType.Daily:
                    mvCampaignSchedule.ActiveViewIndex = 1;
                    SetVisible(true);
                    break;
                case ScheduleType.Weekly:
                    mvCampaignSchedule.ActiveViewIndex = 2;
                    SetVisible(true);
                    break;
                case ScheduleType.Monthly:
                    mvCampaignSchedule.ActiveViewIndex = 3;
                    SetVisible(true);
                    break;
            }
        }

        /// <summary>
        /// Display existing schedule data.  Data is retrieved from database.
        /// </summary>
        private void DisplaySchedule(Schedule schedule)
        {
            // The type and view are set first, then the fields of that type are filled from its
            // child record.
            rblCampaignScheduleType.SelectedValue = ((int)schedule.ScheduleType).ToString(CultureInfo.InvariantCulture);
            SetActiveView(schedule.ScheduleType);
            // Setting SelectedValue needs the stored id to be in the list that SetTimeZones
            // loaded.
            ddlTimeZone.SelectedValue = schedule.TimeZoneId;
            DailySchedule dailySchedule;
            WeeklySchedule weeklySchedule;
            MonthlySchedule monthlySchedule;
            OnetimeSchedule onetimeSchedule;
            switch (schedule.ScheduleType)
            {
                case ScheduleType.Daily:
                    dailySchedule = _schedulerService.GetDailySchedule(schedule.Id);
                    if (dailySchedule != null)
                    {
                        DisplayTime(dailySchedule.Time);
                        txtDailyRecurringPeriod.Text = dailySchedule.RecurrenceInterval.ToString(CultureInfo.CurrentCulture);
                        // Dates are written in the same pattern that validation and saving parse.
                        txtStartDate.Text = dailySchedule.StartDate.ToString(SchedulerDateFormat, CultureInfo.CurrentCulture);
                        txtEndDate.Text = dailySchedule.EndDate.ToString(SchedulerDateFormat, CultureInfo.CurrentCulture);
                    }
                    break;
                case ScheduleType.Weekly:
                    weeklySchedule = _schedulerService.GetWeeklySchedule(schedule.Id);
                    if (weeklySchedule != null)
                    {
                        DisplayTime(weeklySchedule.Time);
                        txtStartDate.Text = weeklySchedule.StartDate.ToString(SchedulerDateFormat, CultureInfo.CurrentCulture);
                        txtEndDate.Text = weeklySchedule.EndDate.ToString(SchedulerDateFormat, CultureInfo.CurrentCulture);
                        txtWeeklyRecurringPeriod.Text = weeklySchedule.RecurrenceInterval.ToString(CultureInfo.CurrentCulture);
                        // Stored as the DayOfWeek integer to match the dropdown values read in
                        // GetWeeklySchedule.
                        ddlDayOfWeek.SelectedValue = ((int)weeklySchedule.Weekday).ToString(CultureInfo.InvariantCulture);
                    }
                    break;
                case ScheduleType.Monthly:
                    monthlySchedule = _schedulerService.GetMonthlySchedule(schedule.Id);
                    if (monthlySchedule != null)
                    {
                        DisplayTime(monthlySchedule.Time);
                        txtStartDate.Text = monthlySchedule.StartDate.ToString(SchedulerDateFormat, CultureInfo.CurrentCulture);
                        txtEndDate.Text = monthlySchedule.EndDate.ToString(SchedulerDateFormat, CultureInfo.CurrentCulture);
                        txtMonthlyRecurringPeriod.Text = monthlySchedule.RecurrenceInterval.ToString(CultureInfo.CurrentCulture);
                        ddlDayOfMonth.SelectedValue = monthlySchedule.Day.ToString(CultureInfo.InvariantCulture);
                    }
                    break;
                case ScheduleType.Onetime:
                    onetimeSchedule = _schedulerService.GetOnetimeSchedule(schedule.Id);
                    if (onetimeSchedule != null)
                    {
                        // The stored date and time are split between the date box and the time
                        // dropdowns, matching how GetOnetimeSchedule joins them.
                        txtDate.Text = onetimeSchedule.DateTime.ToString(SchedulerDateFormat, CultureInfo.CurrentCulture);
                        DisplayTime(onetimeSchedule.DateTime);
                    }
                    SetVisible(false);
                    break;
            }
        }

        /// <summary>
        /// Specifies the time portion of the schedule
        /// </summary>
        private void DisplayTime(DateTime time)
        {
            // "%h" gives the 12-hour hour without a leading zero and "%m" the minute without one,
            // so 21:05 selects "9", "5" and "PM"; the dropdown values must use these forms.
            ddlHour.SelectedValue = time.ToString("%h", CultureInfo.InvariantCulture);
            ddlMinute.SelectedValue = time.ToString("%m", CultureInfo.InvariantCulture);
            ddlTime.SelectedValue = time.ToString("tt", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// if new campaign type is being created then add 'Save and Create Groups' button
        /// </summary>
        public override DialogButtons Buttons
        {
            get
            {
                // A new campaign type goes through a workflow, so the dialog shows
                // Save-and-continue and Cancel instead of the base buttons.
                if (_newCampaignType)
                {
                    return DialogButtons.SaveAndContinue | DialogButtons.Cancel;
                }
                return base.Buttons;
            }
        }

        /// <summary>
        /// While creating a new campaign type change this button label to Save and Create Groups..
        /// </summary>
        public override string SaveAndContinueButtonCaption
        {
            get
            {
                // The caption changes only for the new-campaign-type workflow; otherwise the base
                // caption is used.
                if (_newCampaignType)
                {
                    return "Save and Create Groups";
                }
                else
                {
                    return base.SaveAndContinueButtonCaption;
                }
            }
        }

        /// <summary>
        /// Saves like OnSave, then moves on to the next workflow step only if the save succeeded.
        /// </summary>
        public override void OnSaveAndContinue()
        {
            bool saveSucceeded = false;
            try
            {
                SaveSchedule();
                OnDialogEvent(this, DialogEventResult.SaveOperationSucceeded, "Campaign type schedule data saved.", true);
                saveSucceeded = true;
            }
            catch (DataException de)
            {
                OnDialogEvent(this, DialogEventResult.SaveOperationFailed, "Campaign schedule data save failed." + de.Message);
            }
            if (saveSucceeded)
            {
                // The next URL comes from the current step and the current query string, which
                // carries on the campaign type id and the "n" flag.
                string navigationUrl = NavigationFlow.GetCampaignTypeWorkFlowUrl(PopupControl.CampaignSchedule, Request.QueryString);
                if (!string.IsNullOrEmpty(navigationUrl))
                {
                    // The redirect happens after the try block, once the save has succeeded.
                    Response.Redirect(navigationUrl);
                }
                else
                {
                    // With no next step, the dialog asks its host to navigate instead of
                    // redirecting.
                    OnDialogEvent(this, DialogEventResult.NavigationRequest, string.Empty, true);
                }
            }
        }

        /// <summary>
        /// update the css class name when rendering modaldialog
        /// </summary>
        public override string DialogContainerCssClass
        {
            get
            {
                // The workflow container class is used only while a new campaign type is being
                // created.
                if (this._newCampaignType)
                {
                    return "campaignTypeWorkFlow";
                }
                else
                {
                    return base.DialogContainerCssClass;
                }
            }
        }
        #endregion

    }
}
