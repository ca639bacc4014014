namespace EvlaRix.ModuleAdmin.BulkEmail
{
    public partial class AddCampaignSchedule
    {
        protected global::System.Web.UI.WebControls.RadioButtonList rblCampaignScheduleType;
        protected global::System.Web.UI.WebControls.MultiView mvCampaignSchedule;
        protected global::System.Web.UI.WebControls.View viewOnetimeSchedule;
        protected global::System.Web.UI.WebControls.TextBox txtDate;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvDate;
        protected global::System.Web.UI.WebControls.View vwCampaignDailySchedule;
        protected global::System.Web.UI.WebControls.TextBox txtDailyRecurringPeriod;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvDailyRecurringPeriod;
        protected global::System.Web.UI.WebControls.CompareValidator cvDailyRecurringPeriod;
        protected global::System.Web.UI.WebControls.View vwWeeklySchedule;
        protected global::System.Web.UI.WebControls.TextBox txtWeeklyRecurringPeriod;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvWeeksWeeklySchedule;
        protected global::System.Web.UI.WebControls.CompareValidator cvWeeklyRecurringPeriod;
        protected global::System.Web.UI.WebControls.DropDownList ddlDayOfWeek;
        protected global::System.Web.UI.WebControls.View vwMonthlySchedule;
        protected global::System.Web.UI.WebControls.TextBox txtMonthlyRecurringPeriod;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvRecurringMonths;
        protected global::System.Web.UI.WebControls.CompareValidator cvMonthlyRecurringPeriod;
        protected global::System.Web.UI.WebControls.DropDownList ddlDayOfMonth;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvDayOfMonth;
        protected global::System.Web.UI.WebControls.DropDownList ddlHour;
        protected global::System.Web.UI.WebControls.Label lblTimeSeparator;
        protected global::System.Web.UI.WebControls.DropDownList ddlMinute;
        protected global::System.Web.UI.WebControls.DropDownList ddlTime;
        protected global::System.Web.UI.WebControls.DropDownList ddlTimeZone;
        protected global::System.Web.UI.WebControls.Label lblStartDate;
        protected global::System.Web.UI.WebControls.TextBox txtStartDate;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvStartDate;
        protected global::System.Web.UI.WebControls.Label lblEndDate;
        protected global::System.Web.UI.WebControls.TextBox txtEndDate;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator rfvEndDate;
    }
}
