/*
 * A dialog page that creates or edits a product compression group and the specification types
 * linked to it. On init the drop-down is filled with the current site's specification types. On
 * the first load, a positive pcgid query value copies the stored group and its linked types into
 * the controls. The add and remove buttons only change the list box on the page, and nothing is
 * stored until OnSave. OnSave saves the group, then compares the list box with the stored links:
 * it deletes links that are no longer listed and saves the newly listed ones. A
 * ConstraintException raised while saving is reported to the user as a duplicate group name.
 */
using System;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using System.Globalization;

namespace EvlaRix.Platform.Site
{
	/// <summary>
	/// Add and edit the product compression group.
	/// </summary>
	public class AddEditCompressionGroup : DialogBase
	{
		#region Controls

		protected TextBox txtGroupName;
		protected RequiredFieldValidator rfvGroupName;
		protected TextBox txtGroupTitle;
		protected RequiredFieldValidator rfvGroupTitle;
		protected TextBox txtSortOrder;
		protected RequiredFieldValidator rfvSortOrder;
		protected RegularExpressionValidator revSortOrder;
		protected CheckBox chkShowInMatrix;
		protected CheckBox chkShowProductCount;
		protected CheckBox chkExpandProducts;
		protected DropDownList ddlSpecificationType;
		protected Button btnAddSpecificationType;
		protected ListBox lstSpecificationType;
		protected Button btnRemove;
		protected HiddenField hdnbtnSpecificationTypeValue;
		protected Label lblMessage;

		#endregion

		#region Constructor
		
		/// <summary>
		/// Every read and write on this page goes through this service, which is created once for
		/// each page instance.
		/// </summary>
		private ProductService _productService = ServiceFactory.CreateService<ProductService>();

		#endregion

		#region Properties

		/// <summary>
        /// Gets the id of product compression group.
		/// </summary>
		public int GroupId
        {
            get
            {
                // A missing or empty pcgid gives 0, which the page treats as a new group. A
                // non-numeric value makes int.Parse throw FormatException. For example,
                // "?pcgid=12" gives 12.
                if(!string.IsNullOrEmpty(this.Request.QueryString["pcgid"])) 
                {
                    return int.Parse(this.Request.QueryString["pcgid"], CultureInfo.InvariantCulture);
                }
                else
                {
                    return 0;
                }
            }
		}

		#endregion

		
		#region Event Handlers

        /// <summary>
		/// Handles the Init event of the Page object, which occurs when the page is initialized.
		/// </summary>
		/// <param name="e">The EventArgs object that contains event data.</param>
		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
            // The drop-down is bound on every request, postbacks included, before view state and
            // posted values are applied. This keeps its items present so the posted selection can
            // be matched to an item.
            LoadSpecificationTypes();
		}

        /// <summary>
        /// Loads the Specification Types.
        /// </summary>
        private void LoadSpecificationTypes()
        {
            // The text shown is SpecType and the value is the Id. GetContentSpecificationTypes
            // later parses that value as an int, so the value must be numeric.
            SpecificationTypeCollection specTypes = _productService.GetSpecifications(AdminContext.Current.Site.Id);
            ddlSpecificationType.DataTextField = "SpecType";
            ddlSpecificationType.DataValueField = "Id";
            ddlSpecificationType.DataSource = specTypes;
            ddlSpecificationType.DataBind();
        }

        /// <summary>
        /// Handles the Click event of the btnAddSpecificationType control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected void btnAddSpecificationType_Click(object sender, EventArgs e)
        {
            // Duplicates are detected by display text, not by id. A repeat leaves the list box
            // unchanged, and IsItemAdded shows a warning instead.
            if(!IsItemAdded(ddlSpecificationType.SelectedItem.Text, lstSpecificationType))
            {
                string specTypeValue = ddlSpecificationType.SelectedItem.Value;
                string specTypeText = ddlSpecificationType.SelectedItem.Text;

                lstSpecificationType.Items.Add(new ListItem(specTypeText, specTypeValue));
            }   
        }

