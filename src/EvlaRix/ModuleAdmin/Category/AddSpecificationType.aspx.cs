using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Admin.Web;
using System.Linq;
using System.Globalization;

namespace EvlaRix.ModuleAdmin.Category
{
    public partial class AddSpecificationType : DialogBase
    {
        /// <summary>
        /// One service instance per page object, and so one per request.
        /// </summary>
        private ProductService _productService = ServiceFactory.CreateService<ProductService>();

        /// <summary>
        /// Gets the spec type index.
        /// </summary>
        /// <value>The spec type id.</value>
        public int SpecificationInformationCollectionIndex
        {
            // When colIndx is missing or not an integer the index is 0, which OnLoad and OnSave
            // treat as editing the first entry. Only an explicit negative value, such as -1,
            // selects the create path.
            get
            {
                int specificationInformationCollectionIndex = 0;
                int colIndx;

                if (int.TryParse(Request.QueryString["colIndx"], out colIndx))
                {
                    specificationInformationCollectionIndex = colIndx;
                }

                return specificationInformationCollectionIndex;
            }
        }

        /// <summary>
        /// Raises the <see cref="E:System.Web.UI.Control.Load"/> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs"/> object that contains the event data.</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The form is filled only on the first request, so values the user posted are not
            // overwritten on postback.
            if (!Page.IsPostBack)
            {
                // The list items must exist before SetSpecificationTypeValues assigns
                // SelectedValue, because that value has to match an item already in the list.
                LoadSpecificationTypes();

                if (SpecificationInformationCollectionIndex >= 0)
                {
                    SetSpecificationTypeValues();
                }
            }
        }

