/*
 * Manages sites and the rows that hang off a site through SQL run by DataAccess. CreateNewSite
 * loads an XML template. Then, inside one TransactionScope, it saves the site with its parameters
 * and aliases, inserts compression groups and walks the template's page elements recursively
 * through CreateTemplatePages. Each save method picks UPDATE when Id > 0 and INSERT otherwise, and
 * writes the RETURNING id back onto the passed object. A nested TransactionScope joins the ambient
 * one, so the saves inside CreateNewSite commit or roll back together. Page reads use
 * PageService's column list and mapper, and fixed-url lookup is passed to FixedUrlService.
 */
using System.Data;
using System.IO;
using System.Linq;
using System.Transactions;
using System.Xml.Linq;
using System;
using VerticalPlatform.Core.Data.Collections.ParameterCollections;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities.Parameters;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Data;

namespace VerticalPlatform.Core.Services
{
    /// <summary>
    /// Sites, site types and what belongs to a site: HTTP aliases, parameters, client tokens, menu actions.
    /// </summary>
    public class SiteService
    {
        /// <summary>
        /// ReadSite reads this column list, and GetSiteList, GetSite and GetDefaultSite share it.
        /// </summary>
        private const string SiteColumns = "SELECT site_id, site_name, site_type_id, is_https, site_code, theme, media_url, enabled, header_image FROM site";

        public SiteCollection GetSiteList()
        {
            SiteCollection sites = new SiteCollection();
            sites.AddRange(DataAccess.Query(SiteColumns + " ORDER BY site_name", null, ReadSite));
            return sites;
        }

        /// <summary>
        /// The site, or null.
        /// </summary>
        public Site GetSite(int siteId)
        {
            return DataAccess.QuerySingle(SiteColumns + " WHERE site_id = @siteId", new { siteId }, ReadSite);
        }

        public SiteTypeCollection GetSiteTypeList()
        {
            SiteTypeCollection siteTypes = new SiteTypeCollection();
            siteTypes.AddRange(DataAccess.Query(
                "SELECT site_type_id, site_type_name FROM site_type ORDER BY site_type_name",
                null,
                r => new SiteType { Id = r.Get<int>("site_type_id"), SiteTypeName = r.Get<string>("site_type_name") }));
            return siteTypes;
        }

        /// <summary>
        /// The site's enabled primary HTTP alias, or null.
        /// </summary>
        public HttpAlias GetPrimaryHttpAlias(int siteId)
        {
            // ORDER BY http_alias_id gives a fixed row order when more than one enabled alias is
            // marked primary.
            return DataAccess.QuerySingle(
                "SELECT http_alias_name FROM http_alias WHERE site_id = @siteId AND is_primary AND enabled ORDER BY http_alias_id",
                new { siteId },
                r => new HttpAlias { HttpAliasName = r.Get<string>("http_alias_name") });
        }

        private static Site ReadSite(IDataRecord record)
        {
            return new Site
            {
                Id = record.Get<int>("site_id"),
                Name = record.Get<string>("site_name"),
                SiteTypeId = record.Get<int>("site_type_id"),
                IsHttps = record.Get<bool>("is_https"),
                Code = record.Get<string>("site_code"),
                Theme = record.Get<string>("theme"),
                MediaUrl = record.Get<string>("media_url"),
                Enabled = record.Get<bool>("enabled"),
                HeaderImage = record.Get<string>("header_image")
            };
        }

        #region Sites

