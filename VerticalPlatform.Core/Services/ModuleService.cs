using System.Data;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Services
{
    /// <summary>
    /// The modules that pages show and their instances on the sites' pages.
    /// </summary>
    public class ModuleService
    {
        private const string ModuleColumns = "SELECT module_id, module_name, control_name, is_container, enabled FROM module";

        private const string ModuleInstanceColumns = "SELECT module_instance_id, site_id, page_id, module_id, parent_module_instance_id, title, title_link_url, pane, " +
            "custom_css_class, sort_order, enabled FROM module_instance";

        /// <summary>
        /// The module, or null.
        /// </summary>
        public Module GetModule(int moduleId)
        {
            return DataAccess.QuerySingle(ModuleColumns + " WHERE module_id = @moduleId", new { moduleId }, ReadModule);
        }

        /// <summary>
        /// The site's module instances that are on every page of the site (no page).
        /// </summary>
        public ModuleInstanceCollection GetSiteModuleInstances(int siteId)
        {
            ModuleInstanceCollection instances = new ModuleInstanceCollection();
            instances.AddRange(DataAccess.Query(
                ModuleInstanceColumns + " WHERE site_id = @siteId AND page_id IS NULL ORDER BY pane, sort_order, module_instance_id",
                new { siteId },
                ReadModuleInstance));
            return instances;
        }

        /// <summary>
        /// Deletes the module instance with its settings and the instances that it contains.
        /// </summary>
        public void DeleteModuleInstance(int moduleInstanceId)
        {
            DataAccess.Execute(
                "WITH RECURSIVE tree AS (SELECT module_instance_id FROM module_instance WHERE module_instance_id = @moduleInstanceId " +
                "UNION ALL SELECT i.module_instance_id FROM module_instance i JOIN tree t ON i.parent_module_instance_id = t.module_instance_id), " +
                "settings AS (DELETE FROM module_instance_setting WHERE module_instance_id IN (SELECT module_instance_id FROM tree)) " +
                "DELETE FROM module_instance WHERE module_instance_id IN (SELECT module_instance_id FROM tree)",
                new { moduleInstanceId });
        }

        private static Module ReadModule(IDataRecord record)
        {
            return new Module
            {
                Id = record.Get<int>("module_id"),
                Name = record.Get<string>("module_name"),
                ControlName = record.Get<string>("control_name"),
                IsContainer = record.Get<bool>("is_container"),
                Enabled = record.Get<bool>("enabled")
            };
        }

        private static ModuleInstance ReadModuleInstance(IDataRecord record)
        {
            return new ModuleInstance
            {
                Id = record.Get<int>("module_instance_id"),
                SiteId = record.Get<int>("site_id"),
                PageId = record.Get<int?>("page_id"),
                ModuleId = record.Get<int>("module_id"),
                ParentModuleInstanceId = record.Get<int?>("parent_module_instance_id"),
                Title = record.Get<string>("title"),
                TitleLinkUrl = record.Get<string>("title_link_url"),
                Pane = record.Get<string>("pane"),
                CustomCssClass = record.Get<string>("custom_css_class"),
                SortOrder = record.Get<int>("sort_order"),
                Enabled = record.Get<bool>("enabled")
            };
        }
    }
}
