/*
 * Shows and edits the category-level specifications of a product in a grid. LoadSpecification
 * fetches the specification types for the product's categories, overlays the values already held
 * in ProductTabInformationModel.CurrentSpecificationInformation, and binds the result.
 * RowDataBound then fills each row and locks rows that already have a value. The add button copies
 * row input back into that shared collection, updating existing entries and appending new ones,
 * while the row commands unlock a row or remove an entry. The grid is rebuilt in OnInit on every
 * request and again after a successful add or removal, so the handlers always work on freshly
 * built rows.
 */
using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.UI.WebControls;

using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;

using EvlaRix.Helpers;
using System.Linq;

namespace EvlaRix.ModuleAdmin.Product
{
    public partial class CategorySpecification : ControlBase
    {
        /// <summary>
        /// One service instance per control instance, used to fetch specification types, build
        /// display-option values and delete stored specifications.
        /// </summary>
        private readonly ProductService _productService = ServiceFactory.CreateService<ProductService>();


        /// <summary>
        /// Get current specification information.
        /// </summary>
        private SpecificationInformationCollection CurrentSpecificationInformation
        {
            // The Add and Remove calls below go through this property to
            // ProductTabInformationModel.CurrentSpecificationInformation.
            get { return ProductTabInformationModel.CurrentSpecificationInformation; }
        }



        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // Binding here on every request, postbacks included, recreates the grid rows before
            // the click and row-command handlers read their controls.
            LoadSpecification();
        }

        /// <summary>
        /// Validate specification.
        /// </summary>
        private static bool ValidateSpecification(string validateString, string regularExpressions)
        {
            // Returns true only when a non-empty pattern is given and it matches the value. An
            // empty or null pattern, or one that Regex rejects with ArgumentException (which is
            // logged), yields false. Example: the pattern ^\d+$ gives true for "42" and false for
            // "4a".
            bool result = false;
            try
            {
                if (!string.IsNullOrEmpty(regularExpressions))
                {
                    Regex regex = new Regex(regularExpressions);
                    result = regex.IsMatch(validateString);
                }
            }
            catch (ArgumentException ex)
            {
                Log.Error(ex);
                Log.Information("Invalid reguler expression.");
            }

            return result;
        }

        /// <summary>
        /// Load product related specification.
        /// </summary>
        private void LoadSpecification()
        {
            // Stays empty unless the request carries a prid query value and the model holds
            // product categories; in that case an empty array is passed to
            // GetSpecificationInformation.
            var categoryIdList = new System.Collections.Generic.List<int>();
            if (!string.IsNullOrEmpty(Request.QueryString["prid"]))
            {
                var productCategoryInformationList = ProductTabInformationModel.ProductCategoryInformationList;
                if (productCategoryInformationList != null && productCategoryInformationList.Count > 0)
                {                    
                    foreach (var item in productCategoryInformationList)
                    {
                        categoryIdList.Add(item.Category.Id);
                    }
                }
            }

            var specificationInformationCollection = _productService.GetSpecificationInformation(categoryIdList.ToArray());

            // Overlays stored values. For each entry in the shared collection, the first fetched
            // item with the same SpecificationType.Id gets a fresh Specification copying Id,
            // value, Enabled and DisplayOptions. The break stops at that first match, and fetched
            // items with no match are left as returned.
            foreach (var fetchSpecificationInformation in CurrentSpecificationInformation)
            {
                foreach (var specificationInformation in specificationInformationCollection)
                {
                    if (fetchSpecificationInformation.SpecificationType.Id == specificationInformation.SpecificationType.Id)
                    {
                        var specification = new Specification();
                        specificationInformation.Specification = specification;
                        specificationInformation.Specification.Id = fetchSpecificationInformation.Specification.Id;
                        specificationInformation.Specification.SpecificationValue = fetchSpecificationInformation.Specification.SpecificationValue;
                        specificationInformation.Specification.Enabled = fetchSpecificationInformation.Specification.Enabled;
                        specificationInformation.Specification.DisplayOptions =
                            fetchSpecificationInformation.Specification.DisplayOptions;
                        break;
                    }
                }
            }

            // Binding raises RowDataBound once per item, which fills and locks the row controls.
            gvCategoryRelatedSpecification.DataSource = specificationInformationCollection;
            gvCategoryRelatedSpecification.DataBind();
        }

