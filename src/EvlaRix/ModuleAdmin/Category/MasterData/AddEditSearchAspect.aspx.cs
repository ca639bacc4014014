/*
 * A dialog page that adds a new search aspect or edits an existing one in the in-memory
 * CategoryInfoModel.SearchAspects list, choosing the aspect by the "colIndx" query value. On the
 * first request, an existing aspect's name, prefix and suffix are copied into the text boxes.
 * OnSave validates the trimmed name, appends a new aspect when the index is negative, writes the
 * trimmed fields back, and raises an OK dialog event so the parent refreshes.
 */
using System;
using System.Linq;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Core.Data.Collections;
using EvlaRix.Helpers;
using VerticalPlatform.Core.Data.CompositeEntities;
using System.Text;

namespace EvlaRix.ModuleAdmin.Category
{
    public partial class AddEditSearchAspect : DialogBase
    {
        /// <summary>
        /// Returns the parsed "colIndx" value, or 0 when it is missing or not an integer, so a
        /// request without it edits the first aspect; only an explicit negative value such as -1
        /// selects add mode.
        /// </summary>
        public int GroupCollectionIndex
        {
            get
            {
                int groupIndex = 0;
                if (int.TryParse(Request.QueryString["colIndx"], out groupIndex))
                {
                    groupIndex = groupIndex;
                }
                return groupIndex;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (!Page.IsPostBack)
            {
                // A negative index means a new aspect, so there is nothing to prefill.
                if (GroupCollectionIndex >= 0)
                {
                    SetCategoryAspectValues();
                }
            }
        }

        private void SetCategoryAspectValues()
        {
            CategorySearchAspectInformation searchAspect = CategoryInfoModel.SearchAspects[GroupCollectionIndex];
            if (searchAspect != null)
            {
                txtName.Text = searchAspect.CategorySearchAspect.AspectName;
                txtPrefix.Text = searchAspect.CategorySearchAspect.PrefixText;
                txtSuffix.Text = searchAspect.CategorySearchAspect.SuffixText;
            }
        }

        public override void OnSave()
        {
            if (ValidateSearchAspect())
            {
                CategorySearchAspectInformation searchAspect = null;
                // The new aspect is appended before its fields are set; both branches then share
                // the same assignments below.
                if (GroupCollectionIndex < 0)
                {
                    searchAspect = new CategorySearchAspectInformation();
                    searchAspect.CategorySearchAspect = new CategorySearchAspect();

                    CategoryInfoModel.SearchAspects.Add(searchAspect);
                }
                else
                {
                    searchAspect = CategoryInfoModel.SearchAspects[GroupCollectionIndex];                    
                }
                searchAspect.CategorySearchAspect.AspectName = txtName.Text.Trim();
                searchAspect.CategorySearchAspect.PrefixText = txtPrefix.Text.Trim();
                searchAspect.CategorySearchAspect.SuffixText = txtSuffix.Text.Trim();

                OnDialogEvent(this, DialogEventResult.OK, "Search aspect added successfully.", true);
            }
        }

        private bool ValidateSearchAspect()
        {
            bool isValid = true;
            StringBuilder errors = new StringBuilder();

            string aspectName = txtName.Text.Trim();
            if (String.IsNullOrEmpty(aspectName))
            {
                isValid = false;
                errors.Append("Please enter search aspect name. ");
            }
            else
            {
                // The current aspect's own index is skipped, so saving an edit without renaming
                // passes. For example, with ["Size","Color"] and index 1, the name "Color" is
                // valid but "Size" is rejected. The string == comparison is case-sensitive, so
                // "size" would pass.
                for (int i = 0; i < CategoryInfoModel.SearchAspects.Count; i++)
                {
                    if (i != GroupCollectionIndex)
                    {
                        if (CategoryInfoModel.SearchAspects[i].CategorySearchAspect.AspectName == aspectName)
                        {
                            isValid = false;
                            errors.Append("Aspect with same name already exists. ");
                            break;
                        }
                    }
                }
            }

            // All collected messages are shown together through NotifyHelper as a single error.
            if (!isValid)
            {
                string messages = errors.ToString();
                NotifyHelper.SetMessage(messages, "error");
            }

            return isValid;
        }

        public override string Title
        {
            get { return "Add/Edit Category Search Aspects"; }
        }

        public override bool RefreshParentOnClose
        {
            get { return true; }
        }
    }
}
