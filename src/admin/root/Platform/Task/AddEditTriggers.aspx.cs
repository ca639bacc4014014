/*
 * Backs a dialog that creates or edits a scheduler trigger, with the task taken from the tid query
 * string and an existing trigger from trgid. On the first request the type list is filled and,
 * when editing, the stored name, type and enabled flag are copied into the controls; the title is
 * chosen on every request. On save the form values are copied onto either a new trigger or the one
 * loaded by id, saved through the scheduler service, and the result is reported through
 * OnDialogEvent. When the dialog closes, the task id is handed to a client-side callback.
 */
namespace EvlaRix.Platform.Task
{
    using System;
    using System.Globalization;
    using System.Web;
    using System.Web.UI.WebControls;
    using VerticalPlatform.Admin.Web;
    using VerticalPlatform.Admin.Web.UI;
    using VerticalPlatform.Core;
    using VerticalPlatform.Core.Data;
    using VerticalPlatform.Core.Data.Entities;
    using VerticalPlatform.Core.Helpers;
    using VerticalPlatform.Core.Services;

    /// <summary>
    /// Scheduler task trigger add/edit form.
    /// </summary>
    public partial class AddEditTriggers : DialogBase
    {
        /// <summary>
        /// Scheduler service.
        /// </summary>
        private SchedulerService _schedulerService = ServiceFactory.CreateService<SchedulerService>();

        /// <summary>
        /// Task Id.
        /// </summary>
        private int _taskId;

        /// <summary>
        /// Trigger Id.
        /// </summary>
        private int _triggerId;

        /// <summary>
        /// Title for popup.
        /// </summary>
        private string _title;

        /// <summary>
        /// Gets task ID.
        /// </summary>
        private int TaskId
        {
            get
            {
                // Same lazy parse as TriggerId: a positive id is cached for the request, while a
                // missing or non-numeric tid yields 0.
                if (_taskId <= 0)
                {
                    string taskId = Request.QueryString["tid"];
                    int id = 0;
                    if (!string.IsNullOrEmpty(taskId))
                    {
                        if (int.TryParse(taskId, out id))
                        {
                            _taskId = id;
                        }
                    }
                }

                return _taskId;
            }
        }

        /// <summary>
        /// Gets trigger ID.
        /// </summary>
        private int TriggerId
        {
            get
            {
                // A trgid of 0, or none at all, means a new trigger is being added; for example
                // trgid=7 switches the page to edit mode for trigger 7.
                if (_triggerId <= 0)
                {
                    string triggerId = Request.QueryString["trgid"];
                    int id = 0;
                    if (!string.IsNullOrEmpty(triggerId))
                    {
                        if (int.TryParse(triggerId, out id))
                        {
                            _triggerId = id;
                        }
                    }
                }

                return _triggerId;
            }
        }

        #region Page Events

        /// <summary>
        /// Event raised to load the page.
        /// </summary>
        /// <param name="e">The event arguments.</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (!IsPostBack)
            {
                // The list must be filled before PopulateTrigger, because setting SelectedValue on
                // a drop-down list to a value not among its items throws.
                PopulateTriggerType();
                PopulateTrigger();
            }

            // The title is kept in a field that does not survive between requests, so it is
            // recomputed on postbacks too.
            SetPopupTitle();
        }

        #endregion Page Events

        #region Helpers

