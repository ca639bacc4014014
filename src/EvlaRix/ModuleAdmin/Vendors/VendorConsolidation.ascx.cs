/*
 * Lets an admin pick a source and a target vendor by typing their numeric ids, then either
 * re-parent the source under the target's parent or hand both to
 * ProductService.MoveVendorToVendor. Each text-changed handler looks the vendor up and rejects it
 * if it is missing or equals the other side. It then writes the vendor's name to the textbox, its
 * id to a hidden field and "Parent" or "Child" to a literal. SetButtonControls derives which
 * buttons are enabled from those literals and hidden fields. The button handlers reload both
 * vendors from the hidden fields, because the vendor fields live only for one request. Reset
 * clears all of that state.
 */
using System;
using System.Web.UI.WebControls;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using System.Globalization;
using VerticalPlatform.Admin.Web.UI;

namespace EvlaRix.ModuleAdmin.Vendors
{
    /// <summary>
    /// Vendor Consolidation
    /// </summary>
    public partial class VendorConsolidation : PageBase
    {
        /// <summary>
        /// Only valid within the current request; each postback handler reloads these from the
        /// hidden field ids before using them.
        /// </summary>
        private Vendor _sourceVendor;
        private Vendor _targetVendor;
        /// <summary>
        /// Set by AddSourceToTarget only when a re-parent was saved; btnAddAsChild_Click shows it
        /// and then clears it.
        /// </summary>
        private string _notifySuccessMessage;

        /// <summary>
        /// These strings are written into the type literals by GetVendorType and compared against
        /// that literal text in SetButtonControls, so changing one changes both behaviours.
        /// </summary>
        private const string ParentVendor = "Parent";
        private const string ChildVendor = "Child";
        /// <summary>
        /// Filled by PopulateVendors only when the source has no ParentVendorId; otherwise it stays
        /// null and is passed to MoveVendorToVendor as is.
        /// </summary>
        private VendorCollection _sourceChildVendorCollection;
        /// <summary>
        /// Comma-separated ids, source first; for example, source 12 with children 31 and 40 gives
        /// "12,31,40".
        /// </summary>
        private string _sourceChildVendorString;

        private ProductService _productService = ServiceFactory.CreateService<ProductService>();

        /// <summary>
        /// Reports this page to the base class as part of the Vendor admin area.
        /// </summary>
        protected override AdminSubsystem Subsystem
        {
            get
            {
                return AdminSubsystem.Vendor;
            }
        }
        /// <summary>
        /// Reports the page's operation to the base class as View.
        /// </summary>
        protected override AdminOperation Operation
        {
            get
            {
                return AdminOperation.View;
            }
        }

        /// <summary>
        /// Load contol.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
                      
            if (!IsPostBack)
            {
                // On first load both literals are empty, so SetButtonControls disables all three
                // buttons; the confirm handlers are attached only here and must stay on the
                // buttons across postbacks.
                string deleteMsg = "Are you sure you want to Move Source Vendor Contents to " +
                                   " Target Vendor and Disable the Source Vendor?";
                //control sattings...
                SetButtonControls();
                // Returning false from confirm cancels the submit, so btnMove_Click does not run
                // when the user declines.
                btnMove.Attributes.Add("onClick", "return confirm('" + deleteMsg + "');");
                btnAddAsChild.Attributes.Add("onClick", "return confirm('Are you sure you want to Add Source Vendor to Target Vendor as a Child?');");
            }
        }