        /// <summary>
        /// Creates the site with its aliases and parameters, and what the template file (an XML file of
        /// App_Data/NewSiteTemplates) holds: its compression groups and its pages, with their children and module instances.
        /// Sets site.Id.
        /// </summary>
        public void CreateNewSite(Site site, HttpAliasCollection httpAliases, SiteParameterCollection siteParameters, string templateFileName)
        {
            // The template is loaded before the transaction opens, so a missing or malformed file
            // throws before anything is written.
            XElement template = XElement.Load(templateFileName);
            // If Complete is not reached, disposing the scope rolls back the site, groups, pages
            // and modules together.
            using (TransactionScope scope = new TransactionScope())
            {
                // This must run first: site.Id is only set after the insert, and every later row
                // needs it.
                this.SaveSite(site, siteParameters, httpAliases);
                foreach (XElement group in template.Elements("compressionGroup"))
                {
                    // The group name fills both group_name and group_title. A missing showInMatrix
                    // becomes true and a missing sortOrder becomes 0. show_product_count and
                    // expand_products are always TRUE, and is_default is always FALSE.
                    DataAccess.Execute(
                        "INSERT INTO product_compression_group (site_id, group_name, group_title, show_in_matrix, show_product_count, expand_products, is_default, sort_order) " +
                        "VALUES (@siteId, @name, @name, @showInMatrix, TRUE, TRUE, FALSE, @sortOrder)",
                        new { siteId = site.Id, name = (string)group.Attribute("name"), showInMatrix = (bool?)group.Attribute("showInMatrix") ?? true, sortOrder = (int?)group.Attribute("sortOrder") ?? 0 });
                }

                // A null parent id makes the template's top-level page elements root pages of the
                // site.
                this.CreateTemplatePages(site.Id, null, template.Elements("page"));
                scope.Complete();
            }
        }

        public void SaveSite(Site site)
        {
            // An Id of 0 or below means the site is new.
            if (site.Id > 0)
            {
                // The site object itself supplies the parameters, matched by property name (@Name
                // and so on).
                DataAccess.Execute(
                    "UPDATE site SET site_name = @Name, site_code = @Code, site_type_id = @SiteTypeId, theme = @Theme, is_https = @IsHttps, " +
                    "media_url = @MediaUrl, enabled = @Enabled, header_image = @HeaderImage WHERE site_id = @Id",
                    site);
            }
            else
            {
                // RETURNING site_id lets the caller, and CreateNewSite, use the new id at once.
                site.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO site (site_name, site_code, site_type_id, theme, is_https, media_url, enabled, header_image) " +
                    "VALUES (@Name, @Code, @SiteTypeId, @Theme, @IsHttps, @MediaUrl, @Enabled, @HeaderImage) RETURNING site_id",
                    site);
            }
        }

        /// <summary>
        /// Saves the site, then its parameters and HTTP aliases (either may be null: left as they are).
        /// </summary>
        public void SaveSite(Site site, SiteParameterCollection siteParameters, HttpAliasCollection httpAliases)
        {
            // When CreateNewSite calls this method, the scope joins CreateNewSite's transaction;
            // its own Complete alone does not commit.
            using (TransactionScope scope = new TransactionScope())
            {
                this.SaveSite(site);
                // A null collection is swapped for an empty one, so nothing is written and the
                // site's stored parameters stay as they are.
                foreach (SiteParameter parameter in siteParameters ?? new SiteParameterCollection())
                {
                    parameter.SiteId = site.Id;
                    if (parameter.Id > 0)
                    {
                        // An update changes only the value. The parameter type and site of an
                        // existing row stay the same.
                        DataAccess.Execute("UPDATE site_parameter SET parameter_value = @value WHERE site_parameter_id = @id", new { id = parameter.Id, value = parameter.ParameterValue });
                    }
                    else
                    {
                        // New parameters get their id written back, so a second save of the same
                        // collection updates those rows instead of inserting them again.
                        parameter.Id = (int)DataAccess.ExecuteScalar(
                            "INSERT INTO site_parameter (site_id, parameter_type_id, parameter_value) VALUES (@siteId, @type, @value) RETURNING site_parameter_id",
                            new { siteId = site.Id, type = (int)parameter.ParameterType, value = parameter.ParameterValue });
                    }
                }

                // Aliases follow the same rules as parameters: SiteId is set from the site, Id > 0
                // updates, and otherwise the row is inserted and the new id is written back.
                foreach (HttpAlias alias in httpAliases ?? new HttpAliasCollection())
                {
                    alias.SiteId = site.Id;
                    if (alias.Id > 0)
                    {
                        // The alias's site_id is not part of the update, so an alias cannot move
                        // to another site this way.
                        DataAccess.Execute(
                            "UPDATE http_alias SET http_alias_name = @HttpAliasName, is_primary = @IsPrimary, enabled = @Enabled WHERE http_alias_id = @Id", alias);
                    }
                    else
                    {
                        alias.Id = (int)DataAccess.ExecuteScalar(
                            "INSERT INTO http_alias (site_id, http_alias_name, is_primary, enabled) VALUES (@SiteId, @HttpAliasName, @IsPrimary, @Enabled) RETURNING http_alias_id",
                            alias);
                    }
                }

                scope.Complete();
            }
        }