        /// <summary>
        /// Handles the Click event of the btnRemove control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected void btnRemove_Click(object sender, EventArgs e)
        {
            // SelectedIndex is -1 when nothing is selected. Otherwise it gives the lowest selected
            // index, so only one item is removed per click.
            if (lstSpecificationType.SelectedIndex != -1)
            { 
                lstSpecificationType.Items.RemoveAt(lstSpecificationType.SelectedIndex);
            }
        }

        /// <summary>
        /// Determines whether item added in list.
        /// </summary>
        /// <param name="dataItem">The text.</param>
        /// <param name="listBox">The listBox.</param>
        /// <returns>
        /// 	<c>true</c> if specification type already added in list; otherwise, <c>false</c>.
        /// </returns>
        private bool IsItemAdded(string dataItem, ListBox listBox)
        {
            // The scan is linear and uses case-sensitive == on Text. On the first match it also
            // raises the warning dialog event before returning true, so callers get both the
            // result and the message.
            foreach (ListItem item in listBox.Items)
            {
                if (item.Text == dataItem)
                {
                    this.OnDialogEvent(this, DialogEventResult.Warning, "Specification Type Already Exist.");
                    return true;
                }
            }

            return false;
        }
             
		/// <summary>
		/// Handles the Load event of the Page object, which occurs after the server control is initialized.
		/// </summary>
		/// <param name="e">The EventArgs object that contains event data.</param>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