        /// <summary>
        /// Event - Fired after the source text box value changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void txtSourceVendor_TextChanged(object sender, EventArgs e)
        {
            // The textbox must hold a numeric vendor id; after a successful pick it shows the
            // vendor's name, so editing it again fails parsing unless a new id is typed.
            if (!string.IsNullOrEmpty(txtSourceVendor.Text.Trim()))
            {
                int sourceVendorId = 0;
                if (int.TryParse(txtSourceVendor.Text.Trim(), out sourceVendorId))
                {
                    // A null result, such as for an unknown id, is rejected by
                    // ValidateSelectedVendor.
                    _sourceVendor = _productService.GetVendor(sourceVendorId);
                    // Passing the target's hidden field makes the check reject choosing the same
                    // vendor on both sides.
                    if (ValidateSelectedVendor(_sourceVendor, hdnTargetVendor))
                    {
                        txtSourceVendor.Text = _sourceVendor.Name;
                        hdnSourceVendor.Value = _sourceVendor.Id.ToString(CultureInfo.InvariantCulture);
                        // SetButtonControls reads this literal text ("Parent" or "Child") to
                        // decide which buttons to enable.
                        ltlSourceVendor.Text = GetVendorType(_sourceVendor);
                        ltlSourceVendorType.Text = "Vendor Type : ";
                        SetButtonControls();
                    }
                    else
                    {
                        // Every source field is cleared, so the following SetButtonControls call
                        // disables all buttons.
                        Helpers.NotifyHelper.SetMessage("Please select a different vendor.", "error");
                        txtSourceVendor.Text = string.Empty;
                        hdnSourceVendor.Value = string.Empty;
                        ltlSourceVendor.Text = string.Empty;
                        ltlSourceVendorType.Text = string.Empty;
                        SetButtonControls();
                    }
                }
                else
                {
                    // Non-numeric text leaves any previously chosen source id and type untouched;
                    // only a message is shown.
                    Helpers.NotifyHelper.SetMessage("Please select a valid vendor.", "error");
                }
            }
            else
            {
                Helpers.NotifyHelper.SetMessage("Please select a valid vendor.", "error");
            }
        }

        /// <summary>
        /// Validate selected source and target vendor...
        /// </summary>
        /// <param name="vendor"></param>
        /// <param name="hdnField"></param>
        /// <returns></returns>
        private static bool ValidateSelectedVendor(Vendor vendor, HiddenField hdnField)
        {
            // Fails for a null vendor or one whose Id equals the other side's hidden id; an empty
            // hidden field means the other side is not chosen yet, so any found vendor passes.
            // Example: hidden value "57" and vendor.Id 57 gives false.
            bool flag = true;
            if (vendor == null)
            {
                flag = false;
            }
            else if (!string.IsNullOrEmpty(hdnField.Value))
            {
                if (vendor.Id == Convert.ToInt32(hdnField.Value, CultureInfo.InvariantCulture))
                {
                    flag = false;
                }
            }
            return flag;
        }

        /// <summary>
        /// Event - Fired after the target text box value changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void txtTargetVendor_TextChanged(object sender, EventArgs e)
        {
            // Mirrors the source handler, but validates against hdnSourceVendor and fills the
            // target controls.
            if (!string.IsNullOrEmpty(txtTargetVendor.Text.Trim()))
            {
                int targetVendorId = 0;
                if (int.TryParse(txtTargetVendor.Text.Trim(), out targetVendorId))
                {
                    _targetVendor = _productService.GetVendor(targetVendorId);
                    if (ValidateSelectedVendor(_targetVendor, hdnSourceVendor))
                    {
                        txtTargetVendor.Text = _targetVendor.Name;
                        hdnTargetVendor.Value = _targetVendor.Id.ToString(CultureInfo.InvariantCulture);
                        ltlTargetVendor.Text = GetVendorType(_targetVendor);
                        ltlTargetVendorType.Text = "Vendor Type : ";
                        SetButtonControls();
                    }
                    else
                    {
                        Helpers.NotifyHelper.SetMessage("Please select a different vendor.", "error");
                        txtTargetVendor.Text = string.Empty;
                        hdnTargetVendor.Value = string.Empty;
                        ltlTargetVendor.Text = string.Empty;
                        ltlTargetVendorType.Text = string.Empty;
                        SetButtonControls();
                    }
                }
                else
                {
                    Helpers.NotifyHelper.SetMessage("Please select a valid vendor.", "error");
                }
            }
            else
            {
                Helpers.NotifyHelper.SetMessage("Please select a valid vendor.", "error");
            }
        }

