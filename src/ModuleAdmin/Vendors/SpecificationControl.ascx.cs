/*
 * Lets an admin maintain the current vendor's specifications, which are held in the in-memory list
 * VendorInfoModel.SpecificationList; no code here saves that list. The grid is bound straight to
 * the list in OnInit and again after every change, so a grid row index always equals a list
 * position. Add, remove and update handlers rely on that match. RowDataBound turns each
 * specification's DisplayOptions bits into checkbox states and stamps each remove link with its
 * row index. The add path validates the entered type id and value first, and the edit path toggles
 * EditIndex and writes edited values back into the list.
 */
using System;
using VerticalPlatform.Admin.Web.UI;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;

namespace EvlaRix.ModuleAdmin.Vendors
{
    public class SpecificationControl : ControlBase
    {
        protected TextBox txtSpecificationType;
        protected TextBox txtSpecificationTypeId;
        protected RequiredFieldValidator rfvSpecificationTypeId;
        protected TextBox txtSpecification;
        protected RequiredFieldValidator rfvSpecification;
        protected Literal ltlDisplayOptions;
        protected CheckBox chkShowInVerticalMatrix;
        protected CheckBox chkShowInServiceDetail;
        protected CheckBox showInVendorDetailSpec;

        protected Button btnAddSpecification;
        protected GridView gvSpecification;

        /// <summary>
        /// Used to look up specification types by id (for row labels and validation) and to combine
        /// checkbox states into one DisplayOptions value.
        /// </summary>
        private ProductService _productService = ServiceFactory.CreateService<ProductService>();

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // Binding runs on every request, postbacks included, before the event handlers fire;
            // each handler that changes the list binds again afterwards so the grid shows the
            // change.
            SetControlData();
        }

        void SetControlData()
        {
            BindSpecificationData();
        }

        private void BindSpecificationData()
        {
            // The list itself is the data source, so row N shows list item N, which RowCommand and
            // RowUpdating depend on.
            gvSpecification.DataSource = VendorInfoModel.SpecificationList;
            gvSpecification.DataBind();
        }

        protected void gvSpecification_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Header, footer and pager rows carry no Specification, so the cast gives null and the
            // whole block is skipped.
            Specification specification = e.Row.DataItem as Specification;

