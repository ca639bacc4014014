using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using System.Globalization;
using EvlaRix.Helpers;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Core.Data;

namespace EvlaRix.Platform
{
    public partial class DefaultModuleList : DialogBase
    {
        #region Member Variables

        private int _predefinedPageId;
        private string _title;
        private PageService _pageService = ServiceFactory.CreateService<PageService>();
        private ModuleService _moduleService = ServiceFactory.CreateService<ModuleService>();

        #endregion

        #region Overridden Methods

        /// <summary>
        /// Called when page initializes.
        /// </summary>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            _title = "Default Module List";

            // Without a ppid the page works against predefined page id 0. A non-numeric value
            // makes int.Parse throw a FormatException.
            if (!string.IsNullOrEmpty(Request.QueryString["ppid"]))
            {
                _predefinedPageId = int.Parse(Request.QueryString["ppid"], CultureInfo.InvariantCulture);
            }

            // This must run after ppid is parsed because the list depends on that id. It is
            // rebuilt on every request, postbacks included, so the options match the current data.
            PopulateModuleListWhichCanBeAddedToThePredefinedPage();

            // The grid is bound only on first load. On postbacks it keeps its view state, and the
            // handlers rebind it themselves after a change.
            if (!IsPostBack)
            {
                DisplayDefaultModules();
            }
        }

        #endregion

        #region Methods
        /// <summary>
        /// Display the default modules of the predefined page.
        /// </summary>
        private void DisplayDefaultModules()
        {
            PredefinedPageModuleCollection predefinedPageModuleCollection = _pageService.GetDefaultModules(_predefinedPageId);
            gvPageModule.DataSource = predefinedPageModuleCollection;
            gvPageModule.DataBind();
        }

        /// <summary>
        /// Populate the module list.
        /// </summary>
        private void PopulateModuleListWhichCanBeAddedToThePredefinedPage()
        {
            ModuleCollection moduleCollection = _moduleService.GetModulesForPredefinedPage(_predefinedPageId);
            ddlModule.DataTextField = "Name";
            ddlModule.DataValueField = "Id";

            ddlModule.DataSource = moduleCollection;
            ddlModule.DataBind();

        }

        #endregion

        #region Control Events

        /// <summary>
        /// Handles the RowDataBound event of the gvPageModule control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Web.UI.WebControls.GridViewRowEventArgs"/> instance containing the event data.</param>
        protected void gvPageModule_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            PredefinedPageModule pgModule = e.Row.DataItem as PredefinedPageModule;
            if (pgModule != null)
            {
                Label lblModuleName = e.Row.FindControl("lblModuleName") as Label;
                if (lblModuleName != null)
                {
                    Module module = _moduleService.GetModule(pgModule.ModuleId);

                    if (module != null)
                    {
                        lblModuleName.Text = module.Name;
                    }
                }
                LinkButton btndelete = e.Row.FindControl("lbtnDeletePageModule") as LinkButton;
                btndelete.CssClass = "grid_icon_link delete";
                if (btndelete != null)
                {
                    // The confirm step cancels the postback when declined. Otherwise it copies
                    // this row's module Id into the hidden field, which RowCommand reads as the id
                    // to delete.
                    string script = "if (!confirm('Are you sure to delete?')) return false;$('#" + hdnPageDefaultModuleId.ClientID + "').val('" + pgModule.Id.ToString() + "')";
                    btndelete.Attributes.Add("onclick", script);
                    btndelete.CommandArgument = e.Row.RowIndex.ToString(CultureInfo.InvariantCulture);
                }
            }
        }
        /// <summary>
        /// Handles the RowCommand event of the gvPageModule control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Web.UI.WebControls.CommandEventArgs"/> instance containing the event data.</param>
        protected void gvPageModule_RowCommand(object sender, CommandEventArgs e)
        {
            if (e.CommandName == "DeletePageModule")
            {
                // The id comes from the hidden field set by the row's onclick script, not from the
                // row index in CommandArgument.
                _pageService.DeletePageModule(int.Parse(hdnPageDefaultModuleId.Value, CultureInfo.InvariantCulture));
                // Both lists are refreshed so the deleted module shows up again as an option that
                // can be added.
                PopulateModuleListWhichCanBeAddedToThePredefinedPage();
                DisplayDefaultModules();
            }
        }

        /// <summary>
        /// Handles the Click event of the btnAddModule control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected void btnAddModule_Click(object sender, EventArgs e)
        {
            try
            {
                PredefinedPageModule pgModule = new PredefinedPageModule();
                pgModule.PredefinedPageId = _predefinedPageId;
                // This reads the raw posted value because the dropdown was rebound during OnInit
                // on this request.
                pgModule.ModuleId = int.Parse(Request[ddlModule.UniqueID], CultureInfo.InvariantCulture);
                pgModule.Enabled = true;
                // The name is captured before the rebind below replaces the dropdown items.
                string moduleName = ddlModule.SelectedItem.Text;

                _pageService.SavePredefinedPageModule(pgModule);

                PopulateModuleListWhichCanBeAddedToThePredefinedPage();
                DisplayDefaultModules();

                NotifyHelper.SetMessage("Predefined page module '" + moduleName + "' added.", "ok");
            }
            catch (DataException exception)
            {
                NotifyHelper.SetMessage("Predefined page module '" + ddlModule.SelectedItem.Text + "' adding failed.", "error");
                VerticalPlatform.Core.Log.Error(exception);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets dialog title.
        /// </summary>
        /// <value>The title.</value>
        public override string Title
        {
            get { return _title; }
        }

        /// <summary>
        /// Gets dialog buttons.
        /// </summary>
        /// <value>The buttons.</value>
        public override DialogButtons Buttons
        {
            get { return DialogButtons.Close; }
        }

        /// <summary>
        /// Gets a value indicating whether parent window should be reloaded when dialog closes.
        /// </summary>
        /// <value><c>true</c> if parent window should be reloaded; otherwise, <c>false</c>.</value>
        public override bool RefreshParentOnClose
        {
            // Changes made in this dialog do not reload the parent window when it closes.
            get { return false; }
        }

        #endregion

    }


}
