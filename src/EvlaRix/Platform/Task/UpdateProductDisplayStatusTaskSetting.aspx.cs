/*
 * Dialog that edits three settings of a scheduled task identified by the "tid" query value: a
 * batch size, a time interval and a comma-separated list of product properties chosen in a check
 * list. The check list is filled from ParameterHelper on every request during init. On first load
 * the stored settings fill the text boxes and tick the matching items. On save the stored settings
 * are reloaded, blank entries are added for any of the three that were never stored, each is
 * overwritten from the controls and the collection is written back, with data errors logged and
 * reported to the dialog host as a failure.
 */
using System;
using System.Linq;
using System.Web.UI.WebControls;
using VerticalPlatform.Core.Data.Entities.Settings;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;

namespace EvlaRix.Platform.Task
{
    public partial class UpdateProductDisplayStatusTaskSetting : VerticalPlatform.Admin.Web.UI.DialogBase
    {
        private SchedulerService _schedulerService = ServiceFactory.CreateService<SchedulerService>();

        private int _taskId;
        /// <summary>
        /// Returns the id parsed from "tid", or 0 when it is missing or not a number. Non-positive
        /// results are not cached, so the query string is read again on the next access.
        /// </summary>
        private int TaskId
        {
            get
            {
                if (_taskId <= 0)
                {
                    var tid = Request.QueryString["tid"];
                    int val;
                    if (!string.IsNullOrEmpty(tid) && Int32.TryParse(tid, out val))
                    {
                        _taskId = val;
                    }
                }
                return _taskId;
            }
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // Runs on postbacks too, so the items exist before the posted selections are applied
            // to them; filling the list only on first load would lose what the user ticked.
            LoadUpdateProperties();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (!IsPostBack)
            {
                PopulateTaskSetting();
            }
        }

        private void PopulateTaskSetting()
        {
            if (TaskId > 0)
            {
                var settings = _schedulerService.GetTaskSettings(TaskId);

                var batchSize = settings.GetSettingValue("UpdateproductDisplayStatusTaskBatchSize", string.Empty);
                // An empty stored value leaves the markup default in place, here and for the time
                // interval below.
                if (!string.IsNullOrEmpty(batchSize))
                {
                    txtBatchSize.Text = batchSize;
                }

                var timeInterval = settings.GetSettingValue("UpdateproductDisplayStatusTaskTimeInterval", string.Empty);
                if (!string.IsNullOrEmpty(timeInterval))
                {
                    timeIntervalTextBox.Text = timeInterval;
                }

                // When no properties are stored, the default is built from the same
                // ParameterHelper list that fills the check list.
                var stringOfProperties = settings.GetSettingValue("ProductUpdateProperties",
                    StringHelper.GetCommaSeparatedString(ParameterHelper.GetProductUpdateProperties()));
                var arrayOfProperties = stringOfProperties.Split(',');

                // Each comma-separated value ticks the item with exactly that value. For a stored
                // value such as "A,,B" the empty middle part is skipped, and any value with no
                // matching item is ignored.
                for (int i = 0; i < arrayOfProperties.Length; i++)
                {
                    var setting = arrayOfProperties[i];
                    if (!string.IsNullOrEmpty(setting))
                    {
                        var item = updateProperties.Items.Cast<ListItem>().FirstOrDefault(li => li.Value == setting);
                        if (item != null)
                        {
                            item.Selected = true;
                        }
                    }
                }
            }
        }

        public override string Title
        {
            get { return "Task Settings - Update Product Display Status"; }
        }

        public override void OnSave()
        {
            if (TaskId > 0)
            {
                var task = _schedulerService.GetTask(TaskId);
                if (task != null)
                {
                    var settings = _schedulerService.GetTaskSettings(TaskId);
                    // Adds blank entries for settings that were never stored, so each case in the
                    // switch below has an entry to fill.
                    FillEmptySettings(settings);

                    foreach (var setting in settings)
                    {
                        switch (setting.SettingName)
                        {
                            case "UpdateproductDisplayStatusTaskBatchSize":
                                setting.SettingValue = txtBatchSize.Text.Trim();
                                break;
                            case "ProductUpdateProperties":
                                // Saves the values of the ticked items in list order, joined by
                                // StringHelper; with nothing ticked, the helper gets an empty
                                // list.
                                setting.SettingValue =
                                    StringHelper.GetCommaSeparatedString(
                                        updateProperties.Items.Cast<ListItem>().Where(li => li.Selected)
                                            .Select(li => li.Value).ToList());
                                break;
                            case "UpdateproductDisplayStatusTaskTimeInterval":
                                setting.SettingValue = timeIntervalTextBox.Text.Trim();
                                break;
                        }
                    }

                    // Only the core data layer's DataException is caught; it is logged and
                    // reported as a failure. The success event is raised only after
                    // UpdateTaskSettings returns.
                    try
                    {
                        _schedulerService.UpdateTaskSettings(settings);
                        OnDialogEvent(this, VerticalPlatform.Admin.Web.UI.DialogEventResult.Success,
                            string.Format("Update product Display status task '{0}' settings saved.", task.TaskName), true);
                    }
                    catch (VerticalPlatform.Core.Data.DataException ex)
                    {
                        VerticalPlatform.Core.Log.Error(ex);
                        OnDialogEvent(this, VerticalPlatform.Admin.Web.UI.DialogEventResult.Failed,
                            string.Format("Update product Display status task '{0}' settings save failed.", task.TaskName));
                    }
                }
            }
        }

        private void FillEmptySettings(VerticalPlatform.Core.Data.Collections.SettingCollections.TaskSettingCollection taskSettings)
        {
            if (!taskSettings.HasSetting("UpdateproductDisplayStatusTaskBatchSize"))
            {
                var setting = new TaskSetting { SettingName = "UpdateproductDisplayStatusTaskBatchSize", TaskId = TaskId };
                taskSettings.Add(setting);
            }

            if (!taskSettings.HasSetting("ProductUpdateProperties"))
            {
                var setting = new TaskSetting { SettingName = "ProductUpdateProperties", TaskId = TaskId };
                taskSettings.Add(setting);
            }

            if (!taskSettings.HasSetting("UpdateproductDisplayStatusTaskTimeInterval"))
            {
                var setting = new TaskSetting { SettingName = "UpdateproductDisplayStatusTaskTimeInterval", TaskId = TaskId };
                taskSettings.Add(setting);
            }
        }

        /// <summary>
        /// Adds one item per property from ParameterHelper, shown with its parameter text and keyed
        /// by the property value that the stored setting lists.
        /// </summary>
        private void LoadUpdateProperties()
        {
            var productProperties = ParameterHelper.GetProductUpdateProperties();
            foreach (var productProperty in productProperties)
            {
                updateProperties.Items.Add(new ListItem(ParameterHelper.GetParameterSettingText(productProperty),
                    productProperty));
            }
        }
    }
}