        /// <summary>
        /// Event raised when add category related specification.
        /// </summary>
        protected void btnAddCategoryRelatedSpecification_Click(object sender, EventArgs e)
        {
            // Collects the type names of rows that end in the error branch; any text here turns
            // the outcome into the failure message.
            StringBuilder invalidSpecification = new StringBuilder();
            foreach (GridViewRow gvRow in gvCategoryRelatedSpecification.Rows)
            {
                HiddenField hdnSpecificationId = gvRow.FindControl("hdnCategorySpecificationId") as HiddenField;

                // A stored specification id (non-empty and not "0") marks a row that is already in
                // the shared collection; other rows are candidates for new entries.
                if (!string.IsNullOrEmpty(hdnSpecificationId.Value) && hdnSpecificationId.Value != "0")
                {
                    // First throws InvalidOperationException when no entry in the shared
                    // collection has this id, and Convert.ToInt32 throws FormatException for a
                    // non-numeric hidden value.
                    SpecificationInformation currentSpecification = CurrentSpecificationInformation.First(s => s.Specification.Id == Convert.ToInt32(hdnSpecificationId.Value, CultureInfo.InvariantCulture));
                    TextBox txtSpecificationValue = gvRow.FindControl("txtSpecificationValue") as TextBox;
                    // ValidateSpecification returns false for an empty ValidationExpression, so
                    // such a type takes this branch, and the row's trimmed text, Enabled flag and
                    // display options overwrite the entry.
                    if (!ValidateSpecification(txtSpecificationValue.Text.Trim(), currentSpecification.SpecificationType.ValidationExpression))
                    {
                        currentSpecification.Specification.SpecificationValue = StringHelper.FixHtmlTagErrors(txtSpecificationValue.Text.Trim());
                        CheckBox chkEnabled = gvRow.FindControl("chkEnabled") as CheckBox;
                        currentSpecification.Specification.Enabled = chkEnabled.Checked;
                        CheckBox chkShowInVerticalMatrix = gvRow.FindControl("chkShowInVerticalMatrix") as CheckBox;
                        CheckBox chkShowInComparePage = gvRow.FindControl("chkShowInComparePage") as CheckBox;
                        CheckBox chkShowInProductDetail = gvRow.FindControl("chkShowInProductDetail") as CheckBox;
                        // Combines the three checkbox states into one DisplayOptions value; the
                        // fourth argument is false in every call in this control.
                        currentSpecification.Specification.DisplayOptions = _productService.GetSpecificationDisplayOptions(chkShowInVerticalMatrix.Checked,
                            chkShowInComparePage.Checked, chkShowInProductDetail.Checked, false);
                    }
                    else
                    {
                        invalidSpecification.AppendFormat("Invalied Specification {0} ", currentSpecification.SpecificationType.SpecType);
                    }
                }
                else
                {
                    TextBox txtSpecificationValue = gvRow.FindControl("txtSpecificationValue") as TextBox;
                    // Rows without a stored id are added only when their text box is non-empty.
                    // The check uses the untrimmed text, so a value of spaces alone is added and
                    // is stored as an empty string after Trim.
                    if (!string.IsNullOrEmpty(txtSpecificationValue.Text))
                    {
                        // Builds a new entry whose Specification Id is left unset. Its type is
                        // rebuilt from the row's hidden type id and displayed name, and its
                        // ContentType is set to ContentType.Category.
                        SpecificationInformation currentSpecification = new SpecificationInformation();
                        Specification specification = new Specification();
                        currentSpecification.Specification = specification;
                        SpecificationType specificationType = new SpecificationType();
                        currentSpecification.SpecificationType = specificationType;

                        specification.SpecificationValue = StringHelper.FixHtmlTagErrors(txtSpecificationValue.Text.Trim());
                        var hdnSpecificationTypeId = gvRow.FindControl("hdnSpecificationTypeId") as HiddenField;
                        specification.SpecificationTypeId = Convert.ToInt32(hdnSpecificationTypeId.Value, CultureInfo.InvariantCulture);
                        specification.ContentType = ContentType.Category;
                        var chkEnabled = gvRow.FindControl("chkEnabled") as CheckBox;
                        specification.Enabled = chkEnabled.Checked;
                        CheckBox chkShowInVerticalMatrix = gvRow.FindControl("chkShowInVerticalMatrix") as CheckBox;
                        CheckBox chkShowInComparePage = gvRow.FindControl("chkShowInComparePage") as CheckBox;
                        CheckBox chkShowInProductDetail = gvRow.FindControl("chkShowInProductDetail") as CheckBox;

                        specification.DisplayOptions = _productService.GetSpecificationDisplayOptions(
                            chkShowInVerticalMatrix.Checked, chkShowInComparePage.Checked,
                            chkShowInProductDetail.Checked, false);

                        specificationType.Id = Convert.ToInt32(hdnSpecificationTypeId.Value, CultureInfo.InvariantCulture);
                        var ltSpecificationType = gvRow.FindControl("ltlSpecificationType") as Literal;
                        specificationType.SpecType = ltSpecificationType.Text;
                        // An empty expression here makes ValidateSpecification return false for
                        // this entry on later clicks.
                        specificationType.ValidationExpression = string.Empty;

                        // Appended to the shared collection, so the LoadSpecification call below
                        // shows it as a locked, filled row.
                        CurrentSpecificationInformation.Add(currentSpecification);
                    } 
                }         
            }

            // On success the grid is reloaded from the shared collection and the child product
            // search content is flagged as modified. On failure the grid is not rebuilt, but rows
            // handled before the error branch have already changed their shared entries.
            if (string.IsNullOrEmpty(invalidSpecification.ToString()))
            {
                NotifyHelper.SetMessage("Category related specification added successfully.", "ok");
                LoadSpecification();
                ProductTabInformationModel.ChildProductSearchContentModified = true;
            }
            else
            {
                NotifyHelper.SetMessage("Category related specification add failed.", "error");
            }
        }