        /// <summary>
        /// Add the source Vendor to the target vendor as a child..
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnAddAsChild_Click(object sender, EventArgs e)
        {
            // Both hidden fields hold ids here because this button is enabled only after both
            // sides were chosen; the vendors are fetched fresh rather than reused from the earlier
            // requests.
            _sourceVendor = _productService.GetVendor(Convert.ToInt32(hdnSourceVendor.Value, CultureInfo.InvariantCulture));
            _targetVendor = _productService.GetVendor(Convert.ToInt32(hdnTargetVendor.Value, CultureInfo.InvariantCulture));

            if (_sourceVendor != null && _targetVendor != null)
            {
                AddSourceToTarget(_sourceVendor, _targetVendor);
                // The message stays empty when AddSourceToTarget saved nothing (no valid target
                // parent), so no success note appears then.
                if (!string.IsNullOrEmpty(_notifySuccessMessage))
                {
                    Helpers.NotifyHelper.SetMessage(_notifySuccessMessage, "ok");
                    _notifySuccessMessage = string.Empty;
                }
                // Disabled after the attempt whether or not anything was saved.
                btnAddAsChild.Enabled = false;
            }
        }
        
        /// <summary>
        /// Event - Fired after click the move button.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnMove_Click(object sender, EventArgs e)
        {
            //populate source and target vendors
            PopulateVendors(Convert.ToInt32(hdnSourceVendor.Value, CultureInfo.InvariantCulture), Convert.ToInt32(hdnTargetVendor.Value, CultureInfo.InvariantCulture));

            // PopulateVendors set these fields and the child data; if either lookup returned null
            // nothing is moved, but both buttons are still disabled below.
            if (_sourceVendor != null && _targetVendor != null)
            {
                //move vendor and its contents to  another vendor..
                if (_productService.MoveVendorToVendor(_sourceVendor, _targetVendor, SiteId, _sourceChildVendorCollection, _sourceChildVendorString))
                {
                    Helpers.NotifyHelper.SetMessage("Source Vendor : <b>" + _sourceVendor.Name + "(" + _sourceVendor.Id.ToString(CultureInfo.InvariantCulture) + ")" + "</b> has been moved to the Target" +
                                                    " Vendor : <b>" + _targetVendor.Name + "(" + _targetVendor.Id.ToString(CultureInfo.InvariantCulture) + ")</b> successfully.", "ok");
                }
                else
                {
                    Helpers.NotifyHelper.SetMessage("Moving Source Vendor : <b>" + _sourceVendor.Name + "(" + _sourceVendor.Id.ToString(CultureInfo.InvariantCulture) + ")" + "</b> to the Target vendor : <b>" + _targetVendor.Name + "(" + _targetVendor.Id.ToString(CultureInfo.InvariantCulture) + ")</b> has been failed.", "error");
                }
            }
            // After any move attempt both actions stay off until the user picks vendors again or
            // resets.
            btnMove.Enabled = false;
            btnAddAsChild.Enabled = false;
        }
        
        /// <summary>
        /// Get Vendor Type..
        /// </summary>
        /// <param name="vendor"></param>
        /// <returns></returns>
        private static string GetVendorType(Vendor vendor)
        {
            // A vendor counts as a parent when ParentVendorId is null or 0; for example,
            // ParentVendorId 0 gives "Parent" and ParentVendorId 9 gives "Child".
            string strVendorType = ChildVendor;
            if (!vendor.ParentVendorId.HasValue || vendor.ParentVendorId == 0)
            {
                strVendorType = ParentVendor;
            }
            return strVendorType;
        }