        public HttpAliasCollection GetHttpAliasCollectionBySiteId(int siteId)
        {
            HttpAliasCollection aliases = new HttpAliasCollection();
            aliases.AddRange(DataAccess.Query(
                "SELECT http_alias_id, site_id, http_alias_name, is_primary, enabled FROM http_alias WHERE site_id = @siteId ORDER BY http_alias_id",
                new { siteId },
                r => new HttpAlias
                {
                    Id = r.Get<int>("http_alias_id"),
                    SiteId = r.Get<int>("site_id"),
                    HttpAliasName = r.Get<string>("http_alias_name"),
                    IsPrimary = r.Get<bool>("is_primary"),
                    Enabled = r.Get<bool>("enabled")
                }));
            return aliases;
        }

        public void DeleteHttpAlias(int httpAliasId)
        {
            DataAccess.Execute("DELETE FROM http_alias WHERE http_alias_id = @httpAliasId", new { httpAliasId });
        }

        public SiteParameterCollection GetSiteParameterListBySiteId(int siteId)
        {
            SiteParameterCollection parameters = new SiteParameterCollection();
            parameters.AddRange(DataAccess.Query(
                "SELECT site_parameter_id, site_id, parameter_type_id, parameter_value FROM site_parameter WHERE site_id = @siteId ORDER BY site_parameter_id",
                new { siteId },
                r => new SiteParameter
                {
                    Id = r.Get<int>("site_parameter_id"),
                    SiteId = r.Get<int>("site_id"),
                    ParameterType = (ParameterType)r.Get<int>("parameter_type_id"),
                    ParameterValue = r.Get<string>("parameter_value")
                }));
            return parameters;
        }

        #endregion

        #region Client tokens

        public ClientToken GetClientToken(int clientTokenId)
        {
            return DataAccess.QuerySingle(ClientTokenColumns + " WHERE client_token_id = @clientTokenId", new { clientTokenId }, ReadClientToken);
        }

        public ClientToken GetClientTokenByTokenAndSiteId(string token, int siteId)
        {
            return DataAccess.QuerySingle(ClientTokenColumns + " WHERE token = @token AND site_id = @siteId", new { token, siteId }, ReadClientToken);
        }

        /// <summary>
        /// The site's tokens from startIndex to endIndex (1-based, by name), with the count of all in TotalCount.
        /// </summary>
        public ClientTokenCollection GetClientTokensBySiteIdWithPaging(int siteId, int startIndex, int endIndex)
        {
            // The 1-based inclusive range becomes OFFSET and LIMIT. For example, startIndex 1 and
            // endIndex 10 give skip 0 and take 10. client_token_id breaks ties between clients
            // with the same name.
            ClientTokenCollection tokens = new ClientTokenCollection();
            tokens.AddRange(DataAccess.Query(
                ClientTokenColumns + " WHERE site_id = @siteId ORDER BY client_name, client_token_id OFFSET @skip LIMIT @take",
                new { siteId, skip = startIndex - 1, take = endIndex - startIndex + 1 },
                ReadClientToken));
            // Counts every token of the site, not just those on the page.
            tokens.TotalCount = Convert.ToInt32(DataAccess.ExecuteScalar("SELECT count(*) FROM client_token WHERE site_id = @siteId", new { siteId }));
            return tokens;
        }