            if (specification != null)
            {
                var lblSpecificationTypeName = e.Row.FindControl("lblSpecificationTypeName") as Label;
                if (lblSpecificationTypeName != null)
                {
                    // One service lookup per row resolves the type id to its display name.
                    SpecificationType specificationType = _productService.GetSpecificationType(specification.SpecificationTypeId);
                    lblSpecificationTypeName.Text = specificationType.SpecType;
                }

                var chkShowInVerticalMatrix = e.Row.FindControl("chkShowInVerticalMatrix") as CheckBox;
                // Each bit is tested on its own, e.g. DisplayOptions 0x05 gives 0x05 & 0x01 = 0x01
                // and 0x05 & 0x04 = 0x04, so the vertical matrix and service detail boxes are
                // checked, while 0x05 & 0x08 = 0 leaves vendor detail unchecked.
                if ((specification.DisplayOptions & 0x01) == 0x01)
                {
                    chkShowInVerticalMatrix.Checked = true;
                }

                var chkShowInServiceDetail = e.Row.FindControl("chkShowInServiceDetail") as CheckBox;
                if ((specification.DisplayOptions & 0x04) == 0x04)
                {
                    chkShowInServiceDetail.Checked = true;
                }

                var showInVendorDetail = e.Row.FindControl("showInVendorDetail") as CheckBox;
                if ((specification.DisplayOptions & 0x08) == 0x08)
                {
                    showInVendorDetail.Checked = true;
                }

                var lbtnRemove = e.Row.FindControl("lbtnRemove") as LinkButton;
                if (lbtnRemove != null)
                {
                    // The row index is written in invariant culture so RowCommand can parse it
                    // back into a list position.
                    lbtnRemove.CommandArgument = e.Row.RowIndex.ToString(CultureInfo.InvariantCulture);
                }
            }

        }

        protected void gvSpecification_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            if (e.CommandName == "RemoveSpecification")
            {
                // E.g. a CommandArgument of "2" removes the third specification in the list.
                int rowIndex = Convert.ToInt32(e.CommandArgument, CultureInfo.InvariantCulture);
                VendorInfoModel.SpecificationList.RemoveAt(rowIndex);
                // Rebinding drops the removed row and gives the remaining rows fresh index
                // arguments that match their new list positions.
                SetControlData();
            }
        }

        protected void btnAddSpecification_Click(object sender, EventArgs e)
        {
            // A failed check adds nothing; ValidateSpecification has already posted the warning.
            if (ValidateSpecification())
            {
                Specification specification = new Specification();
                specification.ContentType = ContentType.Vendor;
                // ValidateSpecification has already confirmed with TryParse that this text is an
                // integer naming an existing type.
                specification.SpecificationTypeId = int.Parse(txtSpecificationTypeId.Text.Trim(), CultureInfo.InvariantCulture);
                
                specification.Enabled = true;
                // The three checkbox states go into the service call in the same argument order as
                // RowUpdating uses.
                specification.DisplayOptions = _productService.GetSpecificationDisplayOptions(
                                                                                            chkShowInVerticalMatrix.Checked,
                                                                                            false, //dummy options cause lead type NA
                                                                                            chkShowInServiceDetail.Checked,
                                                                                            showInVendorDetailSpec.Checked);
                specification.SpecificationValue = txtSpecification.Text.Trim();

                // The specification is only appended to the in-memory model here.
                VendorInfoModel.SpecificationList.Add(specification);

                // The inputs are cleared so the next entry starts blank.
                txtSpecificationType.Text   = string.Empty;
                txtSpecificationTypeId.Text = string.Empty;
                txtSpecification.Text = string.Empty;

                SetControlData();
            }
        }

        /// <summary>
        /// Every check runs and its message is collected instead of stopping at the first failure,
        /// e.g. an empty value and an empty type id give two messages in one warning; the method
        /// returns true only when no check failed.
        /// </summary>
        private bool ValidateSpecification()
        {
            // Perforom Server Sdide Validation
            var messages = new StringBuilder();
            var flag = true;
            if (string.IsNullOrEmpty(txtSpecification.Text.Trim()))
            {
                flag = false;
                messages.Append("Please enter a specification. ");
            }

            if (string.IsNullOrEmpty(txtSpecificationTypeId.Text.Trim()))
            {
                flag = false;
                messages.Append("Please enter a specification type id. ");
            }
            else
            {
                int specificationTypeId;

                // The type id checks are nested: a missing id, then a non-numeric id, then an
                // unknown type, then a duplicate, and each runs only if the one before it passed.
                if (!int.TryParse(txtSpecificationTypeId.Text.Trim(), out specificationTypeId))
                {
                    flag = false;
                    messages.Append("Please enter a valid specification type id. ");
                }
                else
                {
                    SpecificationType specificationType = _productService.GetSpecificationType(specificationTypeId);
                    if (specificationType == null)
                    {
                        flag = false;
                        messages.Append("Please enter a valid specification type id.");
                    }
                    else
                    {
                        // make sure there are no existing records
                        Specification addedSpecification = VendorInfoModel.SpecificationList.FirstOrDefault(s => s.SpecificationTypeId == specificationType.Id);
                        // A vendor may hold only one specification per type, matched by type id.
                        if (addedSpecification != null)
                        {
                            flag = false;
                            messages.Append("Specification type already added to the vendor.");
                        }
                    }
                }
            }
            if (!flag)
            {
                NotifyHelper.SetMessage(messages.ToString(),"warning");
            }
            return flag;
        }

        protected void gvSpecification_RowEditing(object sender, GridViewEditEventArgs e)
        {
            // Setting EditIndex and then rebinding makes that row render its edit template.
            gvSpecification.EditIndex = e.NewEditIndex;
            BindSpecificationData();
        }

        protected void gvSpecification_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            // An EditIndex of -1 takes the grid out of edit mode without changing the list.
            gvSpecification.EditIndex = -1;
            BindSpecificationData();
        }

        protected void gvSpecification_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            // e.RowIndex serves both as the grid row and as the list position, which holds because
            // the grid is bound directly to the list.
            var row = gvSpecification.Rows[e.RowIndex];

            //Update the specification value
            var txtVendorSpecification = row.FindControl("txtVendorSpecification") as TextBox;
            if (txtVendorSpecification != null)
            {
                VendorInfoModel.SpecificationList[e.RowIndex].SpecificationValue =
                    txtVendorSpecification.Text.Trim();
            }

            //Update the specification display option
            var chkShowInVerticalMatrix = row.FindControl("chkShowInVerticalMatrix") as CheckBox;
            var chkShowInServiceDetail = row.FindControl("chkShowInServiceDetail") as CheckBox;
            var showInVendorDetail = row.FindControl("showInVendorDetail") as CheckBox;
            // Display options are replaced only when all three checkboxes are found in the row;
            // otherwise the previous value stays.
            if (chkShowInServiceDetail != null && chkShowInVerticalMatrix != null && showInVendorDetail != null)
            {
                VendorInfoModel.SpecificationList[e.RowIndex].DisplayOptions =
                    _productService.GetSpecificationDisplayOptions(chkShowInVerticalMatrix.Checked,
                                                                   false, //dummy option to make the bit set true;
                                                                   chkShowInServiceDetail.Checked,
                                                                   showInVendorDetail.Checked);
            }

            // The grid leaves edit mode and rebinds so the updated values show.
            gvSpecification.EditIndex = -1;
            BindSpecificationData();
        }
    }
}
