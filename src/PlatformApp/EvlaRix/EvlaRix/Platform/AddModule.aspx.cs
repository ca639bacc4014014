/*
 * Backs a dialog that creates or edits a module record with a name, control path and enabled flag.
 * The modid query value selects the module. On first load the controls are reset to add defaults
 * and then filled from the stored module if one is found. OnSave builds a new Module from the
 * controls, stamps it with that id and hands it to ModuleService. The dialog host learns the
 * outcome through OnDialogEvent.
 */
using System;
using System.Globalization;
using System.Web.Configuration;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;

namespace EvlaRix.Platform
{
    public partial class AddModule : DialogBase
    {
        #region private fields

        private string _title;

        ModuleService _moduleService = ServiceFactory.CreateService<ModuleService>();

        #endregion

        #region properties

        /// <summary>
        /// Reads the modid query value on every access. When the value is absent or empty the
        /// result is 0, and a non-numeric value makes Convert.ToInt32 throw FormatException.
        /// </summary>
        private int ModuleId
        {
            get
            {
                if (!String.IsNullOrEmpty(Request.QueryString["modid"]))
                    return Convert.ToInt32(Request.QueryString["modid"], CultureInfo.InvariantCulture);

                return 0;
            }
        }

        #endregion

        #region overrides

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (!IsPostBack)
            {
                ResetControls();
                SetData();
            }

            // This also runs on postbacks, so the edit caption replaces the "Add Module" title
            // from ResetControls whenever modid is present.
            if (!String.IsNullOrEmpty(Request.QueryString["modid"]))
            {
                _title = "Edit Module";
            }
        }

        private void SetData()
        {
            Module module = _moduleService.GetModule(ModuleId);

            if (module != null)
            {
                txtName.Text = module.Name;
                txtPath.Text = module.ControlName;
                chkEnabled.Checked = module.Enabled;
            }
        }

        public override string Title
        {
            get { return _title; }

        }

        public override void OnSave()
        {
            var module = new Module();
            try
            {
                module.Name = txtName.Text;
                module.ControlName = txtPath.Text;
                module.Enabled = chkEnabled.Checked;
                // The id comes from the query string, not from the loaded module, so an absent
                // modid sends 0 to SaveModule.
                module.Id = ModuleId;

                _moduleService.SaveModule(module);
                OnDialogEvent(this, DialogEventResult.Saved, "Module '" + txtName.Text + "' saved.", true);
            }
            catch (DataException)
            {
                OnDialogEvent(this, DialogEventResult.Failed, "Module '" + txtName.Text + "' save failed.");
            }
        }

        #endregion

        private void ResetControls()
        {
            txtName.Text = string.Empty;
            txtPath.Text = string.Empty;
            chkEnabled.Checked = true;
            _title = "Add Module";
        }
    }
}
