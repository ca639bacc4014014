/*
 * Dialog for creating or editing a page type, which links one of the current site's pages to a
 * page category and an enabled flag. On first load it fills the page list from the site's pages
 * and the category list with five fixed categories. When the request carries a ptid value, it then
 * loads that page type and preselects its page, category and enabled state. The id is kept in view
 * state, so later postbacks know whether they edit an existing record or create a new one.
 * Validate rejects a page that already has another page type in the chosen category, and OnSave
 * writes the selections back through the page service.
 */
using System;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;

namespace EvlaRix.Platform
{
    public class AddEditPageType : DialogBase
    {
        #region Members

        protected DropDownList ddlPageCategory;
        protected DropDownList ddlPage;
        protected CheckBox chkEnabled;

        private PageService _pageService = ServiceFactory.CreateService<PageService>();

        /// <summary>
        /// The id is kept in view state so it survives postbacks. A missing or empty entry reads as
        /// 0, which OnSave and Validate treat as a new page type.
        /// </summary>
        public int PageTypeId
        {
            get
            {
                if (ViewState["PageTypeId"] != null && !string.IsNullOrEmpty(ViewState["PageTypeId"].ToString()))
                    return Convert.ToInt32(ViewState["PageTypeId"].ToString(), System.Globalization.CultureInfo.InvariantCulture);
                else
                    return 0;

            }
            set { ViewState["PageTypeId"] = value; }
        }
        #endregion

        #region Events
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Both lists are bound only on the first request, because rebinding them on a postback
            // would reset the user's selections.
            if (!IsPostBack)
            {
                PageCollection pageCollection = _pageService.GetPagesBySiteId(AdminContext.Current.Site.Id);

                ddlPage.DataSource = pageCollection;
                ddlPage.DataTextField = "Name";
                ddlPage.DataValueField = "Id";
                ddlPage.DataBind();

                PopulatePageCategoryDropdown();

                // Without ptid the dialog opens in add mode, with PageTypeId left at 0. With
                // ptid=12, for example, PageTypeId becomes 12 and the controls are preset from
                // that record. This runs after both lists are filled so that the selected values
                // can match existing items.
                if (!string.IsNullOrEmpty(Request["ptid"]))
                {
                    PageTypeId = int.Parse(Request["ptid"], System.Globalization.CultureInfo.InvariantCulture);
                    VerticalPlatform.Core.Data.Entities.PageType pageType = (VerticalPlatform.Core.Data.Entities.PageType)_pageService.GetPageType(PageTypeId);
                    ddlPage.SelectedValue = pageType.PageId.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    // The category is selected by its integer value, which matches the item values
                    // written by PopulatePageCategoryDropdown.
                    ddlPageCategory.SelectedValue = ((int)pageType.PageCategory).ToString(System.Globalization.CultureInfo.InvariantCulture);
                    chkEnabled.Checked = pageType.Enabled;
                }
            }
        }

        public override string Title
        {
            get
            {
                return "Add/Edit Page Type";
            }
        }
        #endregion

        /// <summary>
        /// Each item value is the enum member's integer as an invariant string, and OnSave and
        /// Validate parse it back. Undefined shows its enum name, while the other categories show
        /// EnumHelper display names.
        /// </summary>
        private void PopulatePageCategoryDropdown()
        {
            ddlPageCategory.Items.Add(new ListItem(PageCategory.Undefined.ToString(), (Convert.ToInt32(PageCategory.Undefined).ToString(System.Globalization.CultureInfo.InvariantCulture))));
            ddlPageCategory.Items.Add(new ListItem(EnumHelper.GetPageCategoryName(PageCategory.Patient), (Convert.ToInt32(PageCategory.Patient).ToString(System.Globalization.CultureInfo.InvariantCulture))));
            ddlPageCategory.Items.Add(new ListItem(EnumHelper.GetPageCategoryName(PageCategory.Physician), Convert.ToInt32(PageCategory.Physician).ToString(System.Globalization.CultureInfo.InvariantCulture)));
            ddlPageCategory.Items.Add(new ListItem(EnumHelper.GetPageCategoryName(PageCategory.Global), Convert.ToInt32(PageCategory.Global).ToString(System.Globalization.CultureInfo.InvariantCulture)));
            ddlPageCategory.Items.Add(new ListItem(EnumHelper.GetPageCategoryName(PageCategory.SSO), (Convert.ToInt32(PageCategory.SSO).ToString(System.Globalization.CultureInfo.InvariantCulture))));
        }

        public override void OnSave()
        {
            base.OnSave();

            VerticalPlatform.Core.Data.Entities.PageType pageType;

            // An id of 0 means add mode, so a new entity is created. Otherwise the stored record
            // is loaded and its fields are overwritten.
            if (PageTypeId == 0)
            {
                pageType = new VerticalPlatform.Core.Data.Entities.PageType();
            }
            else
            {
                pageType = _pageService.GetPageType(PageTypeId);
            }

            pageType.PageId = int.Parse(ddlPage.SelectedValue, System.Globalization.CultureInfo.InvariantCulture);
            pageType.PageCategory = (PageCategory)int.Parse(ddlPageCategory.SelectedValue, System.Globalization.CultureInfo.InvariantCulture);
            pageType.Enabled = chkEnabled.Checked;
            // The site is taken from the current admin context, not from the loaded record.
            pageType.SiteId = AdminContext.Current.Site.Id;

            _pageService.SavePageType(pageType);

            // Reports success to the dialog host once SavePageType has returned.
            OnDialogEvent(this, DialogEventResult.Ok, "Page type saved successfully.", true);
        }

        public override bool Validate()
        {
            bool valid = base.Validate();

            // The duplicate check runs only if the base checks pass. It fetches the site's page
            // types in the selected category and looks for one with the same page but a different
            // id, so saving the record being edited is not a conflict. For example, when editing
            // id 12 for page 5, record 12 itself is ignored, but validation fails if record 9 also
            // maps page 5.
            if (valid)
            {
                PageTypeCollection pageTypes = _pageService.GetPageTypes(AdminContext.Current.Site.Id, int.Parse(ddlPageCategory.SelectedValue, System.Globalization.CultureInfo.InvariantCulture));
                int pageId = int.Parse(ddlPage.SelectedValue, System.Globalization.CultureInfo.InvariantCulture);
                VerticalPlatform.Core.Data.Entities.PageType pageType = pageTypes.SingleOrDefault(p => p.PageId == pageId && p.Id != PageTypeId);

                if (pageType != null)
                {
                    valid = false;
                    OnDialogEvent(this, DialogEventResult.Error, "Page type association is already exists.");
                }
            }

            return valid;
        }
    }
}