        /// <summary>
        /// Control settings..
        /// </summary>
        private void SetButtonControls()
        {
            // Both literals must be filled, meaning both sides were picked and validated;
            // otherwise all three buttons are disabled.
            if (!string.IsNullOrEmpty(ltlSourceVendor.Text.Trim()) && !string.IsNullOrEmpty(ltlTargetVendor.Text.Trim()))
            {
                // Both branches give the same result: Move is enabled for either target type, and
                // Add As Child only when the target is a parent. Literal text other than the two
                // constants leaves the buttons as they were.
                if (ltlSourceVendor.Text == ParentVendor)
                {
                    switch (ltlTargetVendor.Text)
                    {
                        //case Same As A Target Vendor
                        case ParentVendor:
                            btnAddAsChild.Enabled = true;
                            btnMove.Enabled = true;
                            break;
                        case ChildVendor:
                            btnAddAsChild.Enabled = false;
                            btnMove.Enabled = true;
                            break;
                    }
                }
                else //if source is a child
                {
                    switch (ltlTargetVendor.Text)
                    {
                        //case Is A Target Vendor
                        case ParentVendor:
                            btnAddAsChild.Enabled = true;
                            btnMove.Enabled = true;
                            break;
                        case ChildVendor:
                            btnAddAsChild.Enabled = false;
                            btnMove.Enabled = true;
                            break;
                    }
                }
                btnReset.Enabled = true;
                // A second lookup is made so the direct parent-child relationships between the
                // pair can be checked.
                Vendor sourceVendor = _productService.GetVendor(Convert.ToInt32(hdnSourceVendor.Value, CultureInfo.InvariantCulture));
                Vendor targetVendor = _productService.GetVendor(Convert.ToInt32(hdnTargetVendor.Value, CultureInfo.InvariantCulture));

                // Example: source.ParentVendorId 8 and target.Id 8 means the source already sits
                // under the target, so Add As Child is turned off and only an info message shows.
                if ((sourceVendor != null && targetVendor != null) && (sourceVendor.ParentVendorId == targetVendor.Id))
                {
                    btnAddAsChild.Enabled = false;
                    Helpers.NotifyHelper.SetMessage("Source Vendor : <b>" + sourceVendor.Name + "(" + sourceVendor.Id.ToString(CultureInfo.InvariantCulture) + ")" + "</b>" +
                        " is a Child of Target Vendor : <b>" + targetVendor.Name + "(" + targetVendor.Id.ToString(CultureInfo.InvariantCulture) + ").", "info");
                }
                else if ((sourceVendor != null && targetVendor != null) && (targetVendor.ParentVendorId == sourceVendor.Id))
                {
                    // The target already sits under the source, so Move is turned off.
                    Helpers.NotifyHelper.SetMessage("Target Vendor : <b>" + targetVendor.Name + "(" + targetVendor.Id.ToString(CultureInfo.InvariantCulture) + ")" + "</b>" +
                       " is a Child of Source Vendor : <b>" + sourceVendor.Name + "(" + sourceVendor.Id.ToString(CultureInfo.InvariantCulture) + ").", "error");
                    btnMove.Enabled = false;
                }
            }
            else
            {
                // Runs whenever either side is unset, including after Reset.
                btnAddAsChild.Enabled = false;
                btnMove.Enabled = false;
                btnReset.Enabled = false;
            }
        }

        /// <summary>
        /// source vendor add to the target vendor in same level..
        /// </summary>
        /// /// <param name="sourceVendor"></param>
        /// <param name="targetVendor"></param>
        private void AddSourceToTarget(Vendor sourceVendor, Vendor targetVendor)
        {
            //Get the target parent vendor Id....
            Vendor productParentVendor;
            // The attach point is the target itself if it has no ParentVendorId, else the target's
            // parent; for example, target 20 with ParentVendorId 5 puts the source under 5, beside
            // 20. A ParentVendorId of 0 yields 0 here.
            int targetParentId = 0;
            if (!targetVendor.ParentVendorId.HasValue)
            {
                targetParentId = targetVendor.Id;
            }
            else
            {
                targetParentId = targetVendor.ParentVendorId.Value;
            }
            productParentVendor = _productService.GetVendor(targetParentId);


            // An unknown attach point becomes 0, so nothing below runs and no success message is
            // set.
            if (productParentVendor == null)
            {
                targetParentId = 0;
            }
            //Save the Target Vendor As a Parent....
            if (targetParentId > 0)
            {
                // This test uses HasValue only, so a source with ParentVendorId 0 takes the child
                // branch here even though GetVendorType labels it "Parent".
                if (!sourceVendor.ParentVendorId.HasValue)//if parent...
                {
                    // The source's children move under the same attach point as the source, which
                    // keeps the hierarchy one level deep.
                    SaveSourceParentChildrenToTarget(sourceVendor, targetParentId);
                    _notifySuccessMessage = "Source Vendor : <b>" + sourceVendor.Name + "(" + sourceVendor.Id.ToString(CultureInfo.InvariantCulture) + ")" + "</b> and its child Vendors have been added to the Target Parent Vendor : <b>" + productParentVendor.Name + "(" + productParentVendor.Id.ToString(CultureInfo.InvariantCulture) + ")</b>.";
                }
                else// if child..
                {
                    SaveSourceChildToTarget(sourceVendor, targetParentId);
                    _notifySuccessMessage = "Source Vendor : <b>" + sourceVendor.Name + "(" + sourceVendor.Id.ToString(CultureInfo.InvariantCulture) + ")" + "</b> have been added to the Target Parent Vendor : <b>" + productParentVendor.Name + "(" + productParentVendor.Id.ToString(CultureInfo.InvariantCulture) + ")</b>.";
                }
            }
        }