            // Filling only on the first request stops a postback from overwriting what the user
            // typed. For a new group (GroupId 0) the fields stay empty.
            if (!this.IsPostBack)
			{
				if (GroupId > 0)
				{
					PopulateCompressionGroupData();
				}
			}
		}

        /// <summary>
        /// Populates the group data with specific id.
        /// </summary>
        private void PopulateCompressionGroupData()
        {
            ProductCompressionGroup group = _productService.GetProductCompressionGroupById(GroupId);
            if (group != null)
            {
                this.txtGroupName.Text = group.GroupName;
                this.txtGroupTitle.Text = group.GroupTitle;

                // A default group keeps its name. The group named exactly "Related Products"
                // (case-sensitive Equals) also locks the Show in matrix checkbox.
                if (group.IsDefault)
                {
                    this.txtGroupName.Enabled = false;
                }
                if (group.GroupName.Equals("Related Products"))
                {
                    this.txtGroupName.Enabled = false;
                    this.chkShowInMatrix.Enabled = false;
                }
            
                this.txtSortOrder.Text = group.SortOrder.ToString(CultureInfo.InvariantCulture);
                this.chkShowInMatrix.Checked = group.ShowInMatrix;
                this.chkShowProductCount.Checked = group.ShowProductCount;
                this.chkExpandProducts.Checked = group.ExpandProducts;

                this.PopulateSpecificationTypeList(group.Id);
            }

        }

        /// <summary>
        /// Populates the specification type list.
        /// </summary>
        /// <param name="groupId">The group id.</param>
        private void PopulateSpecificationTypeList(int groupId)
        {
            // Clearing first means a repeated call rebuilds the list rather than appending
            // duplicates.
            lstSpecificationType.Items.Clear();
            ContentSpecificationTypeCollection contentSpecTypes = _productService.GetContentSpecificationTypesByContentIdContentType(ContentType.ProductCompressionGroup, groupId);
            foreach (ContentSpecificationType contentSpecType  in contentSpecTypes)
            {
                // Each stored link costs one extra service call to fetch its type's text. The
                // value is the type id, in the same form the drop-down uses.
                SpecificationType specType = _productService.GetSpecificationType(contentSpecType.SpecificationTypeId); 
                string specTypeValue = specType.Id.ToString(CultureInfo.InvariantCulture);
                string specTypeText = specType.SpecType;

                lstSpecificationType.Items.Add(new ListItem(specTypeText, specTypeValue));
            }
        }

		/// <summary>
		/// Handles save event.
		/// </summary>
		public override void OnSave()
		{
			base.OnSave();

			// This uses the Request indexer, which looks in the query string and other request
			// collections, and applies the same empty-means-new rule as GroupId.
			int groupId = 0;
            if (!string.IsNullOrEmpty(this.Request["pcgid"]))
            {
                groupId = int.Parse(this.Request["pcgid"], CultureInfo.InvariantCulture);
            }

			ProductCompressionGroup group = new ProductCompressionGroup();

			// An existing group is loaded and its fields are overwritten from the controls.
			// Enabled is set only for a new group, so an edit keeps the stored Enabled value.
			if (groupId > 0)
			{
				group = _productService.GetProductCompressionGroupById(groupId);
				if (group != null)
				{                 
					group.GroupName = txtGroupName.Text;
					group.GroupTitle = txtGroupTitle.Text; 
                    group.ShowProductCount = this.chkShowProductCount.Checked;
                    group.ShowInMatrix = this.chkShowInMatrix.Checked;
                    group.ExpandProducts = this.chkExpandProducts.Checked;
                    group.SiteId = AdminContext.Current.Site.Id;
                    group.SortOrder = int.Parse(this.txtSortOrder.Text, CultureInfo.InvariantCulture);
				}
			}
			else
			{
				group.GroupName = txtGroupName.Text;
				group.GroupTitle = txtGroupTitle.Text;
                group.ShowProductCount = this.chkShowProductCount.Checked;
                group.ShowInMatrix = this.chkShowInMatrix.Checked;
                group.ExpandProducts = this.chkExpandProducts.Checked;

                group.SiteId = AdminContext.Current.Site.Id;
				group.Enabled = true;
                group.SortOrder = int.Parse(this.txtSortOrder.Text, CultureInfo.InvariantCulture);
			}
			// The links below are built from group.Id as read after the group is saved, so the
			// group save must come first.
			try
			{
				// Save compression group.
                _productService.SaveProductCompressionGroup(group);

                // Save content specification type.
                ContentSpecificationTypeCollection currentSpecTypes = GetContentSpecificationTypes(group.Id);
                // The list box is diffed against the stored links by SpecificationTypeId. For
                // example, stored {5,7} and listed {7,9} deletes the link for 5, saves a new link
                // for 9, and leaves 7 untouched.
                ContentSpecificationTypeCollection existingSpecTypes = _productService.GetContentSpecificationTypesByContentIdContentType(ContentType.ProductCompressionGroup, group.Id);

                // Removed specification types.
                foreach (ContentSpecificationType exsitingType in existingSpecTypes)
                {
                    ContentSpecificationType specType = currentSpecTypes.FirstOrDefault(item => (item.SpecificationTypeId == exsitingType.SpecificationTypeId));

                    if (specType == null)
                    {
                        _productService.DeleteContentSpecificationType(exsitingType.Id);
                    }
                }

                // Save newly added types.
                foreach (ContentSpecificationType currentType in currentSpecTypes)
                {
                    ContentSpecificationType specType = existingSpecTypes.FirstOrDefault(item => (item.SpecificationTypeId == currentType.SpecificationTypeId));

                    if (specType == null)
                    {
                        _productService.SaveContentSpecificationType(currentType);
                    }
                }

				string msg = "Compression Group " + group.GroupTitle + " Saved.";
                base.OnDialogEvent(this, DialogEventResult.Success, msg, true);
			}
			catch (ConstraintException)
			{
                base.OnDialogEvent(this, DialogEventResult.Error, "Group Name Already Exist.");
			}
		}

        /// <summary>
        /// Gets the specification types.
        /// </summary>
        /// <returns>The list of specification types.</returns>
        private ContentSpecificationTypeCollection GetContentSpecificationTypes(int contentId)
        {
            // Each list box item becomes a new, unsaved, enabled link row for this group, with its
            // value parsed as the specification type id.
            ContentSpecificationTypeCollection categoryContentSpecTypes = new ContentSpecificationTypeCollection();

            foreach (ListItem item in lstSpecificationType.Items)
            {
                ContentSpecificationType specType = new ContentSpecificationType();
                specType.ContentType = ContentType.ProductCompressionGroup;
                specType.ContentId = contentId;
                specType.SpecificationTypeId = int.Parse(item.Value, CultureInfo.InvariantCulture);
                specType.Enabled = true;
                categoryContentSpecTypes.Add(specType);
            }

            return categoryContentSpecTypes;
        }
		
		#endregion

		#region Properties

		/// <summary>
		/// The gets dialog title.
		/// </summary>
        public override string Title
		{
			get	{ return "Add/Edit Product Compression Group"; }
		}

		#endregion
	}
}
