/*
 * Dialog that creates or edits a subhome, which ties one category of the current site to a display
 * order. On first load the form is reset with a suggested next order and, when the query string
 * carries shid, filled from the stored subhome; later postbacks only rebuild the title. Validate
 * rejects a category or order already used by another subhome of the site. OnSave builds a fresh
 * entity from the form fields, passes it to the category service and raises a Saved dialog event
 * with a summary message.
 */
using System;
using System.Globalization;
using System.Text;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;

namespace EvlaRix.ModuleAdmin.SubHome
{
    public partial class AddEditSubHome : DialogBase
    {
        /// <summary>
        /// Holds the subhome read by LoadSubHome. It starts as an empty entity and becomes null
        /// when the lookup finds nothing.
        /// </summary>
        private VerticalPlatform.Core.Data.Entities.SubHome _subHome = new VerticalPlatform.Core.Data.Entities.SubHome();

        private CategoryService _categoryService = ServiceFactory.CreateService<CategoryService>();

        private string _title;

        public override string Title
        {
            get { return _title; }
        }

        /// <summary>
        /// Parses shid from the query string on each read. A missing or non-integer value leaves
        /// the backing field unchanged, which is 0 unless an earlier read stored an id. OnSave uses
        /// this as the entity Id, and Validate uses it to skip the subhome being edited.
        /// </summary>
        private int SubHomeId
        {
            get
            {
                string subHomeId = Request.QueryString["shid"];

                int id = 0;
                if (!string.IsNullOrEmpty(subHomeId) && int.TryParse(subHomeId, out id))
                {
                    _subHomeId = id;
                }

                return _subHomeId;
            }
        }

        private int _subHomeId;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Set as an HTML attribute on every request so the browser keeps the category name
            // read-only. The saved category comes from hdnCategoryId, not from this text.
            txtCategoryName.Attributes["ReadOnly"] = "true";

            if (!this.Page.IsPostBack)
            {
                // Reset runs first so that add mode gets its defaults. For an edit, LoadSubHome
                // then overwrites them, including the suggested order.
                ResetSubHomeDetails();

                if (!string.IsNullOrEmpty(Request.QueryString["shid"]))
                {
                    LoadSubHome();
                    if (_subHome != null)
                        _title = string.Format(CultureInfo.CurrentCulture, "{0} {1} {2}", "Edit", _subHome.DisplayName, "Subhome");
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(Request.QueryString["shid"]))
                {
                    _title = string.Format(CultureInfo.CurrentCulture, "{0} {1} {2}", "Edit", _subHome.DisplayName, "Subhome");
                }
                else
                {
                    _title = "Add Subhome";
                }
            }
        }

        /// <summary>
        /// Returns one more than the highest SubHomeOrder on the site. It returns 1 when the site
        /// has no subhomes or when every order is 0 or below. For example, orders 2, 5 and 3 give
        /// 6.
        /// </summary>
        private int GetNextSortOrder()
        {
            var subHomeList = _categoryService.GetSubHomesBySiteId(AdminContext.Current.Site.Id);

            int output = 0;
            int outer = 0;

            if (subHomeList.Count != 0)
            {
                foreach (var subHome in subHomeList)
                {
                    if (output < subHome.SubHomeOrder)
                    {
                        output = subHome.SubHomeOrder;
                    }
                }
            }

            outer = output + 1;

            return outer;
        }

        private void LoadSubHome()
        {
            _subHome = _categoryService.GetSubHomebyId(SubHomeId);

            if (_subHome != null)
            {
                VerticalPlatform.Core.Data.Entities.Category category = _categoryService.GetById(_subHome.CategoryId);

                // The name is filled in only if the category still exists. The hidden id is set
                // from the subhome either way.
                if (category != null)
                    txtCategoryName.Text = category.Name;

                txtSubHomeTitle.Text = _subHome.Name.ToString(CultureInfo.CurrentCulture);
                txtSubHomeName.Text = _subHome.DisplayName.ToString(CultureInfo.CurrentCulture);
                hdnCategoryId.Value = _subHome.CategoryId.ToString(CultureInfo.CurrentCulture);
                txtOrder.Text = _subHome.SubHomeOrder.ToString(CultureInfo.CurrentCulture);
                chkSubHomeEnabled.Checked = _subHome.Enabled;
            }
        }


        private void ResetSubHomeDetails()
        {
            txtSubHomeTitle.Text = string.Empty;
            txtSubHomeName.Text = string.Empty;
            txtCategoryName.Text = string.Empty;
            hdnCategoryId.Value = string.Empty;
            chkSubHomeEnabled.Checked = true;
            _title = "Add Subhome";
            txtOrder.Text = GetNextSortOrder().ToString(CultureInfo.InvariantCulture);
            // The order is shown but disabled, so the user cannot type a different value.
            txtOrder.Enabled = false;
        }

        public override void OnSave()
        {
            VerticalPlatform.Core.Data.Entities.SubHome subHome = new VerticalPlatform.Core.Data.Entities.SubHome();
            subHome.Id = SubHomeId;
            subHome.Name = txtSubHomeTitle.Text.Trim();
            subHome.DisplayName = txtSubHomeName.Text.Trim();
            // Convert.ToInt32 throws on an empty or non-numeric value, so a category id and a
            // numeric order must be present before saving.
            subHome.CategoryId = Convert.ToInt32(hdnCategoryId.Value.Trim(), CultureInfo.InvariantCulture);
            subHome.SubHomeOrder = Convert.ToInt32(txtOrder.Text.Trim(), CultureInfo.InvariantCulture);
            subHome.SiteId = AdminContext.Current.Site.Id;
            subHome.Enabled = chkSubHomeEnabled.Checked;

            _categoryService.SaveSubHome(subHome);
            string message = "Category '" + txtCategoryName.Text + "' associated to Subhome '" + txtSubHomeTitle.Text + "'.";

            OnDialogEvent(this, DialogEventResult.Saved, message, true);
        }

        public override bool Validate()
        {
            bool valid = true;
            bool categoryValid = true;
            bool orderValid = true;

            StringBuilder strBuilder = new StringBuilder();

            var subHomeList = _categoryService.GetSubHomesBySiteId(AdminContext.Current.Site.Id);

            foreach (var subHome in subHomeList)
            {
                // Every other subhome on the site is checked for the same category id and the same
                // order; the one being edited is skipped by Id. Both checks compare strings, with
                // the stored number formatted in invariant culture.
                if (SubHomeId != subHome.Id && hdnCategoryId.Value == subHome.CategoryId.ToString(CultureInfo.InvariantCulture))
                {
                    strBuilder.Append("Category already associated to a subhome. ");
                    categoryValid = false;
                }

                if (SubHomeId != subHome.Id && txtOrder.Text == subHome.SubHomeOrder.ToString(CultureInfo.InvariantCulture))
                {
                    strBuilder.Append("Display order already assigned to a subhome. ");
                    orderValid = false;
                }

                // Stops scanning once both kinds of conflict are found. Until then, a message is
                // appended for each matching subhome.
                if (!categoryValid && !orderValid)
                {
                    break;
                }
            }

            // Any conflict raises a single Error dialog event carrying all collected messages and
            // returns false.
            if (!categoryValid || !orderValid)
            {
                valid = false;
                OnDialogEvent(this, DialogEventResult.Error, strBuilder.ToString());
            }

            return valid;
        }
    }
}
