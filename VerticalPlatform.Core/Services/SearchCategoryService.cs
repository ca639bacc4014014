/*
 * Reads and writes the PostgreSQL rows for search groups, their options and the parent links
 * between options. It also handles what each category builds on them: category search groups and
 * aspects, guided browses and fixed guided browses with their search groups, content parameters,
 * fixed URLs and metadata. The SQL here runs through the static DataAccess helpers with named
 * parameters, and the private Read* methods turn rows into entities, so single, list and paged
 * lookups share one mapping per table. Saves of a category's child lists follow one pattern:
 * delete the stored rows the list no longer names, insert or update each item and write its key
 * back onto the object, then replace that item's child rows. For fixed guided browses the code
 * also expands the chosen options of the search groups into every permutation, filters the
 * prebuilt permutations, and builds link titles from naming rules.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using SearchOption = VerticalPlatform.Core.Data.Entities.SearchOption;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.Hosting;
using Syncfusion.XlsIO;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;

namespace VerticalPlatform.Core.Services
{
    /// <summary>
    /// Search groups and their options (search_group, search_option), and what search categories make of them: their search
    /// groups, search aspects, guided browses and fixed guided browses, and the prebuilt browse permutations.
    /// </summary>
    public class SearchCategoryService
    {
        /// <summary>
        /// Column list shared by GetSearchGroup, the list queries and ReadSearchGroup, which reads
        /// each of these columns by name. The paged query splices a window count in front of " FROM
        /// " with string.Replace, which changes every occurrence, so the text must keep exactly one
        /// " FROM ".
        /// </summary>
        private const string SearchGroupColumns =
            "SELECT search_group_id, site_id, search_group_name, description, prefix_text, suffix_text, add_options_automatically, search_enabled, " +
            "locked, parent_search_group_id, enabled FROM search_group";

        /// <summary>
        /// Column list for search options, read by ReadSearchOption. The paged option queries
        /// splice their window count into its single " FROM " in the same way the search group list
        /// does.
        /// </summary>
        private const string SearchOptionColumns = "SELECT search_option_id, search_group_id, search_option_name, sort_order, enabled FROM search_option";

        /// <summary>
        /// Columns for fixed_guided_browse rows, all read by name in ReadFixedGuidedBrowse. The
        /// single, category and id-list lookups all append their own WHERE and ORDER BY to this
        /// text.
        /// </summary>
        private const string FixedGuidedBrowseColumns =
            "SELECT fixed_guided_browse_id, category_id, fixed_guided_browse_name, prefix, suffix, naming_rule, secondary_naming_rule, module_title_rule, " +
            "segment_size, is_dynamic, include_in_sitemap, build_option_list, exclude_primary_options, prebuilt, has_image, enabled FROM fixed_guided_browse";

        /// <summary>
        /// Matches a naming-rule token such as [[g:12:g]] and captures the digits, here 12, as
        /// group 1. BuildFixedGuidedBrowseLinkTitle compares that text with each option's group id
        /// written in invariant digits, so a token with leading zeros such as [[g:012:g]] matches
        /// no option and turns into an empty gap.
        /// </summary>
        private static readonly Regex GroupToken = new Regex(@"\[\[g:(\d+):g\]\]");

        #region Search groups

        /// <summary>
        /// The search group, or null.
        /// </summary>
        public SearchGroup GetSearchGroup(int searchGroupId)
        {
            // QuerySingle maps the matching row with the shared ReadSearchGroup. The key is bound
            // as a parameter, not spliced into the SQL.
            return DataAccess.QuerySingle(SearchGroupColumns + " WHERE search_group_id = @searchGroupId", new { searchGroupId }, ReadSearchGroup);
        }

        public SearchGroupCollection GetSearchGroupsBySiteId(int siteId)
        {
            // Sorted by name. SearchGroups sets TotalCount to the number of rows returned, because
            // nothing is paged here.
            return SearchGroups(SearchGroupColumns + " WHERE site_id = @siteId ORDER BY search_group_name", new { siteId });
        }

        public SearchGroupCollection GetSearchGroupsByParentSearchGroupId(int parentSearchGroupId)
        {
            // Only direct children of the parent come back. Grandchildren need a further call with
            // each child's id.
            return SearchGroups(SearchGroupColumns + " WHERE parent_search_group_id = @parentSearchGroupId ORDER BY search_group_name", new { parentSearchGroupId });
        }

        /// <summary>
        /// The rows startIndex to endIndex (1-based) of the site's search groups, of the id when given and whose name holds the
        /// name; TotalCount is the count of all matches.
        /// </summary>
        public SearchGroupCollection GetSearchGroupsBySiteIdWithPaging(int siteId, int? searchGroupId, string name, int startIndex, int endIndex)
        {
            SearchGroupCollection groups = new SearchGroupCollection();
            int total;
            // count(*) OVER () is computed before OFFSET and LIMIT, so every row of the page
            // carries the count of all matching rows, and total comes back with the page. Example:
            // startIndex 21 and endIndex 40 give offset 20 and count 20, the 21st to 40th names.
            // The ::int cast gives @searchGroupId a type even when it is sent as null, and a null
            // id turns that condition off. A null name becomes empty, and ILIKE '%' || '' || '%'
            // matches every name without regard to case.
            groups.AddRange(DataAccess.QueryPage(
                SearchGroupColumns.Replace(" FROM ", ", count(*) OVER () AS total_count FROM ") +
                " WHERE site_id = @siteId AND (@searchGroupId::int IS NULL OR search_group_id = @searchGroupId::int) " +
                "AND search_group_name ILIKE '%' || @name || '%' ORDER BY search_group_name OFFSET @offset LIMIT @count",
                new { siteId, searchGroupId, name = name ?? string.Empty, offset = startIndex - 1, count = endIndex - startIndex + 1 },
                ReadSearchGroup,
                out total));
            groups.TotalCount = total;
            return groups;
        }

        /// <summary>
        /// Inserts the search group (Id 0) or updates it; a name that the site already has is a ConstraintException.
        /// </summary>
        public void SaveSearchGroup(SearchGroup searchGroup)
        {
            // One parameter object serves both statements. The UPDATE leaves SiteId out, so saving
            // never moves a group to another site.
            var args = new
            {
                searchGroup.Id,
                searchGroup.SiteId,
                searchGroup.Name,
                searchGroup.Description,
                searchGroup.PrefixText,
                searchGroup.SuffixText,
                searchGroup.AddOptionsAutomatically,
                searchGroup.SearchEnabled,
                searchGroup.Locked,
                searchGroup.ParentSearchGroupId,
                searchGroup.Enabled
            };
            // Id 0 marks a new group. Any other value, a negative one included, goes to the
            // UPDATE, which changes no row when no group has that id.
            if (searchGroup.Id == 0)
            {
                // RETURNING hands back the generated key, and it is written onto the object. After
                // the call the caller holds the new id and can save options under it.
                searchGroup.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO search_group (site_id, search_group_name, description, prefix_text, suffix_text, add_options_automatically, search_enabled, " +
                    "locked, parent_search_group_id, enabled) VALUES (@SiteId, @Name, @Description, @PrefixText, @SuffixText, @AddOptionsAutomatically, " +
                    "@SearchEnabled, @Locked, @ParentSearchGroupId, @Enabled) RETURNING search_group_id",
                    args);
            }
            else
            {
                DataAccess.Execute(
                    "UPDATE search_group SET search_group_name = @Name, description = @Description, prefix_text = @PrefixText, suffix_text = @SuffixText, " +
                    "add_options_automatically = @AddOptionsAutomatically, search_enabled = @SearchEnabled, locked = @Locked, " +
                    "parent_search_group_id = @ParentSearchGroupId, enabled = @Enabled WHERE search_group_id = @Id",
                    args);
            }
        }

        /// <summary>
        /// Deletes the search group with its options; one that categories or products use is refused with a DataException.
        /// </summary>
        public void DeleteSearchGroup(int searchGroupId)
        {
            // Both statements run in one command. The group's options are removed first and the
            // group row after them, so the group is deleted only once no search_option row still
            // belongs to it.
            DataAccess.Execute(
                "DELETE FROM search_option WHERE search_group_id = @searchGroupId; DELETE FROM search_group WHERE search_group_id = @searchGroupId",
                new { searchGroupId });
        }

        #endregion

        #region Search options

        /// <summary>
        /// The search option, or null.
        /// </summary>
        public SearchOption GetSearchOption(int searchOptionId)
        {
            // Same shared mapping as the list queries. The id is bound as a parameter.
            return DataAccess.QuerySingle(SearchOptionColumns + " WHERE search_option_id = @searchOptionId", new { searchOptionId }, ReadSearchOption);
        }

        /// <summary>
        /// The search options of the comma separated ids.
        /// </summary>
        public SearchOptionCollection GetSearchOptions(string searchOptionIds)
        {
            // StringHelper parses the id text into integers, and they are sent as one array. For
            // example, "4,9,2" becomes search_option_id = ANY ({4,9,2}). Rows come back by group,
            // sort order and name, not in the order of the ids, and an id with no row is simply
            // absent.
            int[] ids = StringHelper.GetIntegerListFromCommaSeparatedList(searchOptionIds).ToArray();
            return SearchOptions(SearchOptionColumns + " WHERE search_option_id = ANY (@ids) ORDER BY search_group_id, sort_order, search_option_name", new { ids });
        }

        public SearchOptionCollection GetSearchOptionsBySearchGroupId(int searchGroupId)
        {
            // Sort order comes first and the name breaks ties, so options with equal sort_order
            // come back alphabetically.
            return SearchOptions(SearchOptionColumns + " WHERE search_group_id = @searchGroupId ORDER BY sort_order, search_option_name", new { searchGroupId });
        }

        /// <summary>
        /// The options that are children of the parent option (search_option_to_search_option).
        /// </summary>
        public SearchOptionCollection GetSearchOptionsByParentOptionId(int parentSearchOptionId)
        {
            // The subquery collects the child ids linked to the parent. Because IN tests
            // membership, each child option appears once in the result.
            return SearchOptions(
                SearchOptionColumns + " WHERE search_option_id IN (SELECT child_search_option_id FROM search_option_to_search_option " +
                "WHERE parent_search_option_id = @parentSearchOptionId) ORDER BY sort_order, search_option_name",
                new { parentSearchOptionId });
        }

        public SearchOptionToSearchOptionCollection GetSearchOptionToSearchOptionsByChildOptionId(int childSearchOptionId)
        {
            SearchOptionToSearchOptionCollection links = new SearchOptionToSearchOptionCollection();
            // Each row is one parent link of the child option, in link id order.
            // ExportSearchOptionsToExcel uses the ParentSearchOptionId of these rows to fill its
            // Parent Options column.
            links.AddRange(DataAccess.Query(
                "SELECT search_option_to_search_option_id, parent_search_option_id, child_search_option_id FROM search_option_to_search_option " +
                "WHERE child_search_option_id = @childSearchOptionId ORDER BY search_option_to_search_option_id",
                new { childSearchOptionId },
                r => new SearchOptionToSearchOption
                {
                    Id = r.Get<int>("search_option_to_search_option_id"),
                    ParentSearchOptionId = r.Get<int>("parent_search_option_id"),
                    ChildSearchOptionId = r.Get<int>("child_search_option_id")
                }));
            return links;
        }

        /// <summary>
        /// The rows start to end (1-based) of the group's options whose name holds the name; TotalCount is the count of all matches.
        /// </summary>
        public SearchOptionCollection GetSearchOptionsBySearchGroupIdWithPaging(int searchGroupId, string name, int start, int end)
        {
            // Passes 0 as the option id, which the shared paged query reads as "no id filter".
            return this.GetSearchOptionsBySearchGroupIdSearchOptionNameOptionIdWithPaging(searchGroupId, name, 0, start, end);
        }

        /// <summary>
        /// The rows start (1-based; 0 is 1) to end of the group's options (searchGroupId 0: of all groups) whose name holds the name and of
        /// the id when it is above 0; TotalCount is the count of all matches.
        /// </summary>
        public SearchOptionCollection GetSearchOptionsBySearchGroupIdSearchOptionNameOptionIdWithPaging(int searchGroupId, string name, int searchOptionId, int start, int end)
        {
            SearchOptionCollection options = new SearchOptionCollection();
            int total;
            // searchGroupId 0 and searchOptionId 0 each switch their own condition off, so the
            // arguments (0, name, 0) search the options of every group by name. Rows are numbered
            // over the ordering by group id, sort order and name. Example: start 11 and end 20
            // give offset 10 and count 10, the 11th to 20th matches.
            options.AddRange(DataAccess.QueryPage(
                SearchOptionColumns.Replace(" FROM ", ", count(*) OVER () AS total_count FROM ") +
                " WHERE (@searchGroupId = 0 OR search_group_id = @searchGroupId) AND (@searchOptionId = 0 OR search_option_id = @searchOptionId) " +
                "AND search_option_name ILIKE '%' || @name || '%' ORDER BY search_group_id, sort_order, search_option_name OFFSET @offset LIMIT @count",
                new { searchGroupId, searchOptionId, name = name ?? string.Empty, offset = Math.Max(start - 1, 0), count = end - start + 1 },
                ReadSearchOption,
                out total));
            options.TotalCount = total;
            return options;
        }

        /// <summary>
        /// Inserts the search option (Id 0) or updates it; a name that its group already has is a ConstraintException.
        /// </summary>
        public void SaveSearchOption(SearchOption searchOption)
        {
            // The UPDATE does not use SearchGroupId, so a saved option stays in the group it was
            // inserted into. Only its name, sort order and enabled flag change.
            var args = new { searchOption.Id, searchOption.SearchGroupId, searchOption.Name, searchOption.SortOrder, searchOption.Enabled };
            if (searchOption.Id == 0)
            {
                // The key from RETURNING is written back onto the option, so the caller can link
                // parents to the option straight after this call.
                searchOption.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO search_option (search_group_id, search_option_name, sort_order, enabled) VALUES (@SearchGroupId, @Name, @SortOrder, @Enabled) " +
                    "RETURNING search_option_id",
                    args);
            }
            else
            {
                DataAccess.Execute(
                    "UPDATE search_option SET search_option_name = @Name, sort_order = @SortOrder, enabled = @Enabled WHERE search_option_id = @Id",
                    args);
            }
        }

        /// <summary>
        /// Makes the option's parent options (options of its group's parent group) those of the ids.
        /// </summary>
        public void SaveSearchOptionParents(int searchOptionId, IEnumerable<int> parentSearchOptionIds)
        {
            // The ids are copied to an array once, so the same values feed both the ANY filter of
            // the DELETE and the unnest of the INSERT.
            int[] parents = parentSearchOptionIds.ToArray();
            // The DELETE keeps only the links whose parent is in the list. The INSERT adds one
            // link per listed parent, and ON CONFLICT skips the links that already exist, so kept
            // links keep their ids. An empty list deletes every parent link of the option, because
            // x = ANY of an empty array is false and NOT turns it true. Example: stored links to 3
            // and 5 with the list {5, 8} drop 3, keep 5 and add 8.
            DataAccess.Execute(
                "DELETE FROM search_option_to_search_option WHERE child_search_option_id = @searchOptionId AND NOT (parent_search_option_id = ANY (@parents)); " +
                "INSERT INTO search_option_to_search_option (parent_search_option_id, child_search_option_id) SELECT p, @searchOptionId FROM unnest(@parents) AS p " +
                "ON CONFLICT (parent_search_option_id, child_search_option_id) DO NOTHING",
                new { searchOptionId, parents });
        }

        /// <summary>
        /// Deletes the search option; one that categories or products use is refused with a DataException.
        /// </summary>
        public void DeleteSearchOption(int searchOptionId)
        {
            // The option's rows as a child in search_option_to_search_option are deleted first,
            // then the option itself, both in one command.
            DataAccess.Execute(
                "DELETE FROM search_option_to_search_option WHERE child_search_option_id = @searchOptionId; DELETE FROM search_option WHERE search_option_id = @searchOptionId",
                new { searchOptionId });
        }

        /// <summary>
        /// Writes the search group's options to an .xlsx file (id, name, sort order, enabled, parent options) with a summary header
        /// of who asked; at most maxOptionsPerSheet options a worksheet. Returns the file's path.
        /// </summary>
        public string ExportSearchOptionsToExcel(SearchGroup searchGroup, string userName, bool enabledOnly, int maxOptionsPerSheet)
        {
            // Keeps every option when enabledOnly is false and only enabled ones when it is true.
            // The options stay in the group's sort-order and name order.
            List<SearchOption> options = this.GetSearchOptionsBySearchGroupId(searchGroup.Id).Where(o => o.Enabled || !enabledOnly).ToList();
            // The sheet count is a ceiling division with a floor of one, so a group with no
            // options still gets one sheet holding only the headers. Example: 250 options at 100 a
            // sheet give (250 + 99) / 100 = 3 sheets. maxOptionsPerSheet must be above 0, because
            // 0 divides by zero here.
            int sheets = Math.Max(1, (options.Count + maxOptionsPerSheet - 1) / maxOptionsPerSheet);
            // Files go to App_Data/Excel under the web app. When MapPath returns null, an Excel
            // folder in the system temp path is used instead. CreateDirectory does nothing when
            // the folder already exists.
            string folder = HostingEnvironment.MapPath("~/App_Data/Excel") ?? Path.Combine(Path.GetTempPath(), "Excel");
            Directory.CreateDirectory(folder);
            // The name holds the group id and the local time to the second, so two exports of the
            // same group in the same second share one path.
            string path = Path.Combine(folder, string.Format(CultureInfo.InvariantCulture, "SearchOptions_{0}_{1:yyyyMMdd_HHmmss}.xlsx", searchGroup.Id, DateTime.Now));
            using (ExcelEngine engine = new ExcelEngine())
            {
                // The workbook gets one worksheet more than there are option sheets. Index 0 takes
                // the summary header, and the option sheets start at index 1.
                IWorkbook workbook = engine.Excel.Workbooks.Create(sheets + 1);
                workbook.Version = ExcelVersion.Excel2007;
                // The header takes its own DateTime.Now reading, separate from the one in the file
                // name, so the two can differ slightly.
                new ExcelUtility().RenderSummaryHeader(workbook.Worksheets[0], searchGroup.Name, DateTime.Now, userName, "Search Options");
                for (int s = 0; s < sheets; s++)
                {
                    IWorksheet sheet = workbook.Worksheets[s + 1];
                    // Sheets are named Options 1, Options 2 and so on, from s + 1.
                    sheet.Name = "Options " + (s + 1).ToString(CultureInfo.InvariantCulture);
                    string[] header = { "Id", "Name", "Sort Order", "Enabled", "Parent Options" };
                    for (int c = 0; c < header.Length; c++)
                    {
                        // XlsIO cell indexes are 1-based. Row 1 holds the bold headers, which is
                        // why the data starts at row 2.
                        sheet.Range[1, c + 1].Value = header[c];
                        sheet.Range[1, c + 1].CellStyle.Font.Bold = true;
                    }

                    int row = 2;
                    // Sheet s takes the slice that starts at s * maxOptionsPerSheet. With 250
                    // options at 100 a sheet, the third option sheet holds options 201 to 250.
                    foreach (SearchOption option in options.Skip(s * maxOptionsPerSheet).Take(maxOptionsPerSheet))
                    {
                        // Numbers and the Enabled flag are written as invariant text, with the
                        // flag as True or False, so these cells hold strings rather than numeric
                        // or boolean values.
                        sheet.Range[row, 1].Value = option.Id.ToString(CultureInfo.InvariantCulture);
                        sheet.Range[row, 2].Value = option.Name;
                        sheet.Range[row, 3].Value = option.SortOrder.ToString(CultureInfo.InvariantCulture);
                        sheet.Range[row, 4].Value = option.Enabled.ToString(CultureInfo.InvariantCulture);
                        // A separate database query per option fetches its parent links. Their
                        // parent ids are then joined into comma separated text for the cell.
                        sheet.Range[row, 5].Value = StringHelper.GetCommaSeparatedString(this.GetSearchOptionToSearchOptionsByChildOptionId(option.Id), l => l.ParentSearchOptionId);
                        row++;
                    }
                }

                // SaveAs writes the file before Close. The using block then disposes the engine,
                // so the path is returned only after the file is written.
                workbook.SaveAs(path);
                workbook.Close();
            }

            return path;
        }

        #endregion

        #region Search categories and their search groups and aspects

        /// <summary>
        /// The site's search categories.
        /// </summary>
        public CategoryCollection GetSearchCategories(int siteId)
        {
            // Every category of the site is loaded through CategoryService and then filtered in
            // memory on IsSearchCategory.
            CategoryCollection categories = new CategoryCollection();
            categories.AddRange(new CategoryService().GetCategoriesBySiteId(siteId).Where(c => c.IsSearchCategory));
            return categories;
        }

        /// <summary>
        /// Whether the display options (CategorySearchGroup.DisplayOptions) hold the option.
        /// </summary>
        public bool IsCategorySearchGroupDisplayOptionEnabled(int displayOptions, CategorySearchGroupDisplayOption option)
        {
            // A bit test that is true when any bit of the option is set in the mask. A value built
            // by GetCategorySearchGroupDisplayOptions(true, false) tests true for ShowInMatrix
            // and, as long as the two flags use different bits, false for ShowInComparePage.
            return (displayOptions & (int)option) != 0;
        }

        /// <summary>
        /// The display options of a category's search group that shows in the matrix and/or the compare page.
        /// </summary>
        public int GetCategorySearchGroupDisplayOptions(bool showInMatrix, bool showInComparePage)
        {
            // Combines the two flags with OR. Both arguments false give 0, the mask with no
            // display option set.
            return (showInMatrix ? (int)CategorySearchGroupDisplayOption.ShowInMatrix : 0) | (showInComparePage ? (int)CategorySearchGroupDisplayOption.ShowInComparePage : 0);
        }

        public CategorySearchGroupInformationCollection GetCategorySearchGroupInformation(int categoryId)
        {
            CategorySearchGroupInformationCollection groups = new CategorySearchGroupInformationCollection();
            // Groups come in search_sort_order, and the row id breaks ties so the order stays
            // stable between calls.
            groups.AddRange(DataAccess.Query(
                "SELECT category_search_group_id, category_id, search_group_id, searchable, matrix_prefix, matrix_suffix, include_all_options, expand_on_load, " +
                "filter_search_options, display_name, css_width, display_options, search_sort_order, send_to_matrix, enabled FROM category_search_group " +
                "WHERE category_id = @categoryId ORDER BY search_sort_order, category_search_group_id",
                new { categoryId },
                r => new CategorySearchGroupInformation
                {
                    CategorySearchGroup = new CategorySearchGroup
                    {
                        Id = r.Get<int>("category_search_group_id"),
                        CategoryId = r.Get<int>("category_id"),
                        SearchGroupId = r.Get<int>("search_group_id"),
                        Searchable = r.Get<bool>("searchable"),
                        MatrixPrefix = r.Get<string>("matrix_prefix"),
                        MatrixSuffix = r.Get<string>("matrix_suffix"),
                        IncludeAllOptions = r.Get<bool>("include_all_options"),
                        ExpandOnLoad = r.Get<bool>("expand_on_load"),
                        FilterSearchOptions = r.Get<bool>("filter_search_options"),
                        DisplayName = r.Get<string>("display_name"),
                        CssWidth = r.Get<double>("css_width"),
                        DisplayOptions = r.Get<int>("display_options"),
                        SearchSortOrder = r.Get<int>("search_sort_order"),
                        SendToMatrix = r.Get<bool>("send_to_matrix"),
                        Enabled = r.Get<bool>("enabled")
                    }
                }));
            // A separate query per group loads that group's chosen options, ordered by their own
            // sort_order.
            foreach (CategorySearchGroupInformation group in groups)
            {
                group.CategorySearchGroupSearchOptions.AddRange(DataAccess.Query(
                    "SELECT category_search_group_search_option_id, category_search_group_id, search_option_id, sort_order, enabled " +
                    "FROM category_search_group_search_option WHERE category_search_group_id = @id ORDER BY sort_order",
                    new { id = group.CategorySearchGroup.Id },
                    r => new CategorySearchGroupSearchOption
                    {
                        Id = r.Get<int>("category_search_group_search_option_id"),
                        CategorySearchGroupId = r.Get<int>("category_search_group_id"),
                        SearchOptionId = r.Get<int>("search_option_id"),
                        SortOrder = r.Get<int>("sort_order"),
                        Enabled = r.Get<bool>("enabled")
                    }));
            }

            return groups;
        }

        /// <summary>
        /// Makes the category's search groups (and their chosen options) those of the list.
        /// </summary>
        public void SaveCategorySearchGroups(int categoryId, CategorySearchGroupInformationCollection searchGroups)
        {
            // Rows are matched on search_group_id, not on the ids in the list. Search groups of
            // the category that the list does not name are deleted, and an empty list deletes them
            // all.
            DataAccess.Execute(
                "DELETE FROM category_search_group WHERE category_id = @categoryId AND NOT (search_group_id = ANY (@keep))",
                new { categoryId, keep = searchGroups.Select(g => g.CategorySearchGroup.SearchGroupId).ToArray() });
            foreach (CategorySearchGroupInformation information in searchGroups)
            {
                CategorySearchGroup group = information.CategorySearchGroup;
                // The category id is forced onto each group, so whatever CategoryId the list
                // carries is overwritten.
                group.CategoryId = categoryId;
                // Inserts or updates in one statement, using the (category_id, search_group_id)
                // conflict. An existing row gets the new settings and keeps its key, a new row is
                // added, and RETURNING yields the key either way, which then replaces group.Id. If
                // the list names the same search group twice, the later entry's settings and
                // chosen options win.
                group.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO category_search_group (category_id, search_group_id, searchable, matrix_prefix, matrix_suffix, include_all_options, expand_on_load, " +
                    "filter_search_options, display_name, css_width, display_options, search_sort_order, send_to_matrix, enabled) VALUES (@CategoryId, " +
                    "@SearchGroupId, @Searchable, @MatrixPrefix, @MatrixSuffix, @IncludeAllOptions, @ExpandOnLoad, @FilterSearchOptions, @DisplayName, @CssWidth, " +
                    "@DisplayOptions, @SearchSortOrder, @SendToMatrix, @Enabled) ON CONFLICT (category_id, search_group_id) DO UPDATE SET " +
                    "searchable = excluded.searchable, matrix_prefix = excluded.matrix_prefix, matrix_suffix = excluded.matrix_suffix, " +
                    "include_all_options = excluded.include_all_options, expand_on_load = excluded.expand_on_load, filter_search_options = excluded.filter_search_options, " +
                    "display_name = excluded.display_name, css_width = excluded.css_width, display_options = excluded.display_options, " +
                    "search_sort_order = excluded.search_sort_order, send_to_matrix = excluded.send_to_matrix, enabled = excluded.enabled " +
                    "RETURNING category_search_group_id",
                    new
                    {
                        group.CategoryId,
                        group.SearchGroupId,
                        group.Searchable,
                        group.MatrixPrefix,
                        group.MatrixSuffix,
                        group.IncludeAllOptions,
                        group.ExpandOnLoad,
                        group.FilterSearchOptions,
                        group.DisplayName,
                        group.CssWidth,
                        group.DisplayOptions,
                        group.SearchSortOrder,
                        group.SendToMatrix,
                        group.Enabled
                    });
                // The chosen options are replaced wholesale: every row for the group is deleted
                // and the list is inserted again. Their ids change on every save, and an empty
                // list leaves the group with no chosen options.
                DataAccess.Execute("DELETE FROM category_search_group_search_option WHERE category_search_group_id = @Id", new { group.Id });
                foreach (CategorySearchGroupSearchOption option in information.CategorySearchGroupSearchOptions)
                {
                    option.CategorySearchGroupId = group.Id;
                    option.Id = (int)DataAccess.ExecuteScalar(
                        "INSERT INTO category_search_group_search_option (category_search_group_id, search_option_id, sort_order, enabled) " +
                        "VALUES (@CategorySearchGroupId, @SearchOptionId, @SortOrder, @Enabled) RETURNING category_search_group_search_option_id",
                        new { option.CategorySearchGroupId, option.SearchOptionId, option.SortOrder, option.Enabled });
                }
            }
        }

        public CategorySearchAspectCollection GetSearchAspectsByCategoryId(int categoryId)
        {
            CategorySearchAspectCollection aspects = new CategorySearchAspectCollection();
            // Aspects come in row id order. GetCategorySearchAspectInformation loads their
            // contents separately.
            aspects.AddRange(DataAccess.Query(
                "SELECT category_search_aspect_id, category_id, aspect_name, prefix_text, suffix_text, enabled FROM category_search_aspect " +
                "WHERE category_id = @categoryId ORDER BY category_search_aspect_id",
                new { categoryId },
                r => new CategorySearchAspect
                {
                    Id = r.Get<int>("category_search_aspect_id"),
                    CategoryId = r.Get<int>("category_id"),
                    AspectName = r.Get<string>("aspect_name"),
                    PrefixText = r.Get<string>("prefix_text"),
                    SuffixText = r.Get<string>("suffix_text"),
                    Enabled = r.Get<bool>("enabled")
                }));
            return aspects;
        }

        public CategorySearchAspectContentCollection GetSearchAspectContentsBySearchAspectId(int categorySearchAspectId)
        {
            CategorySearchAspectContentCollection contents = new CategorySearchAspectContentCollection();
            // content_type_id is stored as an int and cast back to the ContentType enum. A number
            // with no matching enum member still casts without error.
            contents.AddRange(DataAccess.Query(
                "SELECT category_search_aspect_content_id, category_search_aspect_id, content_type_id, content_id, content_name, omit_norms " +
                "FROM category_search_aspect_content WHERE category_search_aspect_id = @categorySearchAspectId ORDER BY category_search_aspect_content_id",
                new { categorySearchAspectId },
                r => new CategorySearchAspectContent
                {
                    Id = r.Get<int>("category_search_aspect_content_id"),
                    CategorySearchAspectId = r.Get<int>("category_search_aspect_id"),
                    ContentType = (ContentType)r.Get<int>("content_type_id"),
                    ContentId = r.Get<int>("content_id"),
                    ContentName = r.Get<string>("content_name"),
                    OmitNorms = r.Get<bool>("omit_norms")
                }));
            return contents;
        }

        public CategorySearchAspectInformationCollection GetCategorySearchAspectInformation(int categoryId)
        {
            CategorySearchAspectInformationCollection aspects = new CategorySearchAspectInformationCollection();
            // Builds each aspect together with its contents, running one contents query per
            // aspect.
            foreach (CategorySearchAspect aspect in this.GetSearchAspectsByCategoryId(categoryId))
            {
                CategorySearchAspectInformation information = new CategorySearchAspectInformation { CategorySearchAspect = aspect };
                information.Contents.AddRange(this.GetSearchAspectContentsBySearchAspectId(aspect.Id));
                aspects.Add(information);
            }

            return aspects;
        }

        /// <summary>
        /// Makes the category's search aspects (and their contents) those of the list.
        /// </summary>
        public void SaveCategorySearchAspects(int categoryId, CategorySearchAspectInformationCollection searchAspects)
        {
            // Kept aspects are matched by their own ids. Ids of 0 or below belong to unsaved
            // aspects and are left out, so every stored aspect of the category that the list does
            // not name is deleted.
            DataAccess.Execute(
                "DELETE FROM category_search_aspect WHERE category_id = @categoryId AND NOT (category_search_aspect_id = ANY (@keep))",
                new { categoryId, keep = searchAspects.Select(a => a.CategorySearchAspect.Id).Where(id => id > 0).ToArray() });
            foreach (CategorySearchAspectInformation information in searchAspects)
            {
                CategorySearchAspect aspect = information.CategorySearchAspect;
                aspect.CategoryId = categoryId;
                // Enabled is not among the parameters. New aspects are inserted enabled, and the
                // UPDATE leaves an existing aspect's enabled flag as it was.
                var args = new { aspect.Id, aspect.CategoryId, aspect.AspectName, aspect.PrefixText, aspect.SuffixText };
                if (aspect.Id == 0)
                {
                    aspect.Id = (int)DataAccess.ExecuteScalar(
                        "INSERT INTO category_search_aspect (category_id, aspect_name, prefix_text, suffix_text, enabled) " +
                        "VALUES (@CategoryId, @AspectName, @PrefixText, @SuffixText, TRUE) RETURNING category_search_aspect_id",
                        args);
                }
                else
                {
                    DataAccess.Execute(
                        "UPDATE category_search_aspect SET aspect_name = @AspectName, prefix_text = @PrefixText, suffix_text = @SuffixText " +
                        "WHERE category_search_aspect_id = @Id",
                        args);
                }

                // Contents are deleted and reinserted for every aspect in the list, so content ids
                // are renewed on each save. An empty Contents list leaves the aspect with none.
                DataAccess.Execute("DELETE FROM category_search_aspect_content WHERE category_search_aspect_id = @Id", new { aspect.Id });
                foreach (CategorySearchAspectContent content in information.Contents)
                {
                    content.CategorySearchAspectId = aspect.Id;
                    content.Id = (int)DataAccess.ExecuteScalar(
                        "INSERT INTO category_search_aspect_content (category_search_aspect_id, content_type_id, content_id, content_name, omit_norms) " +
                        "VALUES (@CategorySearchAspectId, @ContentType, @ContentId, @ContentName, @OmitNorms) RETURNING category_search_aspect_content_id",
                        new { content.CategorySearchAspectId, ContentType = (int)content.ContentType, content.ContentId, content.ContentName, content.OmitNorms });
                }
            }
        }

        /// <summary>
        /// The search options that define a generated category.
        /// </summary>
        public CategorySearchOptionCollection GetCategorySearchOptions(int categoryId)
        {
            CategorySearchOptionCollection options = new CategorySearchOptionCollection();
            // Rows come in id order, and each one ties the category to one search option.
            options.AddRange(DataAccess.Query(
                "SELECT category_search_option_id, category_id, search_option_id FROM category_search_option WHERE category_id = @categoryId ORDER BY category_search_option_id",
                new { categoryId },
                r => new CategorySearchOption
                {
                    Id = r.Get<int>("category_search_option_id"),
                    CategoryId = r.Get<int>("category_id"),
                    SearchOptionId = r.Get<int>("search_option_id")
                }));
            return options;
        }

        #endregion

        #region Guided browses

        /// <summary>
        /// The category's guided browses with their search groups and parameters.
        /// </summary>
        public GuidedBrowseInformationCollection GetGuidedBrowseInformation(int categoryId)
        {
            GuidedBrowseInformationCollection browses = new GuidedBrowseInformationCollection();
            // Browses come by sort_order and then id. starting_method_id is stored as an int and
            // cast to GuidedBrowseStartingMethod.
            browses.AddRange(DataAccess.Query(
                "SELECT guided_browse_id, category_id, guided_browse_name, prefix, suffix, naming_rule, module_title_rule, sort_order, page_size, " +
                "starting_method_id, include_in_sitemap, enabled FROM guided_browse WHERE category_id = @categoryId ORDER BY sort_order, guided_browse_id",
                new { categoryId },
                r => new GuidedBrowseInformation
                {
                    GuidedBrowse = new GuidedBrowse
                    {
                        Id = r.Get<int>("guided_browse_id"),
                        CategoryId = r.Get<int>("category_id"),
                        Name = r.Get<string>("guided_browse_name"),
                        Prefix = r.Get<string>("prefix"),
                        Suffix = r.Get<string>("suffix"),
                        NamingRule = r.Get<string>("naming_rule"),
                        ModuleTitleRule = r.Get<string>("module_title_rule"),
                        SortOrder = r.Get<int>("sort_order"),
                        PageSize = r.Get<int>("page_size"),
                        StartingMethod = (GuidedBrowseStartingMethod)r.Get<int>("starting_method_id"),
                        IncludeInSitemap = r.Get<bool>("include_in_sitemap"),
                        Enabled = r.Get<bool>("enabled")
                    }
                }));
            // Each browse then gets its search groups with their chosen options and its content
            // parameters, which costs further queries per browse.
            foreach (GuidedBrowseInformation browse in browses)
            {
                browse.GuidedBrowseSearchGroups.AddRange(this.GetGuidedBrowseSearchGroupInformation(browse.GuidedBrowse.Id, GuidedBrowseType.GuidedBrowse));
                browse.ContentParameters.AddRange(new ContentService().GetContentParameters(ContentType.GuidedBrowse, browse.GuidedBrowse.Id));
            }

            return browses;
        }

        /// <summary>
        /// Makes the category's guided browses (with their search groups and parameters) those of the list.
        /// </summary>
        public void SaveGuidedBrowses(int categoryId, GuidedBrowseInformationCollection guidedBrowses)
        {
            // Only positive ids are kept, so an unsaved browse never protects a stored row. A
            // stored browse missing from the list is removed, together with its search groups and
            // parameters, before the saves below run.
            int[] keep = guidedBrowses.Select(b => b.GuidedBrowse.Id).Where(id => id > 0).ToArray();
            DeleteBrowses("guided_browse", "guided_browse_id", GuidedBrowseType.GuidedBrowse, ContentType.GuidedBrowse, categoryId, keep);
            foreach (GuidedBrowseInformation information in guidedBrowses)
            {
                GuidedBrowse browse = information.GuidedBrowse;
                browse.CategoryId = categoryId;
                var args = new
                {
                    browse.Id,
                    browse.CategoryId,
                    browse.Name,
                    browse.Prefix,
                    browse.Suffix,
                    browse.NamingRule,
                    browse.ModuleTitleRule,
                    browse.SortOrder,
                    browse.PageSize,
                    StartingMethod = (int)browse.StartingMethod,
                    browse.IncludeInSitemap,
                    browse.Enabled
                };
                // Id 0 inserts, and any other id updates. The UPDATE leaves category_id unchanged,
                // so an existing browse stays in its category.
                if (browse.Id == 0)
                {
                    browse.Id = (int)DataAccess.ExecuteScalar(
                        "INSERT INTO guided_browse (category_id, guided_browse_name, prefix, suffix, naming_rule, module_title_rule, sort_order, page_size, " +
                        "starting_method_id, include_in_sitemap, enabled) VALUES (@CategoryId, @Name, @Prefix, @Suffix, @NamingRule, @ModuleTitleRule, @SortOrder, " +
                        "@PageSize, @StartingMethod, @IncludeInSitemap, @Enabled) RETURNING guided_browse_id",
                        args);
                }
                else
                {
                    DataAccess.Execute(
                        "UPDATE guided_browse SET guided_browse_name = @Name, prefix = @Prefix, suffix = @Suffix, naming_rule = @NamingRule, " +
                        "module_title_rule = @ModuleTitleRule, sort_order = @SortOrder, page_size = @PageSize, starting_method_id = @StartingMethod, " +
                        "include_in_sitemap = @IncludeInSitemap, enabled = @Enabled WHERE guided_browse_id = @Id",
                        args);
                }

                // Search groups and parameters are written after the browse row, so a new browse
                // already carries its key from RETURNING when its children are saved.
                this.SaveGuidedBrowseSearchGroups(browse.Id, GuidedBrowseType.GuidedBrowse, information.GuidedBrowseSearchGroups);
                new ContentService().SaveContentParameters(ContentType.GuidedBrowse, browse.Id, information.ContentParameters);
            }
        }

        /// <summary>
        /// The search groups of a guided browse or fixed guided browse.
        /// </summary>
        public GuidedBrowseSearchGroupCollection GetGuidedBrowseSearchGroupsByGuidedBrowseId(int guidedBrowseId, GuidedBrowseType guidedBrowseType)
        {
            GuidedBrowseSearchGroupCollection groups = new GuidedBrowseSearchGroupCollection();
            // Reuses the full group query and then drops the chosen options, so the options are
            // still read from the database.
            groups.AddRange(this.GetGuidedBrowseSearchGroupInformation(guidedBrowseId, guidedBrowseType).Select(g => g.GuidedBrowseSearchGroup));
            return groups;
        }

        #endregion

        #region Fixed guided browses

        /// <summary>
        /// The fixed guided browse, or null.
        /// </summary>
        public FixedGuidedBrowse GetFixedGuidedBrowse(int fixedGuidedBrowseId)
        {
            return DataAccess.QuerySingle(FixedGuidedBrowseColumns + " WHERE fixed_guided_browse_id = @fixedGuidedBrowseId", new { fixedGuidedBrowseId }, ReadFixedGuidedBrowse);
        }

        public FixedGuidedBrowseCollection GetFixedGuidedBrowsesByCategoryId(int categoryId)
        {
            // Ordered by id. Unlike the search group helpers, the collection's TotalCount is not
            // set.
            return FixedGuidedBrowses(FixedGuidedBrowseColumns + " WHERE category_id = @categoryId ORDER BY fixed_guided_browse_id", new { categoryId });
        }

        /// <summary>
        /// The fixed guided browses of the comma separated ids.
        /// </summary>
        public FixedGuidedBrowseCollection GetFixedGuidedBrowseCollection(string fixedGuidedBrowseIds)
        {
            int[] ids = StringHelper.GetIntegerListFromCommaSeparatedList(fixedGuidedBrowseIds).ToArray();
            // array_position returns the rows in the order the ids were given: "7,3,9" returns 7,
            // then 3, then 9. Ids that have no row are skipped.
            return FixedGuidedBrowses(FixedGuidedBrowseColumns + " WHERE fixed_guided_browse_id = ANY (@ids) ORDER BY array_position(@ids, fixed_guided_browse_id)", new { ids });
        }

        /// <summary>
        /// The fixed guided browse with its search groups, parameters, fixed URL and metadata, or null.
        /// </summary>
        public FixedGuidedBrowseInformation GetFixedGuidedBrowseInformation(int fixedGuidedBrowseId)
        {
            FixedGuidedBrowse fixedGuidedBrowse = this.GetFixedGuidedBrowse(fixedGuidedBrowseId);
            // A missing browse returns here, before the fixed URL, metadata and search group
            // lookups run.
            if (fixedGuidedBrowse == null)
            {
                return null;
            }

            // FixedUrl and Metadata come from their own services, keyed by
            // ContentType.FixedGuidedBrowse and the browse id.
            FixedGuidedBrowseInformation information = new FixedGuidedBrowseInformation
            {
                FixedGuidedBrowse = fixedGuidedBrowse,
                FixedUrl = new FixedUrlService().GetFixedUrl(ContentType.FixedGuidedBrowse, fixedGuidedBrowseId),
                Metadata = new ContentService().GetContentMetadata((int)ContentType.FixedGuidedBrowse, fixedGuidedBrowseId)
            };
            information.GuidedBrowseSearchGroups.AddRange(this.GetGuidedBrowseSearchGroupInformation(fixedGuidedBrowseId, GuidedBrowseType.FixedGuidedBrowse));
            information.ContentParameters.AddRange(new ContentService().GetContentParameters(ContentType.FixedGuidedBrowse, fixedGuidedBrowseId));
            return information;
        }

        /// <summary>
        /// Inserts the fixed guided browse (Id 0 or below: a new one) or updates it.
        /// </summary>
        public void SaveFixedGuidedBrowse(FixedGuidedBrowse fixedGuidedBrowse)
        {
            var args = new
            {
                fixedGuidedBrowse.Id,
                fixedGuidedBrowse.CategoryId,
                fixedGuidedBrowse.Name,
                fixedGuidedBrowse.Prefix,
                fixedGuidedBrowse.Suffix,
                fixedGuidedBrowse.NamingRule,
                fixedGuidedBrowse.SecondaryNamingRule,
                fixedGuidedBrowse.ModuleTitleRule,
                fixedGuidedBrowse.SegmentSize,
                fixedGuidedBrowse.IsDynamic,
                fixedGuidedBrowse.IncludeInSitemap,
                fixedGuidedBrowse.BuildOptionList,
                fixedGuidedBrowse.ExcludePrimaryOptions,
                fixedGuidedBrowse.Prebuilt,
                fixedGuidedBrowse.HasImage,
                fixedGuidedBrowse.Enabled
            };
            // Id 0 or any negative id inserts. Callers can therefore give several unsaved browses
            // distinct negative placeholder ids, which SaveFixedGuidedBrowses reports against the
            // new ids.
            if (fixedGuidedBrowse.Id <= 0)
            {
                fixedGuidedBrowse.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO fixed_guided_browse (category_id, fixed_guided_browse_name, prefix, suffix, naming_rule, secondary_naming_rule, module_title_rule, " +
                    "segment_size, is_dynamic, include_in_sitemap, build_option_list, exclude_primary_options, prebuilt, has_image, enabled) VALUES (@CategoryId, " +
                    "@Name, @Prefix, @Suffix, @NamingRule, @SecondaryNamingRule, @ModuleTitleRule, @SegmentSize, @IsDynamic, @IncludeInSitemap, @BuildOptionList, " +
                    "@ExcludePrimaryOptions, @Prebuilt, @HasImage, @Enabled) RETURNING fixed_guided_browse_id",
                    args);
            }
            else
            {
                // This UPDATE also writes category_id, unlike the guided browse update, so saving
                // can move a fixed guided browse to another category.
                DataAccess.Execute(
                    "UPDATE fixed_guided_browse SET category_id = @CategoryId, fixed_guided_browse_name = @Name, prefix = @Prefix, suffix = @Suffix, " +
                    "naming_rule = @NamingRule, secondary_naming_rule = @SecondaryNamingRule, module_title_rule = @ModuleTitleRule, segment_size = @SegmentSize, " +
                    "is_dynamic = @IsDynamic, include_in_sitemap = @IncludeInSitemap, build_option_list = @BuildOptionList, " +
                    "exclude_primary_options = @ExcludePrimaryOptions, prebuilt = @Prebuilt, has_image = @HasImage, enabled = @Enabled " +
                    "WHERE fixed_guided_browse_id = @Id",
                    args);
            }
        }

        /// <summary>
        /// Makes the category's fixed guided browses (with search groups, parameters, fixed URL and metadata) those of the list;
        /// idMapping gets each one's saved id mapped to the id it had before.
        /// </summary>
        public void SaveFixedGuidedBrowses(int categoryId, FixedGuidedBrowseInformationCollection fixedGuidedBrowses, Dictionary<int, int> idMapping)
        {
            // Positive ids are the saved browses to keep. Placeholders of 0 or below are not
            // stored yet, so they never match a row.
            int[] keep = fixedGuidedBrowses.Select(b => b.FixedGuidedBrowse.Id).Where(id => id > 0).ToArray();
            DeleteBrowses("fixed_guided_browse", "fixed_guided_browse_id", GuidedBrowseType.FixedGuidedBrowse, ContentType.FixedGuidedBrowse, categoryId, keep);
            // The site id is read once from the category and stamped on each fixed URL and
            // metadata. The category must exist, because the scalar is unboxed to int.
            int siteId = (int)DataAccess.ExecuteScalar("SELECT site_id FROM category WHERE category_id = @categoryId", new { categoryId });
            foreach (FixedGuidedBrowseInformation information in fixedGuidedBrowses)
            {
                // The id is captured before saving, because SaveFixedGuidedBrowse overwrites it
                // for new browses.
                int previousId = information.FixedGuidedBrowse.Id;
                information.FixedGuidedBrowse.CategoryId = categoryId;
                this.SaveFixedGuidedBrowse(information.FixedGuidedBrowse);
                int id = information.FixedGuidedBrowse.Id;
                // Keyed by the saved id, with the earlier id as the value. A placeholder -2 saved
                // as 415 gives idMapping[415] = -2, and an existing 38 gives idMapping[38] = 38.
                // Existing keys are overwritten, so a reused dictionary holds the latest pairs.
                idMapping[id] = previousId;
                // Search groups and content parameters are replaced under the saved id, so new
                // browses get their children under the key they were just given.
                this.SaveGuidedBrowseSearchGroups(id, GuidedBrowseType.FixedGuidedBrowse, information.GuidedBrowseSearchGroups);
                new ContentService().SaveContentParameters(ContentType.FixedGuidedBrowse, id, information.ContentParameters);
                // A fixed URL is saved only when it has non-empty text. It is then bound to this
                // browse and site and stored as enabled. A null or empty one leaves any stored URL
                // as it is.
                if (information.FixedUrl != null && !string.IsNullOrEmpty(information.FixedUrl.Url))
                {
                    information.FixedUrl.ContentType = ContentType.FixedGuidedBrowse;
                    information.FixedUrl.ContentId = id;
                    information.FixedUrl.Enabled = true;
                    information.FixedUrl.SiteId = siteId;
                    new FixedUrlService().SaveFixedUrl(new FixedUrlInformation { FixedUrl = information.FixedUrl });
                }

                // Metadata, when present, is bound to the browse and site before ContentService
                // saves it.
                if (information.Metadata != null)
                {
                    information.Metadata.ContentType = ContentType.FixedGuidedBrowse;
                    information.Metadata.ContentId = id;
                    information.Metadata.SiteId = siteId;
                    new ContentService().SaveContentMetadata(information.Metadata);
                }
            }
        }

        /// <summary>
        /// Every combination of one option of each of the (primary) search groups, as comma separated option ids; a group that does
        /// not include all its options takes the options chosen for it.
        /// </summary>
        public List<string> GetFixedGuidedBrowsePermutations(List<GuidedBrowseSearchGroupInformation> searchGroups)
        {
            // Starts from one empty combination, so each option of the first group becomes a
            // one-item combination.
            List<List<int>> permutations = new List<List<int>> { new List<int>() };
            foreach (GuidedBrowseSearchGroupInformation group in searchGroups)
            {
                // With IncludeAllOptions, the group's enabled options are read from the database
                // in their sort order. Otherwise the enabled options chosen for this browse group
                // are used, in their stored order.
                List<int> options = group.GuidedBrowseSearchGroup.IncludeAllOptions
                    ? this.GetSearchOptionsBySearchGroupId(group.GuidedBrowseSearchGroup.SearchGroupId).Where(o => o.Enabled).Select(o => o.Id).ToList()
                    : group.GuidedBrowseSearchGroupSearchOptions.Where(o => o.Enabled).Select(o => o.SearchOptionId).ToList();
                // One cartesian product step: every combination so far is extended by each option
                // of this group. Example: options {1, 2} and then {5, 6} give [1,5], [1,6], [2,5],
                // [2,6]. A group with no usable options empties the list, and every later step
                // keeps it empty.
                permutations = permutations.SelectMany(p => options.Select(o => p.Concat(new[] { o }).ToList())).ToList();
            }

            // With no groups, the seed would yield one empty combination, so an empty list is
            // returned instead. Otherwise each combination becomes comma separated text, with the
            // ids in group order.
            return searchGroups.Count == 0 ? new List<string>() : permutations.Select(p => StringHelper.GetCommaSeparatedString(p)).ToList();
        }

        /// <summary>
        /// The permutations that the prebuild task made for a browse.
        /// </summary>
        public PrebuiltGuidedBrowseCollection GetPrebuiltGuidedBrowsePermutations(GuidedBrowseType guidedBrowseType, int guidedBrowseId)
        {
            PrebuiltGuidedBrowseCollection prebuilt = new PrebuiltGuidedBrowseCollection();
            // Filters on both the type and the browse id, since guided browses and fixed guided
            // browses come from different tables and the id alone does not tell which kind is
            // meant.
            prebuilt.AddRange(DataAccess.Query(
                "SELECT prebuilt_guided_browse_id, guided_browse_type_id, guided_browse_id, guided_browse_search_options, all_search_option_ids, product_count " +
                "FROM prebuilt_guided_browse WHERE guided_browse_type_id = @type AND guided_browse_id = @guidedBrowseId ORDER BY prebuilt_guided_browse_id",
                new { type = (int)guidedBrowseType, guidedBrowseId },
                r => new PrebuiltGuidedBrowse
                {
                    Id = r.Get<int>("prebuilt_guided_browse_id"),
                    GuidedBrowseType = (GuidedBrowseType)r.Get<int>("guided_browse_type_id"),
                    GuidedBrowseId = r.Get<int>("guided_browse_id"),
                    GuidedBrowseSearchOptions = r.Get<string>("guided_browse_search_options"),
                    AllSearchOptionIds = r.Get<string>("all_search_option_ids"),
                    ProductCount = r.Get<int>("product_count")
                }));
            return prebuilt;
        }

        /// <summary>
        /// The prebuilt permutations of a browse that hold all the options and have products.
        /// </summary>
        public PrebuiltGuidedBrowseCollection GetValidPrebuiltFixedGuidedBrowsesWithOptions(GuidedBrowseType guidedBrowseType, int guidedBrowseId, List<int> searchOptionIds)
        {
            PrebuiltGuidedBrowseCollection valid = new PrebuiltGuidedBrowseCollection();
            // A permutation qualifies when it has at least one product and its option list
            // contains every requested id. AllSearchOptionIds is used when it is not null, else
            // GuidedBrowseSearchOptions, and the list is parsed once per permutation. An empty
            // searchOptionIds passes every permutation that has products. Example: the request {5,
            // 9} accepts "5,9,12" but not "5,12".
            valid.AddRange(this.GetPrebuiltGuidedBrowsePermutations(guidedBrowseType, guidedBrowseId)
                .Where(p => p.ProductCount > 0 && searchOptionIds.All(StringHelper.GetIntegerListFromCommaSeparatedList(p.AllSearchOptionIds ?? p.GuidedBrowseSearchOptions).Contains)));
            return valid;
        }

        /// <summary>
        /// The title of a fixed guided browse's link to the options: its naming rule (primaryOptionsOnly false: the secondary naming
        /// rule when it has one) with each [[g:group id:g]] replaced by the names of the options of that group, else the option names,
        /// between the browse's prefix and suffix.
        /// </summary>
        public string BuildFixedGuidedBrowseLinkTitle(FixedGuidedBrowseInformation fixedGuidedBrowseInformation, SearchOptionCollection searchOptions, bool primaryOptionsOnly)
        {
            FixedGuidedBrowse browse = fixedGuidedBrowseInformation.FixedGuidedBrowse;
            // The secondary rule is used only when primaryOptionsOnly is false and that rule has
            // non-blank text. Otherwise the primary naming rule applies.
            string rule = !primaryOptionsOnly && !string.IsNullOrWhiteSpace(browse.SecondaryNamingRule) ? browse.SecondaryNamingRule : browse.NamingRule;
            string title;
            if (string.IsNullOrWhiteSpace(rule))
            {
                // Without a rule, the option names are joined by spaces in the order of
                // searchOptions.
                title = string.Join(" ", searchOptions.Select(o => o.Name));
            }
            else
            {
                // Each token is replaced by the names of the options in that group, joined by
                // spaces in list order. A group with no option in the list leaves an empty gap.
                // Example: the rule "Best [[g:12:g]] for [[g:7:g]]", with Red and Large in group
                // 12 and Kids in group 7, gives "Best Red Large for Kids".
                title = GroupToken.Replace(rule, m => string.Join(" ", searchOptions.Where(o => o.SearchGroupId.ToString(CultureInfo.InvariantCulture) == m.Groups[1].Value).Select(o => o.Name)));
            }

            // string.Join turns a null prefix or suffix into an empty piece. Collapsing runs of
            // whitespace and then trimming removes the gaps left by empty pieces and empty tokens.
            // Example: prefix "Top", no suffix and the title "Best  for Kids" give "Top Best for
            // Kids".
            return Regex.Replace(string.Join(" ", browse.Prefix, title, browse.Suffix), @"\s+", " ").Trim();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Deletes the category's browses of a table other than the kept ones, with their search groups and parameters.
        /// </summary>
        private static void DeleteBrowses(string table, string key, GuidedBrowseType guidedBrowseType, ContentType contentType, int categoryId, int[] keep)
        {
            // The table and key names are spliced into the SQL text, so callers pass fixed names.
            // gone is the subquery for the category's browses that the kept ids do not cover. An
            // empty keep array covers none, so every browse of the category goes.
            string gone = "(SELECT " + key + " FROM " + table + " WHERE category_id = @categoryId AND NOT (" + key + " = ANY (@keep)))";
            // Child rows go first. The search group and parameter deletes both use gone, which
            // finds nothing once the browse rows are deleted, so the browse rows must be removed
            // last in this command.
            DataAccess.Execute(
                "DELETE FROM guided_browse_search_group WHERE guided_browse_type_id = @type AND guided_browse_id IN " + gone + "; " +
                "DELETE FROM content_parameter WHERE content_type_id = @contentType AND content_id IN " + gone + "; " +
                "DELETE FROM " + table + " WHERE category_id = @categoryId AND NOT (" + key + " = ANY (@keep))",
                new { categoryId, keep, type = (int)guidedBrowseType, contentType = (int)contentType });
        }

        /// <summary>
        /// Loads a browse's search groups for either kind of browse, filtering on the type as well
        /// as the id. The chosen options of each group are read by a separate query.
        /// </summary>
        private GuidedBrowseSearchGroupInformationCollection GetGuidedBrowseSearchGroupInformation(int guidedBrowseId, GuidedBrowseType guidedBrowseType)
        {
            GuidedBrowseSearchGroupInformationCollection groups = new GuidedBrowseSearchGroupInformationCollection();
            // list_type_id and navigation_level_id are stored as ints and cast back to ListType
            // and NavigationLevel. Groups come by sort_order, then id.
            groups.AddRange(DataAccess.Query(
                "SELECT guided_browse_search_group_id, guided_browse_id, guided_browse_type_id, search_group_id, search_group_name, description, prefix, suffix, " +
                "sort_order, include_all_options, list_type_id, navigation_level_id, enabled FROM guided_browse_search_group " +
                "WHERE guided_browse_id = @guidedBrowseId AND guided_browse_type_id = @type ORDER BY sort_order, guided_browse_search_group_id",
                new { guidedBrowseId, type = (int)guidedBrowseType },
                r => new GuidedBrowseSearchGroupInformation
                {
                    GuidedBrowseSearchGroup = new GuidedBrowseSearchGroup
                    {
                        Id = r.Get<int>("guided_browse_search_group_id"),
                        GuidedBrowseId = r.Get<int>("guided_browse_id"),
                        GuidedBrowseType = (GuidedBrowseType)r.Get<int>("guided_browse_type_id"),
                        SearchGroupId = r.Get<int>("search_group_id"),
                        Name = r.Get<string>("search_group_name"),
                        Description = r.Get<string>("description"),
                        Prefix = r.Get<string>("prefix"),
                        Suffix = r.Get<string>("suffix"),
                        SortOrder = r.Get<int>("sort_order"),
                        IncludeAllOptions = r.Get<bool>("include_all_options"),
                        ListType = (ListType)r.Get<int>("list_type_id"),
                        NavigationLevel = (NavigationLevel)r.Get<int>("navigation_level_id"),
                        Enabled = r.Get<bool>("enabled")
                    }
                }));
            foreach (GuidedBrowseSearchGroupInformation group in groups)
            {
                group.GuidedBrowseSearchGroupSearchOptions.AddRange(DataAccess.Query(
                    "SELECT guided_browse_search_group_search_option_id, guided_browse_search_group_id, search_option_id, sort_order, enabled " +
                    "FROM guided_browse_search_group_search_option WHERE guided_browse_search_group_id = @id ORDER BY sort_order",
                    new { id = group.GuidedBrowseSearchGroup.Id },
                    r => new GuidedBrowseSearchGroupSearchOption
                    {
                        Id = r.Get<int>("guided_browse_search_group_search_option_id"),
                        GuidedBrowseSearchGroupId = r.Get<int>("guided_browse_search_group_id"),
                        SearchOptionId = r.Get<int>("search_option_id"),
                        SortOrder = r.Get<int>("sort_order"),
                        Enabled = r.Get<bool>("enabled")
                    }));
            }

            return groups;
        }

        /// <summary>
        /// Makes a browse's search groups (and their chosen options) those of the list.
        /// </summary>
        private void SaveGuidedBrowseSearchGroups(int guidedBrowseId, GuidedBrowseType guidedBrowseType, GuidedBrowseSearchGroupInformationCollection searchGroups)
        {
            // Every search group of the browse is deleted and the list inserted again. Group ids
            // change on each save, and an empty list leaves the browse without search groups.
            DataAccess.Execute(
                "DELETE FROM guided_browse_search_group WHERE guided_browse_id = @guidedBrowseId AND guided_browse_type_id = @type",
                new { guidedBrowseId, type = (int)guidedBrowseType });
            foreach (GuidedBrowseSearchGroupInformation information in searchGroups)
            {
                GuidedBrowseSearchGroup group = information.GuidedBrowseSearchGroup;
                // The browse id and type are forced onto each group, so the stored rows belong to
                // the browse being saved whatever the list carried.
                group.GuidedBrowseId = guidedBrowseId;
                group.GuidedBrowseType = guidedBrowseType;
                group.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO guided_browse_search_group (guided_browse_id, guided_browse_type_id, search_group_id, search_group_name, description, prefix, suffix, " +
                    "sort_order, include_all_options, list_type_id, navigation_level_id, enabled) VALUES (@GuidedBrowseId, @Type, @SearchGroupId, @Name, " +
                    "@Description, @Prefix, @Suffix, @SortOrder, @IncludeAllOptions, @ListType, @NavigationLevel, @Enabled) RETURNING guided_browse_search_group_id",
                    new
                    {
                        group.GuidedBrowseId,
                        Type = (int)guidedBrowseType,
                        group.SearchGroupId,
                        group.Name,
                        group.Description,
                        group.Prefix,
                        group.Suffix,
                        group.SortOrder,
                        group.IncludeAllOptions,
                        ListType = (int)group.ListType,
                        NavigationLevel = (int)group.NavigationLevel,
                        group.Enabled
                    });
                // Chosen options are inserted under the group's new key from RETURNING, and each
                // option object gets its own new id back.
                foreach (GuidedBrowseSearchGroupSearchOption option in information.GuidedBrowseSearchGroupSearchOptions)
                {
                    option.GuidedBrowseSearchGroupId = group.Id;
                    option.Id = (int)DataAccess.ExecuteScalar(
                        "INSERT INTO guided_browse_search_group_search_option (guided_browse_search_group_id, search_option_id, sort_order, enabled) " +
                        "VALUES (@GuidedBrowseSearchGroupId, @SearchOptionId, @SortOrder, @Enabled) RETURNING guided_browse_search_group_search_option_id",
                        new { option.GuidedBrowseSearchGroupId, option.SearchOptionId, option.SortOrder, option.Enabled });
                }
            }
        }

        /// <summary>
        /// An unpaged helper: TotalCount equals the number of rows returned, so callers can read
        /// paged and unpaged collections alike.
        /// </summary>
        private static SearchGroupCollection SearchGroups(string sql, object args)
        {
            SearchGroupCollection groups = new SearchGroupCollection();
            groups.AddRange(DataAccess.Query(sql, args, ReadSearchGroup));
            groups.TotalCount = groups.Count;
            return groups;
        }

        /// <summary>
        /// The same pattern for options: TotalCount is the row count because no paging applies.
        /// </summary>
        private static SearchOptionCollection SearchOptions(string sql, object args)
        {
            SearchOptionCollection options = new SearchOptionCollection();
            options.AddRange(DataAccess.Query(sql, args, ReadSearchOption));
            options.TotalCount = options.Count;
            return options;
        }

        /// <summary>
        /// Unlike the search group and option helpers, this one does not set TotalCount.
        /// </summary>
        private static FixedGuidedBrowseCollection FixedGuidedBrowses(string sql, object args)
        {
            FixedGuidedBrowseCollection browses = new FixedGuidedBrowseCollection();
            browses.AddRange(DataAccess.Query(sql, args, ReadFixedGuidedBrowse));
            return browses;
        }

        /// <summary>
        /// Maps one row by column name, so the SELECT must include each column read here.
        /// parent_search_group_id is read as int?, so a group without a parent gets null.
        /// </summary>
        private static SearchGroup ReadSearchGroup(IDataRecord record)
        {
            return new SearchGroup
            {
                Id = record.Get<int>("search_group_id"),
                SiteId = record.Get<int>("site_id"),
                Name = record.Get<string>("search_group_name"),
                Description = record.Get<string>("description"),
                PrefixText = record.Get<string>("prefix_text"),
                SuffixText = record.Get<string>("suffix_text"),
                AddOptionsAutomatically = record.Get<bool>("add_options_automatically"),
                SearchEnabled = record.Get<bool>("search_enabled"),
                Locked = record.Get<bool>("locked"),
                ParentSearchGroupId = record.Get<int?>("parent_search_group_id"),
                Enabled = record.Get<bool>("enabled")
            };
        }

        /// <summary>
        /// Maps one search_option row by column name. Every query built on SearchOptionColumns
        /// supplies these five columns.
        /// </summary>
        private static SearchOption ReadSearchOption(IDataRecord record)
        {
            return new SearchOption
            {
                Id = record.Get<int>("search_option_id"),
                SearchGroupId = record.Get<int>("search_group_id"),
                Name = record.Get<string>("search_option_name"),
                SortOrder = record.Get<int>("sort_order"),
                Enabled = record.Get<bool>("enabled")
            };
        }

        /// <summary>
        /// segment_size is read as int?, so a browse with no segment size keeps null rather than 0.
        /// </summary>
        private static FixedGuidedBrowse ReadFixedGuidedBrowse(IDataRecord record)
        {
            return new FixedGuidedBrowse
            {
                Id = record.Get<int>("fixed_guided_browse_id"),
                CategoryId = record.Get<int>("category_id"),
                Name = record.Get<string>("fixed_guided_browse_name"),
                Prefix = record.Get<string>("prefix"),
                Suffix = record.Get<string>("suffix"),
                NamingRule = record.Get<string>("naming_rule"),
                SecondaryNamingRule = record.Get<string>("secondary_naming_rule"),
                ModuleTitleRule = record.Get<string>("module_title_rule"),
                SegmentSize = record.Get<int?>("segment_size"),
                IsDynamic = record.Get<bool>("is_dynamic"),
                IncludeInSitemap = record.Get<bool>("include_in_sitemap"),
                BuildOptionList = record.Get<bool>("build_option_list"),
                ExcludePrimaryOptions = record.Get<bool>("exclude_primary_options"),
                Prebuilt = record.Get<bool>("prebuilt"),
                HasImage = record.Get<bool>("has_image"),
                Enabled = record.Get<bool>("enabled")
            };
        }

        #endregion

        #region Pickers

        /// <summary>
        /// The search groups of the category (category_search_group), by name.
        /// </summary>
        public SearchGroupCollection GetSearchGroupsByCategoryId(int categoryId)
        {
            // IN on the category_search_group subquery yields each group once. The result is
            // sorted by name, not by the category's search_sort_order.
            return SearchGroups(
                SearchGroupColumns + " WHERE search_group_id IN (SELECT search_group_id FROM category_search_group WHERE category_id = @categoryId) ORDER BY search_group_name",
                new { categoryId });
        }

        /// <summary>
        /// The rows start (1-based; 0 is 1) to end of the options of the site's groups whose name holds the name; TotalCount is the
        /// count of all matches.
        /// </summary>
        public SearchOptionCollection GetSearchOptionsBySiteIdWithPaging(int siteId, string name, int start, int end)
        {
            SearchOptionCollection options = new SearchOptionCollection();
            int total;
            // The subquery limits the result to groups of the site. A start below 1 counts as 1
            // for both offset and count: start 0 and end 10 give offset 0 and count 10, rows 1 to
            // 10. The window count again returns the number of all matches with the page.
            options.AddRange(DataAccess.QueryPage(
                SearchOptionColumns.Replace(" FROM ", ", count(*) OVER () AS total_count FROM ") +
                " WHERE search_group_id IN (SELECT search_group_id FROM search_group WHERE site_id = @siteId) " +
                "AND search_option_name ILIKE '%' || @name || '%' ORDER BY search_group_id, sort_order, search_option_name OFFSET @offset LIMIT @count",
                new { siteId, name = name ?? string.Empty, offset = Math.Max(start - 1, 0), count = end - Math.Max(start, 1) + 1 },
                ReadSearchOption,
                out total));
            options.TotalCount = total;
            return options;
        }

        #endregion

        #region Product uploads

        /// <summary>
        /// The search groups of any of the categories, each once, by name.
        /// </summary>
        public SearchGroupCollection GetSearchGroupsByCategoryIdsList(int[] categoryIds)
        {
            // The categories are sent as one array. A group used by several of them comes back
            // once, and an empty array matches nothing.
            return SearchGroups(
                SearchGroupColumns + " WHERE search_group_id IN (SELECT search_group_id FROM category_search_group WHERE category_id = ANY (@categoryIds)) ORDER BY search_group_name",
                new { categoryIds });
        }

        #endregion
    }
}
