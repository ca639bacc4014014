/*
 * Lets an admin pick a search group, filter and page through that group's search options, and
 * attach chosen options to the product being edited. The group dropdown is filled only on the
 * first request. After that, every group change, filter, reset, page click or add command reloads
 * the grid through LoadSearchOptions, which reads the pager's current page and the name filter. An
 * add command passes through ValidateSearchOption and then AddSearchOptionToProduct, which appends
 * to the ProductSearchOptions collection held by ProductTabInformationModel and also brings in
 * missing parent options. Row binding checks the same collection to disable the add link for
 * options the product already has.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;

namespace EvlaRix.ModuleAdmin.Product
{
    public class AddSearchOptions : DialogBase
    {
        protected DropDownList ddlOptionGroup;
        protected TextBox txtOptionName;
        protected Button btnApply;
        protected Button btnRestFilter;
        protected GridView gvSearchOptionList;
        protected Pager pagerOption;

        /// <summary>
        /// One service instance serves every lookup on this page: groups by site, paged options,
        /// single options and groups, and child-to-parent option links.
        /// </summary>
        private VerticalPlatform.Core.Services.SearchCategoryService _searchCategoryService = ServiceFactory.CreateService<SearchCategoryService>();

        #region Properties

        private VerticalPlatform.Core.Data.Entities.Product Product
        {
            get
            {
                return ProductTabInformationModel.Product;
            }
        }

        /// <summary>
        /// Both the duplicate check and the add path read this shared collection, so an option
        /// added here shows as already added once the grid is rebound.
        /// </summary>
        private VerticalPlatform.Core.Data.Collections.ProductSearchOptionCollection ProductSearchOptions
        {
            get
            {
                return ProductTabInformationModel.ProductTabInformation.SearchOptions;
            }
        }

        private int PageIndex
        {
            get
            {
                // Falls back to 1 when view state has no value or holds an empty string.
                int pageIndex = 1;

                if (ViewState["PageIndex"] != null && !string.IsNullOrEmpty(ViewState["PageIndex"].ToString()))
                {
                    pageIndex = Convert.ToInt32(ViewState["PageIndex"], CultureInfo.InvariantCulture);
                }

                return pageIndex;
            }
            set
            {
                ViewState["PageIndex"] = value;
            }
        }

        public override string Title
        {
            get
            {
                return "Add Search Options";
            }
        }

        public override DialogButtons Buttons
        {
            get
            {
                return DialogButtons.Save;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// This runs on every load, postbacks included, so the pager's page size stays equal to the
        /// size LoadSearchOptions uses for its range.
        /// </summary>
        private void IntializePager()
        {
            pagerOption.RecordsPerPage = Configuration.GetDefaultPageSize();
        }

        protected override void OnLoad(EventArgs e)
        {

            IntializePager();

            // On postbacks the dropdown keeps its items and selection, so groups are loaded only
            // once.
            if (!IsPostBack)
            {
                LoadSearchGroups();
            }
        }

        private void LoadSearchGroups()
        {
            var options = _searchCategoryService.GetSearchGroupsBySiteId(Product.SiteId);

            if (options.Count > 0)
            {
                // The placeholder value -1 can never load options, because LoadSearchOptions only
                // accepts ids greater than zero.
                ddlOptionGroup.Items.Add(new ListItem("-Select-", "-1"));

                //to avoid duplicate entries
                var collection = options.OrderBy(s => s.Name);
                foreach (var option in collection)
                {
                    // If the service returns the same id more than once, only the first entry in
                    // name order is kept.
                    if (ddlOptionGroup.Items.FindByValue(option.Id.ToString(CultureInfo.InvariantCulture)) == null)
                        ddlOptionGroup.Items.Add(new ListItem(Server.HtmlDecode(option.Name), option.Id.ToString(CultureInfo.InvariantCulture)));
                }
            }

            //If no search group is available to add
            if (ddlOptionGroup.Items.Count == 0)
            {
                // The item count is zero only when the service returned no groups, since the
                // placeholder is added whenever at least one group exists.
                ddlOptionGroup.Enabled = false;
            }
        }

        private void LoadSearchOptions()
        {
            int searchGroupId = 0;
            // When the placeholder is selected or the value does not parse, the grid is not
            // rebound at all.
            if (Int32.TryParse(ddlOptionGroup.SelectedValue, out searchGroupId) && searchGroupId > 0)
            {
                // get from configuration file
                int pageSize = Configuration.GetDefaultPageSize();

                // The service receives a 1-based inclusive range; for example, page 3 with a page
                // size of 20 gives start 41 and end 60.
                int startIndex = (pagerOption.CurrentPageNumber - 1) * pageSize + 1;
                int endIndex = startIndex + pageSize - 1;

                string searchOptionName = txtOptionName.Text.Trim();

                var searchOptions = _searchCategoryService.GetSearchOptionsBySearchGroupIdWithPaging(searchGroupId, searchOptionName, startIndex, endIndex);

                gvSearchOptionList.DataSource = searchOptions;
                gvSearchOptionList.DataBind();

                // The pager is rebuilt only when the service reports a total count.
                if (searchOptions.TotalCount.HasValue)
                {
                    pagerOption.TotalRecords = searchOptions.TotalCount.Value;
                    pagerOption.CreatePager();
                }
            }
        }

        /// <summary>
        /// Returns true only if at least one parent option was newly added. Every new entry is
        /// enabled and takes the Locked flag of the child option's group. Only the links returned
        /// for this child are walked; parents of those parents are not looked up here.
        /// </summary>
        private bool AddSearchOptionToProduct(int optionId)
        {
            // add selected option to product
            var option = _searchCategoryService.GetSearchOption(optionId);
            var group = _searchCategoryService.GetSearchGroup(option.SearchGroupId);

            var optionToAdd = new ProductSearchOption();
            optionToAdd.ProductId = this.Product.Id;
            optionToAdd.SearchOptionId = optionId;
            optionToAdd.Enabled = true;
            optionToAdd.Locked = group.Locked;

            ProductSearchOptions.Add(optionToAdd);

            // add parent option if does not exist
            var searchOption = _searchCategoryService.GetSearchOptionToSearchOptionsByChildOptionId(optionId);

            var parentOptionAdded = false;

            foreach (var optionToOption in searchOption)
            {
                // A parent the product already has, including one added earlier in this loop, is
                // skipped.
                optionToAdd = ProductSearchOptions.FirstOrDefault(a => a.ProductId == this.Product.Id && a.SearchOptionId == optionToOption.ParentSearchOptionId);

                if (optionToAdd == null)
                {
                    optionToAdd = new ProductSearchOption();
                    optionToAdd.ProductId = this.Product.Id;
                    optionToAdd.SearchOptionId = optionToOption.ParentSearchOptionId;
                    optionToAdd.Enabled = true;
                    optionToAdd.Locked = group.Locked;

                    ProductSearchOptions.Add(optionToAdd);

                    parentOptionAdded = true;
                }
            }

            return parentOptionAdded;
        }

        /// <summary>
        /// Returns false when the product already has an entry for this option id, and true
        /// otherwise.
        /// </summary>
        private bool ValidateSearchOption(int optionId)
        {
            // validate search option if already added
            var optionToAdd = ProductSearchOptions.FirstOrDefault(a => a.ProductId == this.Product.Id && a.SearchOptionId == optionId);

            if (optionToAdd != null)
            {
                return false;
            }

            return true;
        }

        public override void OnSave()
        {
            // Saving only raises the success event; any additions have already been placed in the
            // shared collection.
            OnDialogEvent(this, DialogEventResult.Success, string.Empty, true);
        }

        #endregion

        #region Control Events

        protected void gvSearchOptionList_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // DataItem is not a SearchOption for header and footer rows, so those rows are
            // skipped.
            var option = e.Row.DataItem as SearchOption;

            if (option != null)
            {
                var lblId = e.Row.FindControl("lblId") as Label;
                if (lblId != null)
                {
                    lblId.Text = option.Id.ToString(CultureInfo.CurrentCulture);
                }

                var lblName = e.Row.FindControl("lblName") as Label;

                if (lblName != null)
                {
                    // Long names are cut down; for example, a 35-character name becomes its first
                    // 30 characters plus "...", 33 characters in all.
                    if (option.Name.Length > 30)
                    {
                        lblName.Text = option.Name.Substring(0, 30) + "...";
                    }
                    else
                    {
                        lblName.Text = option.Name;
                    }
                }

                var chkEnabled = e.Row.FindControl("chkEnabled") as CheckBox;

                if (chkEnabled != null)
                {
                    chkEnabled.Checked = option.Enabled;
                }

                var linkButton = e.Row.FindControl("lbtnAdd") as LinkButton;

                if (linkButton != null)
                {
                    // An option the product already has gets a disabled link and no
                    // CommandArgument.
                    if (ValidateSearchOption(option.Id))
                    {
                        linkButton.CommandArgument = option.Id.ToString(CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        linkButton.Enabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// Handles the add link. The option is checked and added, a message is set, and the grid is
        /// rebound so the new option appears with its link disabled.
        /// </summary>
        protected void gvSearchOptionList_RowCommand(object sender, CommandEventArgs e)
        {
            if (e.CommandName == "AddOption")
            {
                var optionId = e.CommandArgument.ToString();

                var id = 0;
                var msg = string.Empty;
                var msgType = "ok";

                // This branch covers a CommandArgument that is not a number, such as an empty
                // argument.
                if (Int32.TryParse(optionId, out id))
                {
                    // The check runs again at command time because the rendered grid may no longer
                    // match the collection.
                    if (ValidateSearchOption(id))
                    {
                        // The message depends only on whether any parent options were added along
                        // with the chosen one.
                        if (AddSearchOptionToProduct(id))
                        {
                            msg = "Added selected search option and its parent search options.";
                        }
                        else
                        {
                            msg = "The search option added to the product.";
                        }
                    }
                    else
                    {
                        msg = "The search option is already added to the product.";
                        msgType = "error";
                    }
                }
                else
                {
                    msg = "The selected search group does not have any options.";
                    msgType = "error";
                }

                // display message
                NotifyHelper.SetMessage(msg, msgType);

                // reload search options from selected group
                LoadSearchOptions();
            }
        }

        protected void ddlOptionGroup_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A new group starts with no name filter and on the first page, so an old filter
            // cannot hide its options.
            txtOptionName.Text = string.Empty;

            pagerOption.ResetCurrentPage();

            LoadSearchOptions();
        }

        protected void pagerOption_PageIndexClick()
        {
            LoadSearchOptions();
        }

        /// <summary>
        /// The filter text is kept, but paging goes back to the first page because the filtered
        /// result may have fewer pages.
        /// </summary>
        protected void btnApplyFilter_Click(object sender, EventArgs e)
        {
            pagerOption.ResetCurrentPage();

            LoadSearchOptions();
        }

        protected void btnRestFilter_Click(object sender, EventArgs e)
        {
            // Clearing the text before reloading means the grid shows all options of the selected
            // group, starting from the first page.
            txtOptionName.Text = string.Empty;

            pagerOption.ResetCurrentPage();

            LoadSearchOptions();
        }

        #endregion
    }
}
