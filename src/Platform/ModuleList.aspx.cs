/*
 * Lists every module from the module service in the gvModule grid and points each row's edit link,
 * plus the page-level add link, at the AddModule popup. The grid is rebound on every load,
 * postbacks included. Each bound row raises gvModule_RowDataBound, which reuses SetAddModuleLink
 * with that row's module id.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;

namespace EvlaRix.Platform
{
    public partial class ModuleList : PageBase
    {
        /// <summary>
        /// Created per page instance through the service factory and used only to fetch the full
        /// module list.
        /// </summary>
        private ModuleService _moduleService = ServiceFactory.CreateService<ModuleService>();

        protected override AdminSubsystem Subsystem
        {
            get
            {
                return AdminSubsystem.Dashboard;
            }
        }

        protected override AdminOperation Operation
        {
            get
            {
                return AdminOperation.Read;
            }
        }

        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);

            Title = "Module List";
            BindModuleDataToGrid();
            // Passing 0 builds the popup URL without a module id, so this link opens AddModule
            // with no modid parameter.
            SetAddModuleLink(lnkAddModule, 0);
        }

        private void BindModuleDataToGrid()
        {
            var modules = _moduleService.GetAllModules();

            gvModule.DataSource = modules;
            gvModule.DataBind();
        }

        protected void gvModule_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            var module = e.Row.DataItem as Module;

            var lnkModule = e.Row.FindControl("lnkEditModule") as HyperLink;
            if (lnkModule != null)
            {
                SetAddModuleLink(lnkModule, module.Id);
            }
        }

        private void SetAddModuleLink(HyperLink lnkModule, int moduleId)
        {
            var qsList = new Dictionary<string, string>();
            // Only a positive id adds "modid": id 7 gives modid=7, while 0 or a negative id leaves
            // the query-string list empty.
            if (moduleId > 0)
            {
                qsList.Add("modid", moduleId.ToString(CultureInfo.InvariantCulture));
            }
            
            lnkModule.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AddModule, qsList);
            
        }
    }
}