        /// <summary>
        /// Sets the spec type values.
        /// </summary>
        private void SetSpecificationTypeValues()
        {
            // With an empty list nothing is preselected and the controls keep their defaults.
            if (CategoryInfoModel.Specifications.Count > 0)
            {
                SpecificationInformation information = CategoryInfoModel.Specifications[SpecificationInformationCollectionIndex];

                if (information != null)
                {
                    // This matches the invariant-culture Id strings that LoadSpecificationTypes
                    // uses as item values.
                    ddlSpecType.SelectedValue = information.CategorySpecificationType.SpecificationTypeId.ToString(CultureInfo.InvariantCulture);
                    txtSortOrder.Text = information.CategorySpecificationType.SortOrder.ToString(CultureInfo.InvariantCulture);
                    chkEnableSpecificationType.Checked = information.CategorySpecificationType.Enabled;
                    chkShowInMatrix.Checked = information.CategorySpecificationType.ShowInMatrix;
                    txtDisplayName.Text = information.CategorySpecificationType.DisplayName;
                    columnWidth.Text = information.CategorySpecificationType.CssWidth.ToString(CultureInfo.InvariantCulture);
                    chkShowInHorizontalMatrix.Checked = information.CategorySpecificationType.ShowInHorizontalMatrix;
                }

                txtSpecificationLength.Text = information.CategorySpecificationType.SpecDisplayLength.ToString(CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Loads the spec types.
        /// </summary>
        private void LoadSpecificationTypes()
        {
            // Each item shows the SpecType text and carries the Id in invariant culture.
            // AddSpecificationTypeToCollection parses that value back.
            VerticalPlatform.Core.Data.Collections.SpecificationTypeCollection specificationTypesCollection = _productService.GetSpecificationTypeBySiteId(AdminContext.Current.Site.Id);

            foreach (VerticalPlatform.Core.Data.Entities.SpecificationType specificationType in specificationTypesCollection)
            {
                ddlSpecType.Items.Add(new ListItem(specificationType.SpecType, specificationType.Id.ToString(CultureInfo.InvariantCulture)));
            }
        }

        /// <summary>
        /// Handles the <see cref="E:OnSave"/> event.
        /// </summary>
        public override void OnSave()
        {
            SpecificationInformation specificationInformation = null;
            // On create this stays 0, so entries whose category spec type Id is 0 are left out of
            // the display-name check.
            var editingCategorySpecTypeId = 0;

            if (SpecificationInformationCollectionIndex >= 0)
            {
                // This is an edit, so we should exclude this category spec type (we are editing) for the display name check.
                editingCategorySpecTypeId = CategoryInfoModel.Specifications[SpecificationInformationCollectionIndex].CategorySpecificationType.Id;
            }

            // The display name is checked first and the duplicate type second. Each failure
            // returns before the model is changed.
            int specificationId;

            // Validate the fields.
            if (int.TryParse(ddlSpecType.SelectedValue, out specificationId))
            {
                // Check if this new Display Name is not already in use by checking that the model does not contain another spec with this display name.
                if (!string.IsNullOrWhiteSpace(txtDisplayName.Text) && CategoryInfoModel.Specifications.Any(item => string.Equals(item.CategorySpecificationType.DisplayName, txtDisplayName.Text, StringComparison.InvariantCultureIgnoreCase) && item.CategorySpecificationType.Id != editingCategorySpecTypeId))
                {
                    OnDialogEvent(this, DialogEventResult.Exception, "Specification display name must be unique within the category.");
                    return;
                }

                // Check if this is a new Specification Type or an edit.
                if (SpecificationInformationCollectionIndex < 0)
                {
                    /////////////////////////////////
                    // Perform a Create operation. //
                    /////////////////////////////////

                    // Check if this specification type has already been added to this category.
                    if (GetCategorySpecificationTypeInformation(specificationId) != null)
                    {
                        // This specification type has already been added, raise an warning/error.
                        OnDialogEvent(this, DialogEventResult.Exception, "Selected specification type already exists.");
                        return;
                    }

                    // Create a new spec type.
                    specificationInformation = new SpecificationInformation();
                    // Both Ids start at their defaults. AddSpecificationTypeToCollection fills the
                    // SpecificationType Id, and the CategorySpecificationType Id stays 0.
                    specificationInformation.SpecificationType = new VerticalPlatform.Core.Data.Entities.SpecificationType();
                    specificationInformation.CategorySpecificationType = new CategorySpecificationType();

                    // The entry is added before its fields are set.
                    // AddSpecificationTypeToCollection then fills this same object in place.
                    CategoryInfoModel.Specifications.Add(specificationInformation);
                }
                else
                {
                    /////////////////////////////////
                    // Perform an Edit operation. //
                    /////////////////////////////////

                    int oldSpecificationId = CategoryInfoModel.Specifications[SpecificationInformationCollectionIndex].SpecificationType.Id;

                    // If the new specification ID is not equal to the old specification id (we are changing the spec type of an existing spec value) 
                    // we check to see if this new specification type has already been added to this category.
                    if (oldSpecificationId != specificationId && GetCategorySpecificationTypeInformation(specificationId) != null)
                    {
                        // This specification type has already been added, raise an warning/error.
                        OnDialogEvent(this, DialogEventResult.Exception, "Selected specification type already exists.");
                        return;
                    }

                    // The entry is found by its old type Id, not by the index, and the first match
                    // wins. Changes go straight into the model's object.
                    specificationInformation = GetCategorySpecificationTypeInformation(oldSpecificationId);

                    // If we moved from one spec type to another, we rest the entity's ID as all its associated spec values will be removed.
                    if (oldSpecificationId != specificationId)
                    {
                        specificationInformation.CategorySpecificationType.Id = 0;
                    }
                }
            }
            else
            {
                OnDialogEvent(this, DialogEventResult.Exception, "Please select a specification type.");
                return;
            }

            // Only reached once every check has passed.
            AddSpecificationTypeToCollection(specificationInformation);

            OnDialogEvent(this, DialogEventResult.Success, "Added specification type to list successfully.", true);
        }

        /// <summary>
        /// Gets the spec type information.
        /// </summary>
        /// <param name="specificationTypeId">The specification type id.</param>
        /// <returns></returns>
        private SpecificationInformation GetCategorySpecificationTypeInformation(int specificationTypeId)
        {
            // This is a linear scan that returns the first entry with a matching SpecificationType
            // Id, or null if there is none.
            foreach (SpecificationInformation specInformation in CategoryInfoModel.Specifications)
            {
                if (specInformation.SpecificationType.Id == specificationTypeId)
                {
                    return specInformation;
                }
            }

            return null;
        }

        /// <summary>
        /// Adds the new spec type to the collection.
        /// </summary>
        public void AddSpecificationTypeToCollection(SpecificationInformation specificationInformation)
        {
            // The selected value must be an integer, or int.Parse throws. OnSave checks this
            // before calling.
            specificationInformation.SpecificationType.Id = int.Parse(ddlSpecType.SelectedValue, CultureInfo.InvariantCulture);
            specificationInformation.SpecificationType.SpecType = ddlSpecType.SelectedItem.Text;
            specificationInformation.CategorySpecificationType.Enabled = chkEnableSpecificationType.Checked;
            int sortOrder = 0;
            // Blank or whitespace-only text means the entry is placed after the current highest
            // sort order. Any other non-integer text makes int.Parse throw a FormatException.
            if (!string.IsNullOrEmpty(txtSortOrder.Text.Trim()))
            {
                sortOrder = int.Parse(txtSortOrder.Text, CultureInfo.InvariantCulture);
            }
            else
            {
                // For example, existing sort orders 3, 7 and 5 give 8.
                sortOrder = GetNextSortOrder();
            }

            specificationInformation.CategorySpecificationType.SortOrder = sortOrder;
            specificationInformation.CategorySpecificationType.ShowInMatrix = chkShowInMatrix.Checked;
            specificationInformation.CategorySpecificationType.SpecificationTypeId = int.Parse(ddlSpecType.SelectedValue, CultureInfo.InvariantCulture);
            specificationInformation.CategorySpecificationType.DisplayName = txtDisplayName.Text;

            if (!string.IsNullOrEmpty(txtSpecificationLength.Text))
            {
                int specDisplayLength;
                // A failed parse leaves 0, so text that is not a number is stored the same way as
                // blank text.
                int.TryParse(txtSpecificationLength.Text.Trim(), out specDisplayLength);
                specificationInformation.CategorySpecificationType.SpecDisplayLength = specDisplayLength;
            }
            else
            {
                specificationInformation.CategorySpecificationType.SpecDisplayLength = 0;
            }

            double width = 0.0;

            // This parses with the current culture. If parsing fails, CssWidth keeps its previous
            // value on edit and its default on create.
            if(double.TryParse(columnWidth.Text, out width))
            {
                specificationInformation.CategorySpecificationType.CssWidth = width;
            }
            specificationInformation.CategorySpecificationType.ShowInHorizontalMatrix = chkShowInHorizontalMatrix.Checked;
        }

        /// <summary>
        /// Gets the next sort order.
        /// </summary>
        /// <returns></returns>
        private int GetNextSortOrder()
        {
            // Starting from 0 means an empty list, or a list with only non-positive sort orders,
            // gives 1.
            int sortOrder = 0;

            foreach (SpecificationInformation specInfo in CategoryInfoModel.Specifications)
            {
                if (specInfo.CategorySpecificationType.SortOrder > sortOrder)
                {
                    sortOrder = specInfo.CategorySpecificationType.SortOrder;
                }
            }

            // If the maximum is int.MaxValue, the unchecked addition wraps to int.MinValue.
            return (sortOrder + 1);
        }

        /// <summary>
        /// Gets a value indicating whether to refresh the parent window upon closing this window.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if refresh parent is to be forced; otherwise, <c>false</c>.
        /// </value>
        public override bool RefreshParentOnClose
        {
            get
            {
                // Always true, so the parent list shows the added or edited entry.
                return true;
            }
        }

        /// <summary>
        /// Gets the title of this dialog window.
        /// </summary>
        public override string Title
        {
            get
            {
                return "Add/Edit Category Specification Type";
            }
        }
    }
}
