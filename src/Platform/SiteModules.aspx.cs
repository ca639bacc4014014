/*
 * Manages the module instances of the admin's current site. It lists them in gvModule, links each
 * to its edit popup and, where a settings control exists, to a settings popup, and deletes
 * instances through a row command. The grid is rebound on every load and again right after a
 * delete, so the removed row is gone in the same response. Each row looks up its module by id to
 * get the name used for the label and for the settings file check.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;

namespace EvlaRix.Platform
{
    public partial class SiteModules : PageBase
    {
        private readonly ModuleService _moduleService = ServiceFactory.CreateService<ModuleService>();
                
        protected override AdminSubsystem Subsystem
        {
            get
            {
                return AdminSubsystem.Modules;
            }
        }

        protected override AdminOperation Operation
        {
            get
            {
                return AdminOperation.Edit;
            }
        }

        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);

            Title = "Site Modules";

            // The add link is built only on the first request; afterwards its URL is carried in
            // view state.
            if (!IsPostBack)
            {
                SetModuleInstancePopupLink(lnkAddModule, 0);
            }

            BindSiteModuleData();
        }

        private void BindSiteModuleData()
        {
            var siteModuleInstances = _moduleService.GetSiteModuleInstances(AdminContext.Current.Site.Id);
            gvModule.DataSource = siteModuleInstances;
            gvModule.DataBind();
        }

        protected void gvModule_RowCommand(object sender, CommandEventArgs e)
        {
            // Other command names are ignored. The argument is the instance id that RowDataBound
            // writes into the delete button.
            if (e.CommandName == "DeleteModuleInstance")
            {                
                _moduleService.DeleteModuleInstance(Convert.ToInt32(e.CommandArgument, CultureInfo.InvariantCulture));
                // Rebinds after deleting so the grid no longer lists the removed instance.
                BindSiteModuleData();
            }
        }

        protected void gvModule_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            var moduleInstance = e.Row.DataItem as ModuleInstance;
            if (moduleInstance != null)
            {
                // One module lookup per bound row, to turn the instance's ModuleId into a name.
                var module = _moduleService.GetModule(moduleInstance.ModuleId);

                var lblModule = e.Row.FindControl("lblModuleName") as Label;
                if (lblModule != null)
                {
                    lblModule.Text = module.Name;
                }

                var lnkModule = e.Row.FindControl("lnkEditModule") as HyperLink;
                if (lnkModule != null)
                {
                    SetModuleInstancePopupLink(lnkModule, moduleInstance.Id);
                }
                var lnkDeleteModule = e.Row.FindControl("lbtnDeleteModule") as LinkButton;
                if (lnkDeleteModule != null)
                {
                    lnkDeleteModule.CommandArgument = moduleInstance.Id.ToString(CultureInfo.InvariantCulture);
                    // The browser confirm returns false when cancelled, which stops the postback,
                    // so no delete command reaches the server.
                    lnkDeleteModule.OnClientClick = "return confirm('Are you sure to delete this module?')";
                }

                var lnkSettings = e.Row.FindControl("lnkSettings") as HyperLink;
                if (lnkSettings != null)
                {
                    // The settings link is shown only when a settings control file exists for this
                    // module's name.
                    if (IsModuleHasSettings(module.Name))
                    {
                        lnkSettings.NavigateUrl = Navigation.GetPopupNavigationUrlForSettings(module.Name, moduleInstance.Id);
                        lnkSettings.Visible = true;
                    }
                    else
                    {
                        lnkSettings.Visible = false;
                    }
                }
            }
        }
        
        private bool IsModuleHasSettings(string moduleName)
        {
            // Maps the module name to a control under ~/Platform/ModuleInstanceSettings/; for
            // example, module "News" is checked as NewsSettings.ascx.
            string moduleSettingsFileName = Server.MapPath("~/Platform/ModuleInstanceSettings/" + moduleName + "Settings.ascx");

            return System.IO.File.Exists(moduleSettingsFileName);            
        }

        private void SetModuleInstancePopupLink(HyperLink lnkModuleInstance, int moduleInstanceId)
        {
            var qsList = new Dictionary<string, string>();
            // Any non-zero id adds "minsid"; 0 leaves it out and gives the plain AddModuleInstance
            // popup URL used by the add link.
            if (moduleInstanceId != 0)
            {
                qsList.Add("minsid", moduleInstanceId.ToString(CultureInfo.InvariantCulture));
            }
            
            lnkModuleInstance.NavigateUrl = Navigation.GetPopupNavigationUrl(PopupControl.AddModuleInstance, qsList);
            
        }
    }
}
