/*
 * Edits a category's quick-links HTML in a dialog, working on the in-memory category model rather
 * than on stored data. On the first request the current value is copied into the text box. On save
 * the text is passed through StringHelper.FixHtmlTagErrors, written back to the box and stored in
 * the model's quick-links parameter.
 */
using System;
using System.Linq;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Data.Entities.Parameters;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Core.Data.CompositeEntities;
namespace EvlaRix.ModuleAdmin.Category
{
    public class CategoryQuickLinks : DialogBase
    {
        protected TextBox categoryQuickLinksHtmlTextBox;

        /// <summary>
        /// Found once when the control is created. SingleOrDefault yields null when the category
        /// has no quick-links parameter and throws if it has more than one.
        /// </summary>
        private CategoryParameter _categoryQuickLinksParameter = CategoryInfoModel.Parameters.SingleOrDefault(x => x.ParameterType == ParameterType.CategoryQuickLinks);
        public string CategoryQuickLinksHtml
        {
            get
            {
                if (_categoryQuickLinksParameter != null)
                {
                    return _categoryQuickLinksParameter.ParameterValue;
                }
                return string.Empty;
            }
            private set
            {
                // With no existing parameter, a new enabled one holding the value is added to
                // CategoryTabInfo.Parameters. The cached field stays null, so this instance's
                // getter still returns an empty string.
                if (_categoryQuickLinksParameter == null)
                {
                    CategoryInfoModel.CategoryTabInfo.Parameters.Add(new CategoryParameter()
                            {
                                ParameterType = ParameterType.CategoryQuickLinks,
                                ParameterValue = value,
                                Enabled = true
                            });
                }
                else
                {
                    _categoryQuickLinksParameter.ParameterValue = value;
                }
            } 
        }
        public override string Title
        {
            get
            {
                return "Category Quick Links Html";
            }
        }
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // Filled only on the first request so that text the user posted back is not
            // overwritten by the stored value.
            if (!IsPostBack)
            {
                SetControlData();
            }
        }
        private void SetControlData()
        {
            if (!string.IsNullOrWhiteSpace(CategoryQuickLinksHtml))
            {
                categoryQuickLinksHtmlTextBox.Text = CategoryQuickLinksHtml;
            }
        }
        public override void OnSave()
        {
            base.OnSave();
            // The corrected HTML is written back into the text box, so the user sees exactly what
            // gets stored.
            categoryQuickLinksHtmlTextBox.Text = StringHelper.FixHtmlTagErrors(categoryQuickLinksHtmlTextBox.Text);
            CategoryQuickLinksHtml = categoryQuickLinksHtmlTextBox.Text;
            OnDialogEvent(this, DialogEventResult.Success, "Category quick links html saved to session. Please save the category to persist the data.", true);
        }
    }
}