        public void SaveClientToken(ClientToken clientToken)
        {
            if (clientToken.Id > 0)
            {
                // The update leaves site_id as it was.
                DataAccess.Execute(
                    "UPDATE client_token SET client_name = @Name, email = @Email, token = @Token, enabled = @Enabled, site_logo = @SiteLogo WHERE client_token_id = @Id",
                    clientToken);
            }
            else
            {
                clientToken.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO client_token (site_id, client_name, email, token, enabled, site_logo) VALUES (@SiteId, @Name, @Email, @Token, @Enabled, @SiteLogo) RETURNING client_token_id",
                    clientToken);
            }
        }

        public void DeleteClientToken(int clientTokenId)
        {
            DataAccess.Execute("DELETE FROM client_token WHERE client_token_id = @clientTokenId", new { clientTokenId });
        }

        #endregion

        #region Menu actions

        public MenuActionCollection GetMenuActionListBySiteId(int siteId)
        {
            MenuActionCollection actions = new MenuActionCollection();
            actions.AddRange(DataAccess.Query(MenuActionColumns + " WHERE site_id = @siteId ORDER BY menu_action_id", new { siteId }, ReadMenuAction));
            return actions;
        }

        public MenuAction GetMenuAction(int menuActionId)
        {
            return DataAccess.QuerySingle(MenuActionColumns + " WHERE menu_action_id = @menuActionId", new { menuActionId }, ReadMenuAction);
        }

        public void SaveMenuAction(MenuAction menuAction)
        {
            // One anonymous object serves both statements because the enum must be sent as an int.
            // The UPDATE uses neither type nor SiteId, so an action's type and site are fixed once
            // it is inserted.
            object args = new
            {
                menuAction.Id,
                menuAction.SiteId,
                type = (int)menuAction.MenuActionType,
                menuAction.MenuActionText,
                menuAction.MenuActionCustomCss,
                menuAction.Enabled
            };
            if (menuAction.Id > 0)
            {
                DataAccess.Execute(
                    "UPDATE menu_action SET menu_action_text = @MenuActionText, menu_action_custom_css = @MenuActionCustomCss, enabled = @Enabled WHERE menu_action_id = @Id",
                    args);
            }
            else
            {
                menuAction.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO menu_action (site_id, menu_action_type_id, menu_action_text, menu_action_custom_css, enabled) " +
                    "VALUES (@SiteId, @type, @MenuActionText, @MenuActionCustomCss, @Enabled) RETURNING menu_action_id",
                    args);
            }
        }

        public void DeleteMenuAction(int menuActionId)
        {
            DataAccess.Execute("DELETE FROM menu_action WHERE menu_action_id = @menuActionId", new { menuActionId });
        }

        #endregion

        /// <summary>
        /// ReadClientToken reads this column list.
        /// </summary>
        private const string ClientTokenColumns = "SELECT client_token_id, site_id, client_name, email, token, enabled, site_logo FROM client_token";

        /// <summary>
        /// ReadMenuAction reads this column list.
        /// </summary>
        private const string MenuActionColumns = "SELECT menu_action_id, site_id, menu_action_type_id, menu_action_text, menu_action_custom_css, enabled FROM menu_action";

        private static ClientToken ReadClientToken(IDataRecord record)
        {
            return new ClientToken
            {
                Id = record.Get<int>("client_token_id"),
                SiteId = record.Get<int>("site_id"),
                Name = record.Get<string>("client_name"),
                Email = record.Get<string>("email"),
                Token = record.Get<string>("token"),
                Enabled = record.Get<bool>("enabled"),
                SiteLogo = record.Get<bool>("site_logo")
            };
        }

        private static MenuAction ReadMenuAction(IDataRecord record)
        {
            return new MenuAction
            {
                Id = record.Get<int>("menu_action_id"),
                SiteId = record.Get<int>("site_id"),
                MenuActionType = (MenuActionType)record.Get<int>("menu_action_type_id"),
                MenuActionText = record.Get<string>("menu_action_text"),
                MenuActionCustomCss = record.Get<string>("menu_action_custom_css"),
                Enabled = record.Get<bool>("enabled")
            };
        }

        /// <summary>
        /// Creates the template's pages (each a page element: name, title, template, predefinedPage; child page elements and
        /// module elements: name of the module, pane, title) under the parent page.
        /// </summary>
        private void CreateTemplatePages(int siteId, int? parentPageId, System.Collections.Generic.IEnumerable<XElement> pages)
        {
            // Sort order counts from 0 within each call, so it numbers siblings under one parent.
            // For example, three sibling pages get 0, 1 and 2, and their children start again at
            // 0.
            int sortOrder = 0;
            foreach (XElement page in pages)
            {
                // The predefined page is looked up by name in a subquery; a missing attribute or
                // an unknown name leaves predefined_page_id null. The title falls back to the
                // name.
                int pageId = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO page (site_id, parent_page_id, predefined_page_id, page_name, title, template, sort_order) " +
                    "VALUES (@siteId, @parentPageId, (SELECT predefined_page_id FROM predefined_page WHERE predefined_page_name = @predefinedPage), @name, @title, @template, @sortOrder) " +
                    "RETURNING page_id",
                    new
                    {
                        siteId,
                        parentPageId,
                        predefinedPage = (string)page.Attribute("predefinedPage"),
                        name = (string)page.Attribute("name"),
                        title = (string)page.Attribute("title") ?? (string)page.Attribute("name"),
                        template = (string)page.Attribute("template"),
                        sortOrder = sortOrder++
                    });
                int moduleSortOrder = 0;
                foreach (XElement module in page.Elements("module"))
                {
                    // INSERT ... SELECT resolves the module by name, so an unknown module name
                    // inserts no row and raises no error. The title falls back to the module name,
                    // and the pane to "contentPane".
                    DataAccess.Execute(
                        "INSERT INTO module_instance (site_id, page_id, module_id, title, pane, sort_order) " +
                        "SELECT @siteId, @pageId, module_id, @title, @pane, @sortOrder FROM module WHERE module_name = @name",
                        new
                        {
                            siteId,
                            pageId,
                            name = (string)module.Attribute("name"),
                            title = (string)module.Attribute("title") ?? (string)module.Attribute("name"),
                            pane = (string)module.Attribute("pane") ?? "contentPane",
                            sortOrder = moduleSortOrder++
                        });
                }

                // Recursing here creates the pages depth-first, each child pointing at the page id
                // just returned.
                this.CreateTemplatePages(siteId, pageId, page.Elements("page"));
            }
        }

        /// <summary>
        /// The fixed url of the content, or null.
        /// </summary>
        public FixedUrl GetFixedUrl(ContentType contentType, int contentId)
        {
            return ServiceFactory.CreateService<FixedUrlService>().GetFixedUrl(contentType, contentId);
        }

        /// <summary>
        /// The site's parameter of the type, or null.
        /// </summary>
        public SiteParameter GetSiteParameter(int siteId, ParameterType parameterType)
        {
            // Enabled is not a column here; every parameter read this way has Enabled set to true.
            return DataAccess.QuerySingle(
                "SELECT site_parameter_id, site_id, parameter_type_id, parameter_value FROM site_parameter WHERE site_id = @siteId AND parameter_type_id = @parameterType",
                new { siteId, parameterType = (int)parameterType },
                r => new SiteParameter
                {
                    Id = r.Get<int>("site_parameter_id"),
                    SiteId = r.Get<int>("site_id"),
                    ParameterType = (ParameterType)r.Get<int>("parameter_type_id"),
                    ParameterValue = r.Get<string>("parameter_value"),
                    Enabled = true
                });
        }

        /// <summary>
        /// Adds or updates the site's parameter of its type.
        /// </summary>
        public void SaveSiteParameter(SiteParameter parameter)
        {
            // ON CONFLICT needs a unique constraint or index on (site_id, parameter_type_id). When
            // the row exists, only its value changes and its existing id is returned. parameter.Id
            // is never read.
            parameter.Id = (int)DataAccess.ExecuteScalar(
                "INSERT INTO site_parameter (site_id, parameter_type_id, parameter_value) VALUES (@siteId, @parameterType, @value) " +
                "ON CONFLICT (site_id, parameter_type_id) DO UPDATE SET parameter_value = EXCLUDED.parameter_value RETURNING site_parameter_id",
                new { siteId = parameter.SiteId, parameterType = (int)parameter.ParameterType, value = parameter.ParameterValue });
        }



        /// <summary>
        /// The site's page of this name, or null.
        /// </summary>
        public Page GetPage(int siteId, string pageName)
        {
            // With more than one page of this name in the site, ORDER BY page_id puts the oldest
            // first.
            return DataAccess.QuerySingle(
                PageService.PageColumns + " WHERE site_id = @siteId AND page_name = @pageName ORDER BY page_id",
                new { siteId, pageName },
                PageService.ReadPage);
        }

        /// <summary>
        /// The id of the site's page of that name, or null.
        /// </summary>
        public int? GetPageIdForSiteByName(int siteId, string pageName)
        {
            // LIMIT 1 takes the lowest page_id. The mapper returns int? so that no match can come
            // back as null.
            return DataAccess.QuerySingle(
                "SELECT page_id FROM page WHERE site_id = @siteId AND page_name = @pageName ORDER BY page_id LIMIT 1",
                new { siteId, pageName },
                r => (int?)r.Get<int>("page_id"));
        }

        /// <summary>
        /// Makes the page the one that shows the site's articles made from the template: their fixed URLs point at it.
        /// </summary>
        public void ChangeArticleFixedUrlByPageIdSiteId(int pageId, int siteId, int templateId)
        {
            // Only the site's fixed URLs of article content are moved, and only for articles whose
            // article_template_id matches templateId.
            DataAccess.Execute(
                "UPDATE fixed_url SET page_id = @pageId WHERE site_id = @siteId AND content_type_id = @article " +
                "AND content_id IN (SELECT article_id FROM article WHERE article_template_id = @templateId)",
                new { pageId, siteId, templateId, article = (int)ContentType.Article });
        }

        /// <summary>
        /// The site's fixed URLs that start with the text (at most 10), each as "url [fixed URL id]".
        /// </summary>
        public string[] GetFixedUrlIdForInternalUrl(string internalUrl, int siteId)
        {
            // The text is trimmed and matched as a case-insensitive prefix; null becomes '', which
            // matches every enabled URL of the site, up to 10. For example, a url "/news/a" with
            // id 42 comes back as "/news/a [42]". The id is formatted with the invariant culture.
            return DataAccess.Query(
                "SELECT fixed_url_id, url FROM fixed_url WHERE site_id = @siteId AND enabled AND url ILIKE @internalUrl || '%' ORDER BY url LIMIT 10",
                new { siteId, internalUrl = (internalUrl ?? string.Empty).Trim() },
                r => r.Get<string>("url") + " [" + r.Get<int>("fixed_url_id").ToString(System.Globalization.CultureInfo.InvariantCulture) + "]").ToArray();
        }

        /// <summary>
        /// The platform's default (admin and data) site, which the application setting DefaultSiteId names; null when none is set.
        /// The site lists of the content pickers leave it out.
        /// </summary>
        public Site GetDefaultSite()
        {
            // site_id is cast to text because the setting is stored as text. If no enabled
            // DefaultSiteId setting exists, the subquery gives null, no site matches, and no row
            // comes back.
            return DataAccess.QuerySingle(
                SiteColumns + " WHERE site_id::text = (SELECT setting_value FROM application_setting WHERE setting_name = 'DefaultSiteId' AND enabled)",
                null,
                ReadSite);
        }
    }
}
