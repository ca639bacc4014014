/*
 * Reads and writes the sites' pages, their parameters, fixed urls, module instance trees, page
 * types and predefined pages through DataAccess with SQL text, turning each page row into a Page
 * with ReadPage, whose column names match PageColumns. Saving a new entity inserts it and writes
 * the returned id back onto the object, so later steps can use that id as a foreign key; an entity
 * with an id above 0 is updated instead. SavePageInformation saves the page first, then its fixed
 * url and parameters, and the PageInformation overload then adds the module instance tree and the
 * common module instances, all inside one transaction. GetPageInformation builds the same
 * PageInformation shape, so a read page can be saved back, or cloned by zeroing its ids. The
 * recursive page-tree SQL in ValidatePageRelationship and DeletePageWithChildrenList follows
 * parent_page_id down from a page.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Transactions;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Collections.ParameterCollections;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Data.Entities.Parameters;

namespace VerticalPlatform.Core.Services
{
    /// <summary>
    /// The pages of the sites, their parameters and types, and the predefined (application) pages with their default modules.
    /// </summary>
    public class PageService
    {
        /// <summary>
        /// Callers append their own WHERE and ORDER BY to this text, and ReadPage reads exactly
        /// these columns, so a column added here must also be read there.
        /// </summary>
        internal const string PageColumns = "SELECT page_id, site_id, predefined_page_id, parent_page_id, page_name, title, title_prefix, title_suffix, " +
            "description_prefix, description_suffix, template, keywords, hidden, navigable, enabled, log_in_to_view, navigation_title, default_title_prefix, sort_order FROM page";

        /// <summary>
        /// The page, or null.
        /// </summary>
        public Page GetPage(int pageId)
        {
            return DataAccess.QuerySingle(PageColumns + " WHERE page_id = @pageId", new { pageId }, ReadPage);
        }

        #region Pages

        /// <summary>
        /// The site's pages in the page tree's order (SavePageList), then by name.
        /// </summary>
        public PageCollection GetSitePages(int siteId)
        {
            PageCollection pages = new PageCollection();
            // page_id is the last sort key, so pages with equal sort_order and name still come
            // back in the same order each time.
            pages.AddRange(DataAccess.Query(PageColumns + " WHERE site_id = @siteId ORDER BY sort_order, page_name, page_id", new { siteId }, ReadPage));
            return pages;
        }

        /// <summary>
        /// Gives the same result as GetSitePages, which it calls.
        /// </summary>
        public PageCollection GetPagesBySiteId(int siteId)
        {
            return this.GetSitePages(siteId);
        }

        /// <summary>
        /// True when parentPageId is the page itself or one of its descendants (so it can't be the page's parent).
        /// </summary>
        public bool ValidatePageRelationship(int pageId, int parentPageId)
        {
            // A page id of 0 or less returns false without querying. Otherwise the tree starts at
            // the page itself and adds children level by level. Example: page 5 has child 8, which
            // has child 12; the tree is {5, 8, 12}, so (5, 12) and (5, 5) give true and (5, 3)
            // gives false.
            return pageId > 0 && (bool)DataAccess.ExecuteScalar(
                "WITH RECURSIVE tree AS (SELECT page_id FROM page WHERE page_id = @pageId UNION ALL " +
                "SELECT p.page_id FROM page p JOIN tree t ON p.parent_page_id = t.page_id) SELECT EXISTS (SELECT 1 FROM tree WHERE page_id = @parentPageId)",
                new { pageId, parentPageId });
        }

        /// <summary>
        /// Saves the page (a new page's name must be new in the site), its fixed url (when it has a url) and its parameters.
        /// </summary>
        public void SavePageInformation(Page page, FixedUrl fixedUrl, Site site, PageParameterCollection pageParameters)
        {
            // Joins an ambient transaction when one exists, which is how the PageInformation
            // overload makes this part of its own transaction.
            using (TransactionScope scope = new TransactionScope())
            {
                // Runs first because the fixed url and the parameters below need page.Id, which a
                // new page only gets from this insert.
                this.SavePage(page);
                // A null fixed url or one with an empty url is left alone; nothing is written or
                // removed for it.
                if (fixedUrl != null && !string.IsNullOrEmpty(fixedUrl.Url))
                {
                    // These three values only reach the database on an insert; SaveFixedUrl's
                    // update writes just the url, query string and sitemap flag.
                    fixedUrl.SiteId = site.Id;
                    fixedUrl.ContentType = ContentType.Page;
                    fixedUrl.ContentId = page.Id;
                    SaveFixedUrl(fixedUrl);
                }

                // Parameters in the collection are updated or added; stored parameters missing
                // from the collection stay as they are.
                foreach (PageParameter parameter in pageParameters)
                {
                    parameter.PageId = page.Id;
                    SavePageParameter(parameter);
                }

                // Without this call, leaving the using block rolls back the page, fixed url and
                // parameters.
                scope.Complete();
            }
        }

        /// <summary>
        /// Saves a page with everything that belongs to it; entities whose id is 0 are added (a cloned page).
        /// </summary>
        public void SavePageInformation(PageInformation pageInformation)
        {
            // The inner SavePageInformation, the module instances and the common module instances
            // all commit or roll back together with this scope.
            using (TransactionScope scope = new TransactionScope())
            {
                // A Site with only its Id set is enough, because the overload called next reads
                // only site.Id.
                Site site = new Site { Id = pageInformation.Page.SiteId };
                this.SavePageInformation(pageInformation.Page, pageInformation.FixedUrl, site, pageInformation.PageParameterCollection);
                // The null parent id marks the top level of the module tree; SaveModuleInformation
                // passes each instance's id down to its children.
                SaveModuleInformation(pageInformation.ModuleInformationCollection, pageInformation.Page, null);
                foreach (PageCommonModuleInstance common in pageInformation.PageCommonModuleInstanceCollection)
                {
                    // Stored common module instances are neither updated nor removed; only those
                    // with id 0 are added.
                    if (common.Id > 0)
                    {
                        continue;
                    }

                    common.PageId = pageInformation.Page.Id;
                    // The entity itself is the parameter object, so its PageId and
                    // ModuleInstanceId properties fill the placeholders.
                    common.Id = (int)DataAccess.ExecuteScalar(
                        "INSERT INTO page_common_module_instance (page_id, module_instance_id) VALUES (@PageId, @ModuleInstanceId) RETURNING page_common_module_instance_id",
                        common);
                }

                scope.Complete();
            }
        }

        /// <summary>
        /// The page with its parameters, fixed url, module instances (a tree, with their settings) and common module instances.
        /// </summary>
        public PageInformation GetPageInformation(int pageId, int siteId)
        {
            // Matching on the site as well means a page id of another site is treated as missing.
            Page page = DataAccess.QuerySingle(PageColumns + " WHERE page_id = @pageId AND site_id = @siteId", new { pageId, siteId }, ReadPage);
            if (page == null)
            {
                throw new ServiceException("The page does not exist in the site.");
            }

            ModuleService moduleService = ServiceFactory.CreateService<ModuleService>();
            // The page's module instances are read once as a flat list; GetModuleInformation then
            // builds the parent-child tree from it in memory.
            List<ModuleInstance> instances = moduleService.GetPageModuleInstances(siteId, pageId);
            PageCommonModuleInstanceCollection commons = new PageCommonModuleInstanceCollection();
            commons.AddRange(DataAccess.Query(
                "SELECT page_common_module_instance_id, page_id, module_instance_id FROM page_common_module_instance WHERE page_id = @pageId",
                new { pageId },
                r => new PageCommonModuleInstance { Id = r.Get<int>("page_common_module_instance_id"), PageId = r.Get<int>("page_id"), ModuleInstanceId = r.Get<int>("module_instance_id") }));
            return new PageInformation
            {
                Page = page,
                PageParameterCollection = this.GetPageParameters(pageId),
                FixedUrl = ServiceFactory.CreateService<SiteService>().GetFixedUrl(ContentType.Page, pageId) ?? new FixedUrl(),
                ModuleInformationCollection = GetModuleInformation(instances, null, moduleService),
                PageCommonModuleInstanceCollection = commons
            };
        }

        /// <summary>
        /// The page's parameters in the order they were added (by id), enabled or not; an empty
        /// collection when it has none.
        /// </summary>
        public PageParameterCollection GetPageParameters(int pageId)
        {
            PageParameterCollection parameters = new PageParameterCollection();
            parameters.AddRange(DataAccess.Query(
                "SELECT page_parameter_id, page_id, parameter_type_id, parameter_value, enabled FROM page_parameter WHERE page_id = @pageId ORDER BY page_parameter_id",
                new { pageId },
                r => new PageParameter
                {
                    Id = r.Get<int>("page_parameter_id"),
                    PageId = r.Get<int>("page_id"),
                    ParameterType = (ParameterType)r.Get<int>("parameter_type_id"),
                    ParameterValue = r.Get<string>("parameter_value"),
                    Enabled = r.Get<bool>("enabled")
                }));
            return parameters;
        }

        /// <summary>
        /// Deletes the page of the site and the pages under it, with their module instances, parameters and fixed urls. A
        /// page that other contents refer to (e.g. a page type) is not deleted: ConstraintException.
        /// </summary>
        public void DeletePageWithChildrenList(int pageId, int siteId)
        {
            // Every statement below repeats this recursive CTE, since a WITH clause lasts for one
            // statement only. Because the anchor also matches site_id, a page of another site
            // yields an empty tree and nothing is deleted.
            const string Tree = "WITH RECURSIVE tree AS (SELECT page_id FROM page WHERE page_id = @pageId AND site_id = @siteId UNION ALL " +
                "SELECT p.page_id FROM page p JOIN tree t ON p.parent_page_id = t.page_id) ";
            using (TransactionScope scope = new TransactionScope())
            {
                // Rows are removed from the most dependent tables first: settings before their
                // module instances, instances and the other page rows before the pages themselves.
                DataAccess.Execute(Tree + "DELETE FROM module_instance_setting WHERE module_instance_id IN " +
                    "(SELECT module_instance_id FROM module_instance WHERE page_id IN (SELECT page_id FROM tree))", new { pageId, siteId });
                DataAccess.Execute(Tree + "DELETE FROM page_common_module_instance WHERE page_id IN (SELECT page_id FROM tree)", new { pageId, siteId });
                DataAccess.Execute(Tree + "DELETE FROM module_instance WHERE page_id IN (SELECT page_id FROM tree)", new { pageId, siteId });
                DataAccess.Execute(Tree + "DELETE FROM page_parameter WHERE page_id IN (SELECT page_id FROM tree)", new { pageId, siteId });
                DataAccess.Execute(Tree + "DELETE FROM fixed_url WHERE content_type_id = 7 AND content_id IN (SELECT page_id FROM tree)", new { pageId, siteId });
                // All pages of the tree go in one statement, parents and children together.
                DataAccess.Execute(Tree + "DELETE FROM page WHERE page_id IN (SELECT page_id FROM tree)", new { pageId, siteId });
                scope.Complete();
            }
        }

        /// <summary>
        /// All metadata rows of the page, in no set order; an empty array when there are none.
        /// </summary>
        public PageToContentMetadata[] GetPageToContentMetadataByPageId(int pageId)
        {
            return DataAccess.Query(
                "SELECT page_to_content_metadata_id, page_id, content_type_id, content_id, displayed FROM page_to_content_metadata WHERE page_id = @pageId",
                new { pageId },
                r => new PageToContentMetadata
                {
                    Id = r.Get<int>("page_to_content_metadata_id"),
                    PageId = r.Get<int>("page_id"),
                    ContentType = (ContentType)r.Get<int>("content_type_id"),
                    ContentId = r.Get<int>("content_id"),
                    Displayed = r.Get<bool>("displayed")
                }).ToArray();
        }

        #endregion

        #region Page types

        public PageTypeCollection GetPageTypes(int siteId)
        {
            // Page types come back ordered by id through QueryPageTypes.
            return QueryPageTypes(" WHERE site_id = @siteId", new { siteId });
        }

        public PageTypeCollection GetPageTypes(int siteId, int pageCategoryId)
        {
            return QueryPageTypes(" WHERE site_id = @siteId AND page_category_id = @pageCategoryId", new { siteId, pageCategoryId });
        }

        public PageType GetPageType(int pageTypeId)
        {
            // Null when no page type has the id.
            return QueryPageTypes(" WHERE page_type_id = @pageTypeId", new { pageTypeId }).FirstOrDefault();
        }

        public void SavePageType(PageType pageType)
        {
            // The enum is cast to int for the page_category_id column; the same object serves the
            // update and the insert.
            object args = new { pageType.Id, pageType.SiteId, pageType.PageId, category = (int)pageType.PageCategory, pageType.Enabled };
            if (pageType.Id > 0)
            {
                // An update leaves site_id as it was.
                DataAccess.Execute("UPDATE page_type SET page_id = @PageId, page_category_id = @category, enabled = @Enabled WHERE page_type_id = @Id", args);
            }
            else
            {
                pageType.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO page_type (site_id, page_id, page_category_id, enabled) VALUES (@SiteId, @PageId, @category, @Enabled) RETURNING page_type_id", args);
            }
        }

        public void DeletePageType(int pageTypeId)
        {
            DataAccess.Execute("DELETE FROM page_type WHERE page_type_id = @pageTypeId", new { pageTypeId });
        }

        #endregion

        #region Predefined pages

        public PredefinedPageCollection GetPredefinedPageList()
        {
            // An empty filter and no arguments return every predefined page, enabled or not,
            // ordered by name.
            return QueryPredefinedPages(string.Empty, null);
        }

        public PredefinedPage GetPredefinedPage(int predefinedPageId)
        {
            return QueryPredefinedPages(" WHERE predefined_page_id = @predefinedPageId", new { predefinedPageId }).FirstOrDefault();
        }

        /// <summary>
        /// The enabled predefined pages that the site has no page of.
        /// </summary>
        public PredefinedPageCollection GetApplicationPagesNotInSite(int siteId)
        {
            // The IS NOT NULL filter matters: NOT IN against a list holding a NULL matches no
            // rows, so pages without a predefined page would hide every result.
            return QueryPredefinedPages(
                " WHERE enabled AND predefined_page_id NOT IN (SELECT predefined_page_id FROM page WHERE site_id = @siteId AND predefined_page_id IS NOT NULL)",
                new { siteId });
        }

        public void SavePredefinedPage(PredefinedPage predefinedPage)
        {
            if (predefinedPage.Id > 0)
            {
                // The entity is passed as the parameter object, so its Id, Name and Enabled fill
                // the placeholders.
                DataAccess.Execute("UPDATE predefined_page SET predefined_page_name = @Name, enabled = @Enabled WHERE predefined_page_id = @Id", predefinedPage);
            }
            else
            {
                predefinedPage.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO predefined_page (predefined_page_name, enabled) VALUES (@Name, @Enabled) RETURNING predefined_page_id", predefinedPage);
            }
        }

        public PredefinedPageModuleCollection GetDefaultModules(int predefinedPageId)
        {
            PredefinedPageModuleCollection modules = new PredefinedPageModuleCollection();
            modules.AddRange(DataAccess.Query(
                "SELECT predefined_page_module_id, predefined_page_id, module_id, enabled FROM predefined_page_module WHERE predefined_page_id = @predefinedPageId " +
                "ORDER BY predefined_page_module_id",
                new { predefinedPageId },
                r => new PredefinedPageModule
                {
                    Id = r.Get<int>("predefined_page_module_id"),
                    PredefinedPageId = r.Get<int>("predefined_page_id"),
                    ModuleId = r.Get<int>("module_id"),
                    Enabled = r.Get<bool>("enabled")
                }));
            return modules;
        }

        public void SavePredefinedPageModule(PredefinedPageModule predefinedPageModule)
        {
            // Always inserts and replaces the Id, whatever it held before.
            predefinedPageModule.Id = (int)DataAccess.ExecuteScalar(
                "INSERT INTO predefined_page_module (predefined_page_id, module_id, enabled) VALUES (@PredefinedPageId, @ModuleId, @Enabled) RETURNING predefined_page_module_id",
                predefinedPageModule);
        }

        public void DeletePageModule(int predefinedPageModuleId)
        {
            // Removes a row of predefined_page_module, a predefined page's default module, not a
            // module instance of a page.
            DataAccess.Execute("DELETE FROM predefined_page_module WHERE predefined_page_module_id = @predefinedPageModuleId", new { predefinedPageModuleId });
        }

        #endregion

        private void SavePage(Page page)
        {
            // Names are compared in lower case, so "Home" and "home" clash. The page's own row is
            // left out by id, so an update may keep its name; a new page has Id 0 and is compared
            // with all pages of the site.
            if ((bool)DataAccess.ExecuteScalar(
                "SELECT EXISTS (SELECT 1 FROM page WHERE site_id = @SiteId AND lower(page_name) = lower(@Name) AND page_id <> @Id)", page))
            {
                throw new ServiceException("A page named '" + page.Name + "' exists in the site.");
            }

            // Values and Columns list the same fields in the same order; the UPDATE pairs them
            // position by position, so a change to one list needs the same change to the other.
            const string Values = "@SiteId, @PredefinedPageId, @ParentPageId, @Name, @Title, @TitlePrefix, @TitleSuffix, @DescriptionPrefix, @DescriptionSuffix, " +
                "@Template, @Keywords, @Hidden, @Navigable, @Enabled, @LogIntoView, @NavigationTitle, @DefaultTitlePrefix, @SortOrder";
            const string Columns = "site_id, predefined_page_id, parent_page_id, page_name, title, title_prefix, title_suffix, description_prefix, description_suffix, " +
                "template, keywords, hidden, navigable, enabled, log_in_to_view, navigation_title, default_title_prefix, sort_order";
            if (page.Id > 0)
            {
                // The update writes every column in the list, site_id and predefined_page_id
                // included, from the Page object.
                DataAccess.Execute("UPDATE page SET (" + Columns + ") = (" + Values + ") WHERE page_id = @Id", page);
            }
            else
            {
                page.Id = (int)DataAccess.ExecuteScalar("INSERT INTO page (" + Columns + ") VALUES (" + Values + ") RETURNING page_id", page);
            }
        }

        private static void SaveFixedUrl(FixedUrl fixedUrl)
        {
            object args = new { fixedUrl.Id, fixedUrl.SiteId, contentTypeId = (int)fixedUrl.ContentType, fixedUrl.ContentId, fixedUrl.Url, fixedUrl.QueryString, fixedUrl.IncludeInSitemap };
            if (fixedUrl.Id > 0)
            {
                // Site, content type and content id stay as first inserted; only the url, query
                // string and sitemap flag change.
                DataAccess.Execute("UPDATE fixed_url SET url = @Url, query_string = @QueryString, include_in_sitemap = @IncludeInSitemap WHERE fixed_url_id = @Id", args);
            }
            else
            {
                fixedUrl.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO fixed_url (site_id, content_type_id, content_id, url, query_string, include_in_sitemap) " +
                    "VALUES (@SiteId, @contentTypeId, @ContentId, @Url, @QueryString, @IncludeInSitemap) RETURNING fixed_url_id",
                    args);
            }
        }

        private static void SavePageParameter(PageParameter parameter)
        {
            object args = new { parameter.Id, parameter.PageId, type = (int)parameter.ParameterType, parameter.ParameterValue, parameter.Enabled };
            if (parameter.Id > 0)
            {
                // The parameter type and page id are fixed once inserted; an update changes only
                // the value and the enabled flag.
                DataAccess.Execute("UPDATE page_parameter SET parameter_value = @ParameterValue, enabled = @Enabled WHERE page_parameter_id = @Id", args);
            }
            else
            {
                parameter.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO page_parameter (page_id, parameter_type_id, parameter_value, enabled) VALUES (@PageId, @type, @ParameterValue, @Enabled) RETURNING page_parameter_id",
                    args);
            }
        }

        /// <summary>
        /// Each call keeps the instances whose parent id equals parentId and recurses with each
        /// one's id. Example: A (no parent), B (parent A), C (no parent) gives [A with children
        /// [B], C]. Settings are read with one query per instance.
        /// </summary>
        private static ModuleInformationCollection GetModuleInformation(List<ModuleInstance> instances, int? parentId, ModuleService moduleService)
        {
            ModuleInformationCollection information = new ModuleInformationCollection();
            foreach (ModuleInstance instance in instances.Where(i => i.ParentModuleInstanceId == parentId))
            {
                information.Add(new ModuleInformation
                {
                    Instance = instance,
                    ModuleInstanceSettings = moduleService.GetModuleInstanceSettings(instance.Id),
                    Children = GetModuleInformation(instances, instance.Id, moduleService)
                });
            }

            return information;
        }

        private static void SaveModuleInformation(ModuleInformationCollection information, Page page, int? parentId)
        {
            // The module service is created again at each level of the recursion.
            ModuleService moduleService = ServiceFactory.CreateService<ModuleService>();
            foreach (ModuleInformation module in information)
            {
                // Each instance is tied to the page, its site and the parent passed in, whatever
                // it held before.
                module.Instance.PageId = page.Id;
                module.Instance.SiteId = page.SiteId;
                module.Instance.ParentModuleInstanceId = parentId;
                // The settings and children below read module.Instance.Id after this call.
                moduleService.SaveModuleInstance(module.Instance);
                foreach (ModuleInstanceSetting setting in module.ModuleInstanceSettings)
                {
                    // Stored settings are neither updated nor removed; only settings with id 0 are
                    // inserted.
                    if (setting.Id > 0)
                    {
                        continue;
                    }

                    setting.ModuleInstanceId = module.Instance.Id;
                    setting.Id = (int)DataAccess.ExecuteScalar(
                        "INSERT INTO module_instance_setting (module_instance_id, setting_name, setting_value) VALUES (@ModuleInstanceId, @Name, @Value) RETURNING module_instance_setting_id",
                        setting);
                }

                // Children are saved only when EmptyContainer returns false.
                if (!module.EmptyContainer())
                {
                    SaveModuleInformation(module.Children, page, module.Instance.Id);
                }
            }
        }

        /// <summary>
        /// The where text is appended directly after the table name, so it must start with a space
        /// and use the names in args; rows come back ordered by id.
        /// </summary>
        private static PageTypeCollection QueryPageTypes(string where, object args)
        {
            PageTypeCollection pageTypes = new PageTypeCollection();
            pageTypes.AddRange(DataAccess.Query(
                "SELECT page_type_id, site_id, page_id, page_category_id, enabled FROM page_type" + where + " ORDER BY page_type_id",
                args,
                r => new PageType
                {
                    Id = r.Get<int>("page_type_id"),
                    SiteId = r.Get<int>("site_id"),
                    PageId = r.Get<int>("page_id"),
                    PageCategory = (PageCategory)r.Get<int>("page_category_id"),
                    Enabled = r.Get<bool>("enabled")
                }));
            return pageTypes;
        }

        private static PredefinedPageCollection QueryPredefinedPages(string where, object args)
        {
            PredefinedPageCollection pages = new PredefinedPageCollection();
            // Rows are ordered by name; the where text follows the table name as in
            // QueryPageTypes.
            pages.AddRange(DataAccess.Query(
                "SELECT predefined_page_id, predefined_page_name, enabled FROM predefined_page" + where + " ORDER BY predefined_page_name",
                args,
                r => new PredefinedPage { Id = r.Get<int>("predefined_page_id"), Name = r.Get<string>("predefined_page_name"), Enabled = r.Get<bool>("enabled") }));
            return pages;
        }

        /// <summary>
        /// Shared with other code of the assembly through PageColumns; predefined_page_id and
        /// parent_page_id are read as nullable, so pages without them keep null.
        /// </summary>
        internal static Page ReadPage(IDataRecord record)
        {
            return new Page
            {
                Id = record.Get<int>("page_id"),
                SiteId = record.Get<int>("site_id"),
                PredefinedPageId = record.Get<int?>("predefined_page_id"),
                ParentPageId = record.Get<int?>("parent_page_id"),
                Name = record.Get<string>("page_name"),
                Title = record.Get<string>("title"),
                TitlePrefix = record.Get<string>("title_prefix"),
                TitleSuffix = record.Get<string>("title_suffix"),
                DescriptionPrefix = record.Get<string>("description_prefix"),
                DescriptionSuffix = record.Get<string>("description_suffix"),
                Template = record.Get<string>("template"),
                Keywords = record.Get<string>("keywords"),
                Hidden = record.Get<bool>("hidden"),
                Navigable = record.Get<bool>("navigable"),
                Enabled = record.Get<bool>("enabled"),
                LogIntoView = record.Get<bool>("log_in_to_view"),
                NavigationTitle = record.Get<string>("navigation_title"),
                DefaultTitlePrefix = record.Get<string>("default_title_prefix"),
                SortOrder = record.Get<int>("sort_order")
            };
        }

        /// <summary>
        /// The site's enabled pages that hold an instance of the module (by its name), by title.
        /// </summary>
        public PageCollection GetPages(int siteId, string moduleName)
        {
            PageCollection pages = new PageCollection();
            // EXISTS is matched to each page row through page.page_id, so a page holding several
            // instances of the module is listed once. The module name must match exactly.
            pages.AddRange(DataAccess.Query(
                PageColumns + " WHERE site_id = @siteId AND enabled AND EXISTS (SELECT 1 FROM module_instance mi JOIN module m ON m.module_id = mi.module_id " +
                "WHERE mi.page_id = page.page_id AND m.module_name = @moduleName) ORDER BY title, page_id",
                new { siteId, moduleName },
                ReadPage));
            return pages;
        }

        /// <summary>
        /// The site's pages that have a page type of the category (PageCategory).
        /// </summary>
        public PageCollection GetPagesBySiteIdPageCategoryId(int siteId, int pageCategoryId)
        {
            PageCollection pages = new PageCollection();
            // Only enabled page types count; the page's own enabled flag is not checked.
            pages.AddRange(DataAccess.Query(
                PageColumns + " WHERE site_id = @siteId AND page_id IN (SELECT page_id FROM page_type WHERE page_category_id = @pageCategoryId AND enabled) " +
                "ORDER BY page_name",
                new { siteId, pageCategoryId },
                ReadPage));
            return pages;
        }

        /// <summary>
        /// The pages that a content item's metadata shows on (displayed) or not (page_to_content_metadata).
        /// </summary>
        public ContentMetadataPageCollection GetPageContentMetadataList(int contentId, int contentTypeId)
        {
            ContentMetadataPageCollection pages = new ContentMetadataPageCollection();
            // The LEFT JOIN keeps page rows whose content has no metadata; their ContentMetadataId
            // becomes 0 and Enabled is always set to true.
            pages.AddRange(DataAccess.Query(
                "SELECT p.page_to_content_metadata_id, p.page_id, p.displayed, m.content_metadata_id FROM page_to_content_metadata p " +
                "LEFT JOIN content_metadata m ON m.content_type_id = p.content_type_id AND m.content_id = p.content_id " +
                "WHERE p.content_id = @contentId AND p.content_type_id = @contentTypeId ORDER BY p.page_id",
                new { contentId, contentTypeId },
                r => new ContentMetadataPage
                {
                    Id = r.Get<int>("page_to_content_metadata_id"),
                    ContentMetadataId = r.Get<int?>("content_metadata_id") ?? 0,
                    PageId = r.Get<int>("page_id"),
                    Displayed = r.Get<bool>("displayed"),
                    Enabled = true
                }));
            return pages;
        }

        #region Pickers and the page tree

        /// <summary>
        /// One page (1-based pageIndex) of the site's pages by title, with the count of all.
        /// </summary>
        public PageCollection GetPagesBySiteIdPageIndexPageSize(int siteId, int pageIndex, int pageSize)
        {
            // TotalCount is filled below by a separate count of all the site's pages.
            PageCollection pages = new PageCollection { TotalCount = 0 };
            pages.AddRange(DataAccess.Query(
                PageColumns + " WHERE site_id = @siteId ORDER BY coalesce(title, page_name), page_id OFFSET @skip LIMIT @take",
                new { siteId, skip = Math.Max(pageIndex - 1, 0) * pageSize, take = pageSize },
                ReadPage));
            pages.TotalCount = Convert.ToInt32(DataAccess.ExecuteScalar("SELECT count(*) FROM page WHERE site_id = @siteId", new { siteId }));
            return pages;
        }

        /// <summary>
        /// At most pageSize of the site's pages (enabled or not, or either for null) whose titles start with the text (any case).
        /// </summary>
        public PageCollection GetPagesBySiteIdLikePageTitle(int siteId, string pageTitle, bool? enabled, int pageSize)
        {
            PageCollection pages = new PageCollection();
            // Pages without a title are matched and ordered by their name. The cast lets the
            // database type a null @enabled, which then matches every page; a null pageTitle
            // becomes empty and matches all. A % or _ in pageTitle acts as a pattern character.
            pages.AddRange(DataAccess.Query(
                PageColumns + " WHERE site_id = @siteId AND coalesce(title, page_name) ILIKE @pageTitle || '%' AND (@enabled::boolean IS NULL OR enabled = @enabled) " +
                "ORDER BY coalesce(title, page_name), page_id LIMIT @pageSize",
                new { siteId, pageTitle = pageTitle ?? string.Empty, enabled, pageSize },
                ReadPage));
            return pages;
        }

        /// <summary>
        /// Saves the parent and order of each of the site's pages in the list (the page tree's order).
        /// </summary>
        public void SavePageList(int siteId, PageCollection pages)
        {
            // Each page is updated in its own statement within one transaction, so either all the
            // new parents and orders are kept or none.
            using (TransactionScope scope = new TransactionScope())
            {
                foreach (Page page in pages)
                {
                    // The site_id condition leaves pages of other sites unchanged; pages missing
                    // from the list keep their parent and order.
                    DataAccess.Execute(
                        "UPDATE page SET parent_page_id = @ParentPageId, sort_order = @SortOrder WHERE page_id = @Id AND site_id = @siteId",
                        new { page.Id, page.ParentPageId, page.SortOrder, siteId });
                }

                scope.Complete();
            }
        }

        #endregion

        /// <summary>
        /// The id of the site's page of the name; a site without one fails (DataException).
        /// </summary>
        public int GetPageIdForSiteByName(int siteId, string pageName)
        {
            // Unlike SavePage's case-insensitive check, this match is exact; if several pages
            // share the name, the lowest id wins.
            object pageId = DataAccess.ExecuteScalar(
                "SELECT page_id FROM page WHERE site_id = @siteId AND page_name = @pageName ORDER BY page_id LIMIT 1", new { siteId, pageName });
            if (pageId == null)
            {
                // The name is written out in full because the System.Data namespace, also in use
                // here, has its own DataException.
                throw new VerticalPlatform.Core.Data.DataException("The site has no page named " + pageName + ".", null);
            }

            return (int)pageId;
        }
    }
}
