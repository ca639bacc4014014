/*
 * A dialog page that adds a search group to the category's in-memory list of search groups held by
 * CategoryInfoModel, or edits one already in it. On first load it fills the dropdown with the
 * current site's search groups and, for a nonnegative collection index, copies that entry's
 * settings into the controls. OnSave parses the chosen group id and runs ValidateSearchGroup. It
 * then either appends a new entry or updates the one at the index, and raises a success dialog
 * event. Both the load path and the save path read the index from the colIndx query string value.
 */
using System;
using System.Globalization;
using System.Text;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Helpers;

using StringHelper=VerticalPlatform.Core.Helpers.StringHelper;

using System.Linq;
using EvlaRix.Helpers;


namespace EvlaRix.ModuleAdmin.Category
{
	public class AddEditSearchGroup: DialogBase
	{
		#region Fields

		private SearchCategoryService _searchCategoryService =
			ServiceFactory.CreateService<SearchCategoryService>();

		protected DropDownList ddlSearchGroup;

		protected RequiredFieldValidator rfvSearchGroup;

		protected CheckBox chkSearchable;
		protected TextBox txtSearchSortOrder;
		protected TextBox displayNameTextBox;
		protected TextBox txtMatrixPrefix;
		protected TextBox txtMatrixSuffix;
		protected CheckBox chkIncludeAll;
		protected CheckBox expandOnLoad;
		protected CheckBox filterSearchOptions;
		protected CheckBox sendToMatrix;

		protected CheckBox showInMatrix;
		protected CheckBox showInComparePage;

		protected TextBox columnWidth;
		protected RequiredFieldValidator columnWidthRequiredValidator;
		protected System.Web.UI.WebControls.RegularExpressionValidator columnWidthRegExValidator;

		#endregion

		#region Properties

		/// <summary>
		/// A missing or non-numeric colIndx yields 0, which means "edit the first entry", not
		/// "add". Only an explicit negative value such as colIndx=-1 selects add mode.
		/// </summary>
		private int GroupCollectionIndex
		{
			get
			{
				var groupCollectionIndex = 0;
				if (int.TryParse(Request.QueryString["colIndx"], out var index))
				{
					groupCollectionIndex = index;
				}

				return groupCollectionIndex;
			}
		}

		/// <summary>
		/// Indexes SearchGroups directly, so an index past the end of the list throws instead of
		/// returning null.
		/// </summary>
		private CategorySearchGroup CategorySearchGroup
		{
			get
			{
				return CategoryInfoModel.SearchGroups[GroupCollectionIndex].CategorySearchGroup;
			}
		}

		#endregion
		#region Event Handlers

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			if (!Page.IsPostBack)
			{
				LoadSearchGroups();

				if (GroupCollectionIndex >= 0)
				{
					SetCategoryGroupValues();
				}
			}
		}
		#endregion
		#region Private methods

		private void SetCategoryGroupValues()
		{
			// With the default index 0 and an empty list, this guard skips filling the controls,
			// because reading CategorySearchGroup would otherwise throw.
			if (CategoryInfoModel.SearchGroups.Count > 0)
			{
				if (CategorySearchGroup != null)
				{
					var searchGroup = _searchCategoryService.GetSearchGroup(CategorySearchGroup.SearchGroupId);
					ddlSearchGroup.SelectedValue = searchGroup.Id.ToString(CultureInfo.InvariantCulture);
					chkSearchable.Checked = CategorySearchGroup.Searchable;
					txtMatrixPrefix.Text = CategorySearchGroup.MatrixPrefix;
					txtMatrixSuffix.Text = CategorySearchGroup.MatrixSuffix;
					chkIncludeAll.Checked = CategorySearchGroup.IncludeAllOptions;
					expandOnLoad.Checked = CategorySearchGroup.ExpandOnLoad;
					filterSearchOptions.Checked = CategorySearchGroup.FilterSearchOptions;
					displayNameTextBox.Text = CategorySearchGroup.DisplayName;
					columnWidth.Text = CategorySearchGroup.CssWidth.ToString(CultureInfo.InvariantCulture);

					showInMatrix.Checked =
						_searchCategoryService.IsCategorySearchGroupDisplayOptionEnabled(
							CategorySearchGroup.DisplayOptions, CategorySearchGroupDisplayOption.Matrix);

					showInComparePage.Checked =
						_searchCategoryService.IsCategorySearchGroupDisplayOptionEnabled(
							CategorySearchGroup.DisplayOptions, CategorySearchGroupDisplayOption.Compare);

					// The sort order box is filled only for searchable groups. OnSave stores 0 for
					// the others, so their box stays blank.
					if (CategorySearchGroup.Searchable)
					{
						txtSearchSortOrder.Text =
							CategorySearchGroup.SearchSortOrder.ToString(CultureInfo.InvariantCulture);
					}

					sendToMatrix.Checked = CategorySearchGroup.SendToMatrix;
				}
			}
		}

		private void LoadSearchGroups()
		{
			// The placeholder has an empty value, which makes int.TryParse in OnSave fail. Saving
			// with nothing chosen therefore does nothing.
			ddlSearchGroup.Items.Add(new System.Web.UI.WebControls.ListItem("Select", string.Empty));
			SearchGroupCollection searchGroups =
				_searchCategoryService.GetSearchGroupsBySiteId(AdminContext.Current.Site.Id);

			foreach (SearchGroup searchGroup in searchGroups)
			{
				// Names are HTML-decoded, then stripped of tags, so the dropdown shows plain text
				// while the value holds the invariant-culture id.
				ddlSearchGroup.Items.Add(new ListItem(StringHelper.RemoveHtmlTags(Server.HtmlDecode(searchGroup.Name)),
										 searchGroup.Id.ToString(CultureInfo.InvariantCulture)));
			}
		}

