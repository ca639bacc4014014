/*
 * Lists the current admin site's trunk categories in gvListItems when CallpopupWindow fires. On
 * btnNewSpec_Click it collects the rows whose checkbox was posted as checked and shows them in
 * gvNewSpecs. That second step reads ids and names back from the grid's cell text, so it depends
 * on the column layout of the first binding: id, then name, then the checkbox.
 */
namespace EvlaRix.ModuleAdmin
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using VerticalPlatform.Admin.Web;
    using System.Globalization;
    using VerticalPlatform.Core.Services;
    using VerticalPlatform.Core.Data.Entities;

    public partial class PopupWindow : System.Web.UI.Page
    {
        CategoryService _categoryService = ServiceFactory.CreateService<CategoryService>();

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
            }
        }

        protected void CallpopupWindow(object sender, EventArgs e)
        {
            VerticalPlatform.Core.Data.Collections.CategoryCollection categoryCollection = this._categoryService.GetTrunkCategoriesBySiteId(AdminContext.Current.Site.Id);
            gvListItems.DataSource = categoryCollection;
            gvListItems.DataBind();
        }

        protected void lbtnpopup_Click(object sender, EventArgs e)
        {
        }

        protected void btnNewSpec_Click(object sender, EventArgs e)
        {
            List<VerticalPlatform.Core.Data.Entities.Category> _selectedCategories = new List<VerticalPlatform.Core.Data.Entities.Category>();
            foreach (GridViewRow row in gvListItems.Rows)
            {
                // int.Parse throws when the cell text is not an integer, so the first column must
                // hold the category id.
                int _itemId = int.Parse(row.Cells[0].Text,CultureInfo.InvariantCulture);
                string _itemName = row.Cells[1].Text.ToString();

                CheckBox _chkbxItem = row.Cells[2].FindControl("chkGetItem") as CheckBox;

                if (_chkbxItem != null)
                {
                    // The value is read from the posted form by the checkbox's UniqueID. A checked
                    // HTML checkbox posts "on" by default, and an unchecked one posts nothing,
                    // which gives null here.
                    string _chkstatus = Request[_chkbxItem.UniqueID];
                    bool _chkItem = false;

                    if (null != _chkstatus)
                    {
                        if (_chkstatus.Contains("on"))
                        {
                            _chkItem = true;
                        }
                    }
                    if (true == _chkItem)
                    {
                        // Rows whose id is -1 are left out even when they are checked.
                        if (_itemId != -1)
                        {
                            VerticalPlatform.Core.Data.Entities.Category category = new VerticalPlatform.Core.Data.Entities.Category();
                            category.Id = _itemId;
                            category.Name = _itemName;
                            _selectedCategories.Add(category);
                        }
                    }
                }
            }

            gvNewSpecs.DataSource = _selectedCategories;
            gvNewSpecs.DataBind();

        }
    }
}
