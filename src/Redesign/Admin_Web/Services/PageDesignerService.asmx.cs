/*
 * Script-callable web service behind the page designer. It exposes read and save operations for a
 * page's module instances and lists the available modules. The constructor sets up the cache
 * context for the site held in the session's admin context, when there is one. Each web method
 * creates its own ModuleService and passes its arguments straight to it, with session access
 * enabled.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Web;
using System.Web.Services;
using System.Web.Script.Services;

using VerticalPlatform.Admin.Web;
using VerticalPlatform.Core.Caching;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;

namespace EvlaRix.Services
{
    [ScriptService]
    [GenerateScriptType(typeof(UIModuleInstance))]
    [WebService(Namespace = "http://dorriria.com/VerticalPlatform/Admin/Services/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [ToolboxItem(false)]
    public class PageDesignerService : System.Web.Services.WebService
    {
        public PageDesignerService()
        {
            // Session can be null when no session is attached. In that case, or when no admin
            // context is stored, no cache context is created.
            if (Session != null)
            {
                AdminContext context = Session["AdminContext"] as AdminContext;

                if (context != null)
                {
                    CacheContext.Create(context.Site.Id.ToString(System.Globalization.CultureInfo.InvariantCulture));
                }
            }
        }

        [WebMethod(EnableSession = true)]
        public UIModuleInstance[] GetPageModules(int siteId, int? pageId)
        {
            ModuleService moduleService = ServiceFactory.CreateService<ModuleService>();

            return moduleService.GetPageUIModules(siteId, pageId);
        }

        [WebMethod(EnableSession = true)]
        public void SavePageModuleInstances(UIModuleInstance[] moduleInstances, int[] deletedModuleInstances, int? pageId, int siteId)
        {
            ModuleService moduleService = ServiceFactory.CreateService<ModuleService>();

            moduleService.SavePageModuleInstances(moduleInstances, deletedModuleInstances, pageId, siteId);
        }

        [WebMethod(EnableSession = true)]
        public UIModuleInstance SaveModuleInstance(UIModuleInstance uiModuleInstance, int siteId, int? pageId)
        {
            ModuleService moduleService = ServiceFactory.CreateService<ModuleService>();

            moduleService.SaveModuleInstance(uiModuleInstance, siteId, pageId);

            // Returns the same instance that was passed to the save call, so any changes made to
            // it during the save reach the caller.
            return uiModuleInstance;
        }

        [WebMethod(EnableSession = true)]
        public IdNamePair[] GetModules()
        {
            ModuleService moduleService = ServiceFactory.CreateService<ModuleService>();

            var modules = moduleService.GetAllModules();

            // Names are lowercased and stripped of spaces, so "Rich Text" becomes "richtext". Ids
            // pass through unchanged.
            var moduleList = from module in modules
                             select new IdNamePair()
                             {
                                 Id = module.Id,
                                 Name = module.Name.ToLowerInvariant().Replace(" ", string.Empty)
                             };

            return moduleList.ToArray();
        }
    }
}
