/*
 * Shows and saves the minute-interval setting of one scheduler trigger, chosen by the "trgid"
 * query-string value. On the first request the trigger's setting collection is read and its
 * interval copied into the text box. On save the trigger and its collection are loaded, and a
 * missing interval row is added. The row then takes the trimmed text, the whole collection is
 * written back through the scheduler service, and the outcome is reported through the dialog
 * event.
 */
namespace EvlaRix.Platform.Task
{
    using System;
    using System.Web.UI.WebControls;

    using VerticalPlatform.Admin.Web.UI;
    using VerticalPlatform.Admin.Web.Security;
    using VerticalPlatform.Core;
    using VerticalPlatform.Core.Data;
    using VerticalPlatform.Core.Services;
    using VerticalPlatform.Core.Data.Collections.SettingCollections;
    using VerticalPlatform.Core.Data.Entities;
    using VerticalPlatform.Core.Data.Entities.Settings;
    
    public partial class MinutelyTriggerSetting : DialogBase
    {
        /// <summary>
        /// One service instance per page object, used by both the populate and save paths.
        /// </summary>
        private SchedulerService _schedulerService = ServiceFactory.CreateService<SchedulerService>();
        private int _triggerId;

        /// <summary>
        /// Returns 0 when "trgid" is missing or not an integer; populate and save then do nothing.
        /// </summary>
        private int TriggerId
        {
            get
            {
                // A parsed positive id is cached; while the field is 0 or negative the query
                // string is read again on each access, e.g. "trgid=15" gives 15 and "trgid=abc"
                // gives 0.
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

            // Only on the first request; on a postback the text box already holds what the user
            // typed, and repopulating would overwrite it before OnSave reads it.
            if (!IsPostBack)
            {
                this.PopulateMinutelyTriggerSettings();
            }
        }
        
        private void PopulateMinutelyTriggerSettings()
        {
            if (this.TriggerId > 0)
            {
                TriggerSettingCollection triggerSettings = _schedulerService.GetTriggerSettingCollection(TriggerId);
                // A trigger with no stored interval shows an empty text box.
                txtMinutelyTriggerTimeInterval.Text = triggerSettings.GetSettingValue("MinutelyTriggerTimeInterval", string.Empty);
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
                    // Must run before the loop: the switch only updates rows already in the
                    // collection, so without this a trigger with no stored interval would silently
                    // drop the typed value.
                    FillEmptySettings(triggerSettings);

                    foreach (TriggerSetting ts in triggerSettings)
                    {
                        switch (ts.SettingName)
                        {
                            // Stored as the trimmed text exactly as entered, e.g. " 5 " is saved
                            // as "5"; no numeric conversion happens here.
                            case "MinutelyTriggerTimeInterval": { ts.SettingValue = txtMinutelyTriggerTimeInterval.Text.Trim(); } break;
                        }
                    }

                    // Only DataException is handled here; any other exception from the update
                    // propagates out of OnSave.
                    try
                    {
                        _schedulerService.UpdateTriggerSettings(triggerSettings);
                        OnDialogEvent(this, DialogEventResult.Success, "Minutely Trigger '" + trigger.TriggerName + "' settings saved.", true);
                    }
                    catch (DataException ex)
                    {
                        Log.Error(ex); 
                        OnDialogEvent(this, DialogEventResult.Faild, "Minutely Trigger '" + trigger.TriggerName + "' settings save failed.");
                    }
                }
            }
        }

        /// <summary>
        /// Adds an interval row carrying only the name and trigger id; its value is assigned
        /// afterwards by the loop in OnSave.
        /// </summary>
        private void FillEmptySettings(TriggerSettingCollection triggerSettings)
        {
            if (!triggerSettings.HasSetting("MinutelyTriggerTimeInterval"))
            {
                TriggerSetting ts = new TriggerSetting();
                ts.SettingName = "MinutelyTriggerTimeInterval";
                ts.TriggerId = TriggerId;
                triggerSettings.Add(ts);
            }
        }

        public override string Title
        {
            get
            {
                return "Add/Edit Minutely Trigger Settings";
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