		public override void OnSave()
		{
			if (int.TryParse(ddlSearchGroup.SelectedValue, out var searchGroupId))
			{
				if (ValidateSearchGroup(searchGroupId))
				{
					CategorySearchGroup categorySearchGroup;
					// A negative index means add mode. The new object is added to the list before
					// its fields are set, and because the list holds that same reference, the
					// assignments below update the stored entry.
					if (GroupCollectionIndex < 0)
					{
                        categorySearchGroup = new CategorySearchGroup();
                        CategoryInfoModel.SearchGroups.Add(new CategorySearchGroupInformation()
                        {
                            CategorySearchGroup = categorySearchGroup
                        });
					}
					else
					{
						categorySearchGroup = CategorySearchGroup;
					}

					categorySearchGroup.Enabled = true;
					categorySearchGroup.SearchGroupId = searchGroupId;
					categorySearchGroup.Searchable = chkSearchable.Checked;
					categorySearchGroup.MatrixPrefix = txtMatrixPrefix.Text;
					categorySearchGroup.MatrixSuffix = txtMatrixSuffix.Text;
					categorySearchGroup.IncludeAllOptions = chkIncludeAll.Checked;
					categorySearchGroup.ExpandOnLoad = expandOnLoad.Checked;
					categorySearchGroup.FilterSearchOptions = filterSearchOptions.Checked;
					categorySearchGroup.DisplayName = displayNameTextBox.Text;

					// This is parsed with the current culture, whereas the sort order below is
					// parsed with the invariant culture.
					categorySearchGroup.CssWidth = double.Parse(columnWidth.Text);

					categorySearchGroup.DisplayOptions =
						_searchCategoryService.GetCategorySearchGroupDisplayOptions(showInMatrix.Checked,
																					showInComparePage.Checked);

					// Resetting to 0 first means a group switched to non-searchable does not keep
					// its old sort order.
					categorySearchGroup.SearchSortOrder = 0;
					if (categorySearchGroup.Searchable)
					{
						categorySearchGroup.SearchSortOrder =
							int.Parse(txtSearchSortOrder.Text, CultureInfo.InvariantCulture);
					}

					categorySearchGroup.SendToMatrix = sendToMatrix.Checked;

					// The change exists only in CategoryInfoModel; no service call in this method
					// stores it.
					OnDialogEvent(this, DialogEventResult.Success, "Search group added successfully.", true);
				}
			}
		}

		/// <summary>
		/// Every check runs and appends its own sentence, so several problems are reported
		/// together. For example, a searchable group with sort order "0" that is already in the
		/// list produces two sentences.
		/// </summary>
		private bool ValidateSearchGroup(int searchGroupId)
		{
			bool status = true;
			StringBuilder statusMessage = new StringBuilder();

			if (string.IsNullOrEmpty(ddlSearchGroup.SelectedValue))
			{
				status = false;
				statusMessage.Append("Please select a search group. ");
			}

			if (chkSearchable.Checked)
			{
				// Values such as "abc", "0" and "-3" are rejected here, while "5" passes.
				if (!int.TryParse(txtSearchSortOrder.Text.Trim(), out var sortOrder) || sortOrder <= 0)
				{
					status = false;
					statusMessage.Append("Please enter a positive numeric value for search sort order. ");
				}
			}

			SearchGroup searchGroup = _searchCategoryService.GetSearchGroup(searchGroupId);
			if (searchGroup is null)
			{
				status = false;
				statusMessage.Append("Invalid search group. ");
			}
			else
			{
				// A child group may be added only after its parent is already in the category's
				// list. For example, group 12 with parent 7 is rejected unless some entry has
				// SearchGroupId 7.
				if (searchGroup.ParentSearchGroupId != null)
				{
					var parentSearchGroup = _searchCategoryService.GetSearchGroup(searchGroup.ParentSearchGroupId.Value);
					var parentCsgInfo =
						CategoryInfoModel.SearchGroups.FirstOrDefault(
							csg => csg.CategorySearchGroup.SearchGroupId == searchGroup.ParentSearchGroupId);
					if (parentCsgInfo is null)
					{
						status = false;
						statusMessage.Append("Selected search group is a child of " + "'" + parentSearchGroup.Name +
											 "'" + " group. " +
											 "Please add the parent search group before adding the child group.");
					}
				}
			}

			var csgInfo =
				CategoryInfoModel.SearchGroups.FirstOrDefault(csg => csg.CategorySearchGroup.SearchGroupId == searchGroupId);

			// In add mode any entry with the same search group is a duplicate. In edit mode it
			// counts as a duplicate only if that entry has a different CategorySearchGroup Id, so
			// re-saving the same entry passes.
			if (GroupCollectionIndex < 0)
			{
                if (csgInfo != null)
				{
					status = false;
					statusMessage.Append("Selected search group already exists. ");
				}
			}
			else
			{
                if (csgInfo != null && csgInfo.CategorySearchGroup.Id != CategorySearchGroup.Id)
				{
					status = false;
					statusMessage.Append("Selected search group already exists. ");
				}
			}

			if (!status)
			{
				string message = statusMessage.ToString();

				// All collected sentences are shown as a single error notification.
				NotifyHelper.SetMessage(message, "error");
			}

			return status;
		}
		#endregion
		#region Overriden Members

		public override string Title
		{
			get
			{
				return "Add/Edit Category Search Group";
			}
		}

		/// <summary>
		/// Returning true makes the parent page reload on close, so it shows the updated search
		/// group list.
		/// </summary>
		public override bool RefreshParentOnClose
		{
			get
			{
				return true;
			}
		}

		#endregion
	}
}