        /// <summary>
        /// Populate trigger type dropdown.
        /// </summary>
        private void PopulateTriggerType()
        {
            // Each item's value is the enum's integer written with the invariant culture, which is
            // what PopulateTrigger matches and OnSave parses back into a TriggerType.
            ddlTriggerType.Items.Add(new ListItem(EnumHelper.GetTriggerTypeDisplayName(TriggerType.FixedInterval), ((int)TriggerType.FixedInterval).ToString(CultureInfo.InvariantCulture)));
            ddlTriggerType.Items.Add(new ListItem(EnumHelper.GetTriggerTypeDisplayName(TriggerType.RunOnce), ((int)TriggerType.RunOnce).ToString(CultureInfo.InvariantCulture)));
            ddlTriggerType.Items.Add(new ListItem(EnumHelper.GetTriggerTypeDisplayName(TriggerType.RunEvery2Weeks), ((int)TriggerType.RunEvery2Weeks).ToString(CultureInfo.InvariantCulture)));
            ddlTriggerType.Items.Add(new ListItem(EnumHelper.GetTriggerTypeDisplayName(TriggerType.RunDaily), ((int)TriggerType.RunDaily).ToString(CultureInfo.InvariantCulture)));
            ddlTriggerType.Items.Add(new ListItem(EnumHelper.GetTriggerTypeDisplayName(TriggerType.RunWeekly), ((int)TriggerType.RunWeekly).ToString(CultureInfo.InvariantCulture)));
        }

        /// <summary>
        /// Set the popup page title.
        /// </summary>
        private void SetPopupTitle()
        {
            if (TriggerId > 0)
            {
                _title = "Edit Scheduler Trigger";
            }
            else
            {
                _title = "Add Scheduler Trigger";
            }
        }

        /// <summary>
        /// Populate the task trigger data.
        /// </summary>
        private void PopulateTrigger()
        {
            // With no trigger id, or no trigger found, the controls keep their markup defaults,
            // which is the add case.
            if (TriggerId > 0)
            {
                Trigger trigger = _schedulerService.GetTriggerById(TriggerId);
                if (trigger != null)
                {
                    txtName.Text = trigger.TriggerName;
                    ddlTriggerType.SelectedValue = ((int)trigger.Type).ToString(CultureInfo.InvariantCulture);
                    chkEnabled.Checked = trigger.Enabled;
                }
            }
        }

        #endregion Helpers

        #region DialogPage Override

        /// <summary>
        /// Gets the title for the dialog.
        /// </summary>
        public override string Title
        {
            get { return _title; }
        }

        /// <summary>
        /// Save the task trigger.
        /// </summary>
        public override void OnSave()
        {
            base.OnSave();

            Trigger trigger = new Trigger();
            if (TriggerId > 0)
            {
                // Editing loads the stored trigger so that any fields this form does not set keep
                // their saved values; adding starts from a fresh Trigger.
                trigger = _schedulerService.GetTriggerById(TriggerId);
            }

            // The task id always comes from the query string, overwriting whatever the stored
            // trigger held.
            trigger.TaskId = TaskId;
            // The selected value parses because every item's value was written as an invariant
            // integer by PopulateTriggerType.
            trigger.Type = (TriggerType)int.Parse(ddlTriggerType.SelectedValue, CultureInfo.InvariantCulture);
            trigger.TriggerName = txtName.Text.Trim();
            trigger.Enabled = chkEnabled.Checked;
            try
            {
                _schedulerService.SaveTrigger(trigger);
                // The messages use the untrimmed text box value while the saved name is trimmed.
                OnDialogEvent(this, DialogEventResult.Closed, "Scheduler task trigger '" + txtName.Text + "' saved", true);
            }
            catch (DataException ex)
            {
                Log.Error(ex);
                OnDialogEvent(this, DialogEventResult.Error, "Scheduler task trigger '" + txtName.Text + "' save failed");
            }
        }

        /// <summary>
        /// Refresh parent page when popup is closed.
        /// </summary>
        public override bool RefreshParentOnClose
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Register client side function when popup is closed.
        /// </summary>
        public override void RegisterClientCallbackFunctionOnDialogClose()
        {
            System.Collections.Specialized.NameValueCollection data = new System.Collections.Specialized.NameValueCollection();
            // TaskId is 0 here when the tid query string was missing or not a number.
            data.Add("taskId", TaskId.ToString(CultureInfo.InvariantCulture));
            RegisterClientCallbackFunction("VP.TaskList.SaveTrigger", data);
        }
        #endregion
    }
}