        /// <summary>
        /// Event raised when change category related specification.
        /// </summary>
        protected void gvCategoryRelatedSpecification_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            // For this command, CommandArgument is the row index written by RowDataBound, and the
            // row's text box and checkboxes are unlocked for editing. The grid is not rebound
            // here, so the posted values stay in place for the add button.
            if (e.CommandName == "editSpecification")
            {
                var txtSpecificationValue = gvCategoryRelatedSpecification.Rows[Convert.ToInt32(e.CommandArgument, CultureInfo.InvariantCulture)].FindControl("txtSpecificationValue") as TextBox;
                var chkEnabled = gvCategoryRelatedSpecification.Rows[Convert.ToInt32(e.CommandArgument, CultureInfo.InvariantCulture)].FindControl("chkEnabled") as CheckBox;
                var chkShowInProductDetail = gvCategoryRelatedSpecification.Rows[Convert.ToInt32(e.CommandArgument, CultureInfo.InvariantCulture)].FindControl("chkShowInProductDetail") as CheckBox;
                var chkShowInComparePage = gvCategoryRelatedSpecification.Rows[Convert.ToInt32(e.CommandArgument, CultureInfo.InvariantCulture)].FindControl("chkShowInComparePage") as CheckBox;
                var chkShowInVerticalMatrix = gvCategoryRelatedSpecification.Rows[Convert.ToInt32(e.CommandArgument, CultureInfo.InvariantCulture)].FindControl("chkShowInVerticalMatrix") as CheckBox;
                txtSpecificationValue.Enabled = true;
                txtSpecificationValue.CssClass = string.Empty;
                chkEnabled.Enabled = true;
                chkShowInProductDetail.Enabled = true;
                chkShowInComparePage.Enabled = true;
                chkShowInVerticalMatrix.Enabled = true;

                ProductTabInformationModel.ChildProductSearchContentModified = true;
            }
            else if (e.CommandName == "RemoveSpecification")
            {
                // Here CommandArgument is read as a specification id. Only positive ids are
                // deleted through the service; entries with id 0 exist only in the shared
                // collection and are just removed from it.
                var specificationId = Convert.ToInt32(e.CommandArgument, CultureInfo.InvariantCulture);
                if (specificationId > 0)
                {
                    _productService.DeleteSpecification(specificationId);                    
                }

                // FirstOrDefault yields null when no entry has this id; the grid is then reloaded
                // so the row reflects the shared collection.
                SpecificationInformation specificationInformation = CurrentSpecificationInformation.FirstOrDefault(s => s.Specification.Id == Convert.ToInt32(e.CommandArgument, CultureInfo.InvariantCulture));
                CurrentSpecificationInformation.Remove(specificationInformation);
                ProductTabInformationModel.ChildProductSearchContentModified = true;
                LoadSpecification();
            }
        }

        /// <summary>
        /// Event raised when specification binding to control.
        /// </summary>
        protected void gvCategoryRelatedSpecification_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Header, footer and pager rows are skipped, since only data rows carry a
            // SpecificationInformation item.
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                var specificationInformation = (SpecificationInformation)e.Row.DataItem;
                if (specificationInformation != null)
                {
                    if (specificationInformation.SpecificationType != null)
                    {
                        var ltlSpecificationTypeId = e.Row.FindControl("ltlSpecificationTypeId") as Literal;
                        ltlSpecificationTypeId.Text = specificationInformation.SpecificationType.Id.ToString(CultureInfo.InvariantCulture);
                        var ltSpecificationType = e.Row.FindControl("ltlSpecificationType") as Literal;
                        ltSpecificationType.Text = specificationInformation.SpecificationType.SpecType;
                        var hdnSpecificationTypeId = e.Row.FindControl("hdnSpecificationTypeId") as HiddenField;
                        hdnSpecificationTypeId.Value = specificationInformation.SpecificationType.Id.ToString(CultureInfo.InvariantCulture);
                    }

                    var lbtnEditSpecification = e.Row.FindControl("lbtnEditSpecification") as LinkButton;
                    // The edit command reads this row index back to locate the row's controls.
                    lbtnEditSpecification.CommandArgument = e.Row.RowIndex.ToString(CultureInfo.InvariantCulture);

                    // Rows with a Specification are shown filled and read-only until the edit
                    // command unlocks them. Rows without one keep their text box editable and
                    // their edit link disabled.
                    if (specificationInformation.Specification != null)
                    {
                        var txtSpecificationValue = e.Row.FindControl("txtSpecificationValue") as TextBox;
                        txtSpecificationValue.Text = specificationInformation.Specification.SpecificationValue;
                        txtSpecificationValue.Enabled = false;
                        txtSpecificationValue.CssClass = "dissabled";

                        var hdnCategorySpecificationId = e.Row.FindControl("hdnCategorySpecificationId") as HiddenField;
                        hdnCategorySpecificationId.Value = specificationInformation.Specification.Id.ToString(CultureInfo.InvariantCulture);
                        var chkEnabled = e.Row.FindControl("chkEnabled") as CheckBox;
                        chkEnabled.Checked = specificationInformation.Specification.Enabled;
                        chkEnabled.Enabled = false;

                        var chkShowInVerticalMatrix = e.Row.FindControl("chkShowInVerticalMatrix") as CheckBox;
                        var chkShowInComparePage = e.Row.FindControl("chkShowInComparePage") as CheckBox;
                        var chkShowInProductDetail = e.Row.FindControl("chkShowInProductDetail") as CheckBox;

                        // DisplayOptions is a bit mask, and each box is checked when its flag bit
                        // is set. For example, a value holding ShowInVerticalMatrix and
                        // ShowInProductDetail checks those two boxes, and this code does not touch
                        // the compare-page box.
                        if ((specificationInformation.Specification.DisplayOptions & (int)DisplayOptions.ShowInVerticalMatrix) == (int)DisplayOptions.ShowInVerticalMatrix)
                            chkShowInVerticalMatrix.Checked = true;

                        if ((specificationInformation.Specification.DisplayOptions & (int)DisplayOptions.ShowInProductComparePage) == (int)DisplayOptions.ShowInProductComparePage)
                            chkShowInComparePage.Checked = true;

                        if ((specificationInformation.Specification.DisplayOptions & (int)DisplayOptions.ShowInProductDetail) == (int)DisplayOptions.ShowInProductDetail)
                            chkShowInProductDetail.Checked = true;

                        chkShowInProductDetail.Enabled = false;
                        chkShowInVerticalMatrix.Enabled = false;
                        chkShowInComparePage.Enabled = false;
                    }
                    else
                    {
                        lbtnEditSpecification.Enabled = false;
                    }
                }
            }
        }
    }
}