        /// <summary>
        /// source parent and its children added to the target vendor as a parent..
        /// </summary>
        /// <param name="sourceParent"></param>
        /// <param name="targetParentId"></param>
        private void SaveSourceParentChildrenToTarget(Vendor sourceParent, int targetParentId)
        {
            //Get the source Vendor and source Vendor's child Vendors....
            VendorCollection sourceChildVendors = _productService.GetChildVendorsByParentVendorId(SiteId, sourceParent.Id);
            
            // Children are re-pointed and saved one at a time before the source itself is saved.
            if (sourceChildVendors.Count > 0)
            {
                foreach (var childVendor in sourceChildVendors)
                {
                    childVendor.ParentVendorId = targetParentId;
                    _productService.SaveVendor(childVendor);
                }
            }
            sourceParent.ParentVendorId = targetParentId;
            _productService.SaveVendor(sourceParent);
        }

        /// <summary>
        /// source child added to the target vendor as a parent..
        /// </summary>
        /// <param name="sourceChild"></param>
        /// <param name="targetParentId"></param>
        private void SaveSourceChildToTarget(Vendor sourceChild, int targetParentId)
        {
            // Only the source is re-pointed; it has no children of its own to carry along in this
            // branch.
            sourceChild.ParentVendorId = targetParentId;
            _productService.SaveVendor(sourceChild);
        }

        /// <summary>
        /// Populate the source and target vendor and its child vendors....
        /// </summary>
        /// <param name="sourceVendorId"></param>
        /// <param name="targetVendorId"></param>
        private void PopulateVendors(int sourceVendorId, int targetVendorId)
        {
            // Sets the instance fields that btnMove_Click reads right after this call.
            _sourceVendor = _productService.GetVendor(sourceVendorId);
            _targetVendor = _productService.GetVendor(targetVendorId);
            if (_sourceVendor != null && _targetVendor != null)
            {
                // The id list always starts with the source's own id, even when there are no
                // children.
                _sourceChildVendorString = _sourceVendor.Id.ToString(CultureInfo.InvariantCulture);
                // Children are collected only for a source with no ParentVendorId; a source with
                // ParentVendorId 0 gets only its own id in the list.
                if (!_sourceVendor.ParentVendorId.HasValue)
                {
                    _sourceChildVendorCollection = _productService.GetChildVendorsByParentVendorId(SiteId, _sourceVendor.Id);
                    if (_sourceChildVendorCollection.Count > 0)
                    {
                        foreach (var vendor in _sourceChildVendorCollection)
                        {
                            _sourceChildVendorString = _sourceChildVendorString + "," + vendor.Id.ToString(CultureInfo.InvariantCulture);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Event - Fired after click the reset button..
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnReset_Click(object sender, EventArgs e)
        {
            // Clearing both literals and hidden fields makes the next SetButtonControls call
            // disable all three buttons.
            txtSourceVendor.Text = string.Empty;
            txtTargetVendor.Text = string.Empty;
            ltlSourceVendor.Text = string.Empty;
            ltlTargetVendor.Text = string.Empty;
            ltlSourceVendorType.Text = string.Empty;
            ltlTargetVendorType.Text = string.Empty;
            hdnSourceVendor.Value = string.Empty;
            hdnTargetVendor.Value = string.Empty;
            SetButtonControls();
            // Already disabled by SetButtonControls because both literals are now empty; this sets
            // it once more.
            btnReset.Enabled = false;
        }

    }
}
