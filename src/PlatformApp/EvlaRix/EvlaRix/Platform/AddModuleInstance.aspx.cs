/*
 * Backs a dialog that places a module on a page or site as a module instance, or edits an existing
 * instance chosen by the minsid query value. On first load the controls are cleared and the module
 * and pane lists are filled. Only then are stored values copied in, because the saved module id
 * and pane are selected among the list items. OnSave reads every control into a new ModuleInstance
 * carrying the query ids and the current admin site. It saves it through ModuleService and reports
 * the result with OnDialogEvent.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Web.Configuration;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;

namespace EvlaRix.Platform
{
    public partial class AddModuleInstance : DialogBase
    {
        #region private fields

        private string _title;

        ModuleService _moduleService = ServiceFactory.CreateService<ModuleService>();

        #endregion

        #region properties

        private int ModuleInstanceId
        {
            get
            {
                if (!String.IsNullOrEmpty(Request.QueryString["minsid"]))
                    return Convert.ToInt32(Request.QueryString["minsid"], CultureInfo.InvariantCulture);

                return 0;
            }
        }

        /// <summary>
        /// Nullable so that a missing pid stays distinct from a page id of 0. Null is stored as the
        /// instance's PageId and also widens the module list.
        /// </summary>
        private int? PageId
        {
            get
            {
                if (!String.IsNullOrEmpty(Request.QueryString["pid"]))
                    return Convert.ToInt32(Request.QueryString["pid"], CultureInfo.InvariantCulture);

                return null;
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
                LoadModules();
                LoadPanes();

                if (ModuleInstanceId > 0)
                {
                    LoadModuleInstanceValues();
                }
            }

            // Evaluated on every request, since _title is a plain field that is not kept between
            // postbacks.
            if (ModuleInstanceId > 0)
            {
                _title = "Edit Module";
            }
            else
            {
                _title = "Add Module";
            }
        }

        private void LoadModules()
        {
	        var modules = _moduleService.GetAllModules();
			ddlModuleList.DataTextField = "Name";
			ddlModuleList.DataValueField = "Id";

			// With a page id every module is offered; without one, modules flagged IsContainer are
			// filtered out.
			if (PageId.HasValue)
			{
				ddlModuleList.DataSource = modules;
			}
			else
			{
				ddlModuleList.DataSource = modules.Where(m => !m.IsContainer);
			}
	        
            ddlModuleList.DataBind();
        }

        private void LoadPanes()
        {
            string paneList = WebConfigurationManager.AppSettings["PaneList"];

            if (paneList != null)
            {
                // The PaneList setting is comma separated, and each part becomes both text and
                // value without trimming. So "Left,Right" gives two items, while "Left, Right"
                // gives "Left" and " Right". When the setting is missing the pane list stays
                // empty.
                string[] panes = paneList.Split(",".ToCharArray());

                foreach (string pane in panes)
                {
                    ddlModulePane.Items.Add(new System.Web.UI.WebControls.ListItem(pane, pane));
                }
            }
        }

        private void LoadModuleInstanceValues()
        {
            ModuleInstance moduleInstance = _moduleService.GetModuleInstance(ModuleInstanceId);

            if (moduleInstance != null)
            {
                ddlModuleList.SelectedValue = moduleInstance.ModuleId.ToString(CultureInfo.InvariantCulture);
                txtModuleTitle.Text = moduleInstance.Title;
                txtTitleLinkUrl.Text = moduleInstance.TitleLinkUrl;
                ddlModulePane.SelectedValue = moduleInstance.Pane;
                txtCustomStyle.Text = moduleInstance.CustomCssClass;
                txtSortOrder.Text = moduleInstance.SortOrder.ToString(CultureInfo.InvariantCulture);
                chkModuleEnabled.Checked = moduleInstance.Enabled;
            }
        }

        private void ResetControls()
        {
            ddlModuleList.SelectedValue = string.Empty;
            txtModuleTitle.Text = string.Empty;
            txtTitleLinkUrl.Text = string.Empty;
            ddlModulePane.SelectedValue = String.Empty;
            txtCustomStyle.Text = string.Empty;
            txtSortOrder.Text = string.Empty;
            chkModuleEnabled.Checked = true;
            lblMessage.Text = string.Empty;
            _title = "Add Module";
        }

        public override string Title
        {
            get { return _title; }

        }

        public override void OnSave()
        {
            try
            {
                var moduleInstance = new ModuleInstance();
                // A missing minsid gives 0 here and a missing pid gives null; the service receives
                // both as they are.
                moduleInstance.Id = ModuleInstanceId;
                moduleInstance.PageId = PageId;
                moduleInstance.SiteId = AdminContext.Current.Site.Id;
                moduleInstance.ModuleId = int.Parse(ddlModuleList.SelectedValue, CultureInfo.InvariantCulture);
                moduleInstance.Title = txtModuleTitle.Text;
                // Only the link URL is trimmed; the title and CSS class are saved as typed.
                moduleInstance.TitleLinkUrl = txtTitleLinkUrl.Text.Trim();
                moduleInstance.Pane = ddlModulePane.SelectedValue;
                moduleInstance.CustomCssClass = txtCustomStyle.Text;

                // An empty sort order box leaves SortOrder at the value a new ModuleInstance
                // starts with.
                if (!String.IsNullOrEmpty(txtSortOrder.Text))
                {
                    moduleInstance.SortOrder = int.Parse(txtSortOrder.Text, CultureInfo.InvariantCulture);
                }

                moduleInstance.Enabled = chkModuleEnabled.Checked;
                _moduleService.SaveModuleInstance(moduleInstance);
                OnDialogEvent(this, DialogEventResult.Saved, "Module instance '" + txtModuleTitle.Text + "' saved.", true);
            }
            catch (DataException)
            {
                OnDialogEvent(this, DialogEventResult.Failed, "Module instance '" + txtModuleTitle.Text + "' save failed.");
            }
        }

        #endregion        
    }
}
