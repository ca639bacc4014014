/*
 * Edits a site's weekly lead deploy schedule as a set of weekday and hour slots. On the first
 * request OnInit fills a weekday list and a list of 24 hours, then selects every weekday and every
 * hour found in the stored schedules. Saving builds one schedule for each pairing of a selected
 * weekday with a selected hour. It hands the whole set to SaveLeadSchedules for the current site.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Admin.Web;
using EvlaRix.Helpers;

namespace EvlaRix.ModuleAdmin.Lead
{
    public partial class LeadSchedule : PageBase
    {
        LeadService _leadService = ServiceFactory.CreateService<LeadService>();

        protected override AdminSubsystem Subsystem
        {
            get { return AdminSubsystem.Lead; }
        }

        protected override AdminOperation Operation
        {
            get { return AdminOperation.Manage; }
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            this.Title = "Lead Schedule.";

            // The list boxes are filled and preselected only on the first request.
            if (!IsPostBack) {

                //Read lead deploy schedule
                LeadDeployScheduleCollection leadDeployScheduleCollection = this._leadService.GetLeadDeploySchedules(AdminContext.Current.Site.Id);

                //Set weekday
                this.lbWeekday.Items.Add(new ListItem("Monday", ((int)DayOfWeek.Monday).ToString(System.Globalization.CultureInfo.InvariantCulture)));
                // Each item's value is the invariant integer string of its DayOfWeek, so Sunday is
                // listed last even though its value is 0.
                this.lbWeekday.Items.Add(new ListItem("Tuesday", ((int)DayOfWeek.Tuesday).ToString(System.Globalization.CultureInfo.InvariantCulture)));
                this.lbWeekday.Items.Add(new ListItem("Wednesday", ((int)DayOfWeek.Wednesday).ToString(System.Globalization.CultureInfo.InvariantCulture)));
                this.lbWeekday.Items.Add(new ListItem("Thursday", ((int)DayOfWeek.Thursday).ToString(System.Globalization.CultureInfo.InvariantCulture)));
                this.lbWeekday.Items.Add(new ListItem("Friday", ((int)DayOfWeek.Friday).ToString(System.Globalization.CultureInfo.InvariantCulture)));
                this.lbWeekday.Items.Add(new ListItem("Saturday", ((int)DayOfWeek.Saturday).ToString(System.Globalization.CultureInfo.InvariantCulture)));
                this.lbWeekday.Items.Add(new ListItem("Sunday", ((int)DayOfWeek.Sunday).ToString(System.Globalization.CultureInfo.InvariantCulture)));

                // Weekdays and hours are selected separately. Stored slots Monday 08:00 and Friday
                // 17:00 therefore preselect Monday, Friday, 08:00 and 17:00, and saving unchanged
                // produces four slots.
                foreach (LeadDeploySchedule item in leadDeployScheduleCollection)
                {
                    foreach (ListItem weekday in this.lbWeekday.Items) {
                        if (((int)item.Weekday).ToString(System.Globalization.CultureInfo.InvariantCulture) == weekday.Value)
                        {
                            weekday.Selected = true;
                            break;
                        }
                    }
                }

                //Set time
                for (int i = 0; i < 24; i++)
                {
                    // The value is the hour padded to two digits plus ":00", so hour 7 gives
                    // "07:00". Stored Time values must match this text exactly to be preselected.
                    ListItem time = new ListItem(i.ToString("00", System.Globalization.CultureInfo.InvariantCulture) + ":00", i.ToString("00", System.Globalization.CultureInfo.InvariantCulture) + ":00");
                    this.lbTime.Items.Add(time);

                    foreach (LeadDeploySchedule item in leadDeployScheduleCollection)
                    {
                        if (item.Time == time.Value)
                        {
                            time.Selected = true;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Two selected weekdays and three selected hours give six enabled schedules. If nothing is
        /// selected on either list, an empty collection is saved.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e) {
            LeadDeployScheduleCollection schedules = new LeadDeployScheduleCollection();
            foreach (ListItem weekday in this.lbWeekday.Items) {
                if (weekday.Selected) {
                    foreach (ListItem time in this.lbTime.Items) {
                        if (time.Selected) {
                            LeadDeploySchedule schedule = new LeadDeploySchedule();
                            schedule.SiteId = AdminContext.Current.Site.Id;
                            schedule.Weekday = (DayOfWeek)int.Parse(weekday.Value, System.Globalization.CultureInfo.InvariantCulture);
                            schedule.Time = time.Value;
                            schedule.Enabled = true;
                            schedules.Add(schedule);
                        }
                    }
                }
            }

            // Only DataException is turned into an error message; any other exception propagates.
            try {
                //save lead schedule
                this._leadService.SaveLeadSchedules(schedules, AdminContext.Current.Site.Id);
                NotifyHelper.SetMessage("Lead schedule saved.", "ok");
            }
            catch (DataException) {
                NotifyHelper.SetMessage("Lead schedule save failed.", "error");
            }

        }
    }
}
