/*
 * A dialog that edits the sort order of one category branch, the link from catid to the sub
 * category sci. On first display the text box is filled from the so query value. On save, once the
 * page validators pass, the number is written to the branch through the category service and a
 * success result is raised for the dialog.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;
using System.Globalization;
using System.Web;
using System.Web.Security;
using System.Web.UI.HtmlControls;
using EvlaRix;
using EvlaRix.ModuleAdmin;

namespace EvlaRix.ModuleAdmin.Category
{
    public class CategoryToCategorySortOrder : DialogBase
    {
        private int categoryId;
        private int subCategoryId;

        private int _sortOrder = 0;
        private CategoryBranch link;
        private CategoryService _categoryService = ServiceFactory.CreateService<CategoryService>();

        protected TextBox sortOrder;
        protected CompareValidator sortOrderValidator;
        protected RequiredFieldValidator sortOrderNullValidator;

        public override string Title
        {
            get
            {
                return "Sort Order";
            }
        }
        public override string SaveButtonCaption
        {
            get
            {
                return "Save";
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The ids are read on every request, postbacks included, because OnSave runs on a
            // postback and needs them; Convert.ToInt32 gives 0 for a missing value and throws on
            // non-numeric text.
            categoryId = Convert.ToInt32(Request.QueryString["catid"], CultureInfo.InvariantCulture);
            subCategoryId = Convert.ToInt32(Request.QueryString["sci"], CultureInfo.InvariantCulture);
            // Filled only on first load, so a value the user typed is not overwritten on postback.
            if (!IsPostBack)
            {
                this.sortOrder.Text = Request.QueryString["so"];
            }
        }

        public override void OnSave()
        {
            base.OnSave();
            if (Validate())
            {
                // This relies on the validators having accepted the text; int.Parse uses the
                // current culture.
                _sortOrder = int.Parse(sortOrder.Text);
                link = _categoryService.GetCategoryBranch(categoryId, subCategoryId);
                link.SortOrder = _sortOrder;
                _categoryService.SaveCategoryBranch(link);
                OnDialogEvent(this, DialogEventResult.Success, "Sort order successfully saved", true);
            }
        }
        public override bool Validate()
        {
            bool valid = true;
            if (!Page.IsValid)
            {
                valid = false;
            }
            return valid;
        }
    }
}
