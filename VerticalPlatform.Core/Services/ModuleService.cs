/*
 * Manages the catalogue of modules and their instances, which sit in a pane of a page or of the
 * whole site when page_id is NULL, and which may nest under a parent instance. Each read shares a
 * column list with a private reader that maps rows by column name. The page designer works through
 * UIModuleInstance. SavePageModuleInstances deletes the removed instances and then saves each
 * designer instance inside one TransactionScope. SaveModuleInstance(UIModuleInstance, …) copies
 * the designer's fields onto a stored or new ModuleInstance and writes the key back. Instance
 * settings are keyed by instance and setting name, and saving a setting updates or inserts it.
 */
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;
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
        /// <summary>
        /// ReadModule reads these columns by name.
        /// </summary>
        private const string ModuleColumns = "SELECT module_id, module_name, control_name, is_container, enabled FROM module";

        /// <summary>
        /// ReadModuleInstance reads these columns by name, so the two must change together.
        /// </summary>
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
            // Site-wide instances are those with page_id NULL.
            ModuleInstanceCollection instances = new ModuleInstanceCollection();
            // module_instance_id breaks ties between instances with the same pane and sort_order,
            // so the order is fixed.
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
            // A single statement deletes the instance and every instance nested under it. The
            // recursive CTE collects the ids through parent_module_instance_id, the settings CTE
            // deletes their settings, and the final DELETE removes the instances themselves. For
            // example, if 5 contains 7 and 7 contains 9, the tree is {5, 7, 9}. An unknown id
            // yields an empty tree and deletes nothing.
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

        /// <summary>
        /// page_id and parent_module_instance_id are read as nullable: NULL means a site-wide
        /// instance and a top-level instance respectively.
        /// </summary>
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

        public ModuleCollection GetAllModules()
        {
            ModuleCollection modules = new ModuleCollection();
            // The list includes disabled modules and is sorted by name. It takes no parameters, so
            // null is passed.
            modules.AddRange(DataAccess.Query(ModuleColumns + " ORDER BY module_name", null, ReadModule));
            return modules;
        }

        /// <summary>
        /// The enabled modules that are not yet default modules of the predefined page.
        /// </summary>
        public ModuleCollection GetModulesForPredefinedPage(int predefinedPageId)
        {
            ModuleCollection modules = new ModuleCollection();
            // Only enabled modules that have no predefined_page_module row for this page are
            // returned.
            modules.AddRange(DataAccess.Query(
                ModuleColumns + " WHERE enabled AND module_id NOT IN (SELECT module_id FROM predefined_page_module WHERE predefined_page_id = @predefinedPageId) ORDER BY module_name",
                new { predefinedPageId },
                ReadModule));
            return modules;
        }

        public void SaveModule(Module module)
        {
            // Any Id of 0 or less inserts. An update never changes is_container, so that value
            // keeps what the insert stored.
            if (module.Id > 0)
            {
                // The module itself is the parameter object, and its properties bind by name.
                DataAccess.Execute("UPDATE module SET module_name = @Name, control_name = @ControlName, enabled = @Enabled WHERE module_id = @Id", module);
            }
            else
            {
                module.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO module (module_name, control_name, is_container, enabled) VALUES (@Name, @ControlName, @IsContainer, @Enabled) RETURNING module_id", module);
            }
        }

        public ModuleInstance GetModuleInstance(int moduleInstanceId)
        {
            return DataAccess.QuerySingle(ModuleInstanceColumns + " WHERE module_instance_id = @moduleInstanceId", new { moduleInstanceId }, ReadModuleInstance);
        }

        public void SaveModuleInstance(ModuleInstance moduleInstance)
        {
            // Both statements share these two lists, so a column and its parameter must be added
            // at the same position in each.
            const string Columns = "site_id, page_id, module_id, parent_module_instance_id, title, title_link_url, pane, custom_css_class, sort_order, enabled";
            const string Values = "@SiteId, @PageId, @ModuleId, @ParentModuleInstanceId, @Title, @TitleLinkUrl, @Pane, @CustomCssClass, @SortOrder, @Enabled";
            if (moduleInstance.Id > 0)
            {
                // The row-value form SET (…) = (…) pairs each column with the value at the same
                // position. It rewrites every listed column, including site_id and page_id.
                DataAccess.Execute("UPDATE module_instance SET (" + Columns + ") = (" + Values + ") WHERE module_instance_id = @Id", moduleInstance);
            }
            else
            {
                moduleInstance.Id = (int)DataAccess.ExecuteScalar("INSERT INTO module_instance (" + Columns + ") VALUES (" + Values + ") RETURNING module_instance_id", moduleInstance);
            }
        }

        /// <summary>
        /// The module instances of the page (of the whole site when pageId is null) as the page designer shows them.
        /// </summary>
        public UIModuleInstance[] GetPageUIModules(int siteId, int? pageId)
        {
            // IS NOT DISTINCT FROM lets a null pageId match rows whose page_id is NULL, the
            // site-wide instances, where = would match none. A pageId of 12 matches only page 12.
            return DataAccess.Query(
                "SELECT i.module_instance_id, i.module_id, m.module_name, i.title, i.pane, i.sort_order, m.is_container, i.enabled, i.parent_module_instance_id " +
                "FROM module_instance i JOIN module m ON m.module_id = i.module_id WHERE i.site_id = @siteId AND i.page_id IS NOT DISTINCT FROM @pageId " +
                "ORDER BY i.pane, i.sort_order, i.module_instance_id",
                new { siteId, pageId },
                ReadUIModuleInstance).ToArray();
        }

        /// <summary>
        /// Shared by both designer queries. ModuleText comes from the joined module's name, and
        /// IsContainer comes from the module, not the instance.
        /// </summary>
        private static UIModuleInstance ReadUIModuleInstance(IDataRecord r)
        {
            return new UIModuleInstance
            {
                ModuleInstanceId = r.Get<int>("module_instance_id"),
                ModuleId = r.Get<int>("module_id"),
                ModuleText = r.Get<string>("module_name"),
                Title = r.Get<string>("title"),
                Pane = r.Get<string>("pane"),
                SortOrder = r.Get<int>("sort_order"),
                IsContainer = r.Get<bool>("is_container"),
                Enabled = r.Get<bool>("enabled"),
                ParentModuleInstanceId = r.Get<int?>("parent_module_instance_id")
            };
        }

        /// <summary>
        /// Saves the designer's module instance on the page (the site when pageId is null); sets its ModuleInstanceId.
        /// </summary>
        public void SaveModuleInstance(UIModuleInstance uiModuleInstance, int siteId, int? pageId)
        {
            // An existing instance is reloaded, so the fields the designer does not carry
            // (TitleLinkUrl, CustomCssClass and its own site and page) keep their stored values,
            // and the siteId and pageId arguments are ignored. Only a new instance takes siteId
            // and pageId.
            ModuleInstance instance = uiModuleInstance.ModuleInstanceId > 0 ? this.GetModuleInstance(uiModuleInstance.ModuleInstanceId) : new ModuleInstance { SiteId = siteId, PageId = pageId };
            instance.ModuleId = uiModuleInstance.ModuleId;
            instance.Title = uiModuleInstance.Title;
            instance.Pane = uiModuleInstance.Pane;
            instance.SortOrder = uiModuleInstance.SortOrder;
            instance.Enabled = uiModuleInstance.Enabled;
            instance.ParentModuleInstanceId = uiModuleInstance.ParentModuleInstanceId;
            // SaveModuleInstance updates when Id is positive and inserts otherwise.
            this.SaveModuleInstance(instance);
            // The key is written back so that the caller, and a later save of the same object, can
            // see it.
            uiModuleInstance.ModuleInstanceId = instance.Id;
        }

        /// <summary>
        /// Saves the designer's arrangement of the page's module instances and deletes those it removed.
        /// </summary>
        public void SavePageModuleInstances(UIModuleInstance[] moduleInstances, int[] deletedModuleInstances, int? pageId, int siteId)
        {
            // Complete marks the ambient transaction to commit. Leaving the block without reaching
            // it, for example through an exception, rolls back the work of the connections that
            // enlisted.
            using (TransactionScope scope = new TransactionScope())
            {
                // A null array is treated as empty. Each delete also removes the nested instances
                // and all their settings.
                foreach (int moduleInstanceId in deletedModuleInstances ?? new int[0])
                {
                    this.DeleteModuleInstance(moduleInstanceId);
                }

                // Deletes run before saves. A designer instance with id 0 is inserted, and one
                // with a positive id is updated.
                foreach (UIModuleInstance instance in moduleInstances ?? new UIModuleInstance[0])
                {
                    this.SaveModuleInstance(instance, siteId, pageId);
                }

                scope.Complete();
            }
        }

        /// <summary>
        /// page_id must equal pageId exactly, so site-wide instances (NULL page) are not included.
        /// Rows are ordered only by id.
        /// </summary>
        internal List<ModuleInstance> GetPageModuleInstances(int siteId, int pageId)
        {
            return DataAccess.Query(ModuleInstanceColumns + " WHERE site_id = @siteId AND page_id = @pageId ORDER BY module_instance_id", new { siteId, pageId }, ReadModuleInstance);
        }

        /// <summary>
        /// The settings of the module instance (none yet: an empty collection).
        /// </summary>
        public ModuleInstanceSettingsCollection GetModuleInstanceSettings(int moduleInstanceId)
        {
            // When the instance has no settings, the result is an empty collection. The query has
            // no ORDER BY, so the row order is not fixed.
            ModuleInstanceSettingsCollection settings = new ModuleInstanceSettingsCollection();
            settings.AddRange(DataAccess.Query(
                "SELECT module_instance_setting_id, module_instance_id, setting_name, setting_value FROM module_instance_setting WHERE module_instance_id = @moduleInstanceId",
                new { moduleInstanceId },
                r => new ModuleInstanceSetting
                {
                    Id = r.Get<int>("module_instance_setting_id"),
                    ModuleInstanceId = r.Get<int>("module_instance_id"),
                    Name = r.Get<string>("setting_name"),
                    Value = r.Get<string>("setting_value")
                }));
            return settings;
        }

        /// <summary>
        /// Saves the settings: one row per setting name and module instance, so a setting saved again is updated.
        /// </summary>
        public void SaveModuleInstanceSettings(ModuleInstanceSettingsCollection settings)
        {
            // All settings are written in one TransactionScope, which commits only when Complete
            // is reached.
            using (TransactionScope scope = new TransactionScope())
            {
                foreach (ModuleInstanceSetting setting in settings)
                {
                    // The update-or-insert runs as one statement. "updated" changes the row with
                    // the same instance and name, "inserted" adds a row only when no row was
                    // updated, and the final SELECT returns whichever id exists. For example, if
                    // "title" is already stored as id 40, the value changes and Id becomes 40; a
                    // new name gets a new id. setting.Id is not used to find the row.
                    setting.Id = (int)DataAccess.ExecuteScalar(
                        "WITH updated AS (UPDATE module_instance_setting SET setting_value = @Value WHERE module_instance_id = @ModuleInstanceId AND setting_name = @Name " +
                        "RETURNING module_instance_setting_id), inserted AS (INSERT INTO module_instance_setting (module_instance_id, setting_name, setting_value) " +
                        "SELECT @ModuleInstanceId, @Name, @Value WHERE NOT EXISTS (SELECT 1 FROM updated) RETURNING module_instance_setting_id) " +
                        "SELECT module_instance_setting_id FROM updated UNION ALL SELECT module_instance_setting_id FROM inserted",
                        setting);
                }

                scope.Complete();
            }
        }

        /// <summary>
        /// The module instances on the page.
        /// </summary>
        public ModuleInstanceCollection GetModuleInstanceByPageId(int pageId)
        {
            ModuleInstanceCollection instances = new ModuleInstanceCollection();
            // This reads by page alone, whatever the site, ordered as the page lays them out.
            instances.AddRange(DataAccess.Query(ModuleInstanceColumns + " WHERE page_id = @pageId ORDER BY pane, sort_order, module_instance_id", new { pageId }, ReadModuleInstance));
            return instances;
        }

        /// <summary>
        /// The given module instances of the page as the page designer shows them, in their order on the page.
        /// </summary>
        public UIModuleInstance[] GetSortedUIModuleInstances(int pageId, ModuleInstanceCollection moduleInstances)
        {
            // The set holds the ids of the instances the caller asked for, and the filter below
            // uses it.
            HashSet<int> ids = new HashSet<int>(moduleInstances.Select(i => i.Id));
            // All of the page's instances are read in pane, sort_order and id order, then only the
            // requested ids are kept. The order therefore comes from the page, not from the
            // collection: a collection {8, 3} on a page ordered 3, 5, 8 gives 3 then 8. Ids that
            // are not on the page are dropped.
            return DataAccess.Query(
                "SELECT i.module_instance_id, i.module_id, m.module_name, i.title, i.pane, i.sort_order, m.is_container, i.enabled, i.parent_module_instance_id " +
                "FROM module_instance i JOIN module m ON m.module_id = i.module_id WHERE i.page_id = @pageId ORDER BY i.pane, i.sort_order, i.module_instance_id",
                new { pageId },
                ReadUIModuleInstance).Where(i => ids.Contains(i.ModuleInstanceId)).ToArray();
        }
    }
}
