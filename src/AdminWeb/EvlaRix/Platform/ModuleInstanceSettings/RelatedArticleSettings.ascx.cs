/*
 * Edits the settings of a related-article module in an admin dialog. On each init it fills the
 * article-type, custom-property and thumbnail-size lists, shows each stored setting in its
 * control, and rebuilds the chosen article-type and search-option lists from comma-separated id
 * strings. Button handlers add or remove entries in those two lists, and the checkbox handlers
 * show, hide or enable dependent controls. OnSave validates first, then passes each control's
 * value, with a hidden field and a setting name, to the base class before calling base.OnSave.
 * LoadDropDownData must run before LoadArticleTypes, because LoadArticleTypes only resolves ids
 * against the article types that LoadDropDownData cached.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;

namespace EvlaRix.Platform.ModuleInstanceSettings {
	public class RelatedArticleSettings : DialogSettingBase {

		#region fields

		private readonly ArticleService _articleService = ServiceFactory.CreateService<ArticleService>();
		private readonly SearchCategoryService _searchCategoryService = ServiceFactory.CreateService<SearchCategoryService>();
		/// <summary>
		/// Article types of the current site, cached by LoadDropDownData on each init.
		/// btnAddArticleType_Click and LoadArticleTypes both resolve ids against this collection,
		/// so an id missing from it is never shown or added.
		/// </summary>
		private ArticleTypeCollection _articleTypes = new ArticleTypeCollection();

		#endregion 

		/// <summary>
		/// Each setting control below has a matching HiddenField, which is passed with it to the
		/// Show and Add setting helpers.
		/// </summary>
		protected CheckBox chkOnlyPublished;
		protected HiddenField hdnOnlyPublished;
		protected DropDownList ddlThumbSize;
		protected HiddenField hdnThumbSize;
		protected TextBox txtRelatedArticleLimit;
		protected HiddenField hdnRelatedArticleLimit;
		protected RegularExpressionValidator revRelatedArticleLimit;
		protected DropDownList ddlArticleType;
		protected Button btnAddArticleType;
		protected ListBox lstArticleType;
		protected Button btnRemoveArticleType;
		/// <summary>
		/// Holds the Id of the stored article-type setting, set by LoadArticleTypes and passed back
		/// to AddModuleSettingToCollection on save.
		/// </summary>
		protected HiddenField hdnRelatedArticleTypes;
		protected TextBox txtSearchOptionFilter;
		protected Button btnAddSerachOption;
		protected ListBox lstSearchOption;
		protected Button btnRemoveSearchOption;
		/// <summary>
		/// Holds the Id of the stored search-option setting, set by LoadSearchOptions and passed
		/// back on save.
		/// </summary>
		protected HiddenField hdnSearchOption;
		protected CheckBox chkSynopsis;
		protected HiddenField hdnSynopsis;
		protected CheckBox chkArticleTypeNames;
		protected HiddenField hdnArticleTypeNames;
		protected DropDownList ddlCustomProperty;
		protected HiddenField hdnCustomProperty;
		protected System.Web.UI.HtmlControls.HtmlGenericControl lblSynopsisLimit; // label
		protected TextBox txtSynopsisLimit;
		protected HiddenField hdnSynopsisLimit;
		protected RegularExpressionValidator revSynopsisLimit;
		protected TextBox txtSubmitNewUserText;
		protected HiddenField hdnSubmitNewUserText;
		protected RegularExpressionValidator revSubmitNewUserText;
		protected TextBox txtSubmitOldUserText;
		protected HiddenField hdnSubmitOldUserText;
		protected RegularExpressionValidator revSubmitOldUserText;
		protected TextBox txtFirstPageText;
		protected HiddenField hdnFirstPageText;
		protected TextBox txtPostbackText;
		protected HiddenField hdnPostbackText;




		public override string Title {
			get { return "Related Article"; }

		}

		protected override void OnInit(System.EventArgs e)
		{

			base.OnInit(e);

			// The lists are filled first, so stored drop-down values can be shown against items
			// that already exist, and _articleTypes is ready for LoadArticleTypes below.
			LoadDropDownData();


			ShowCheckBoxSetting("RelatedShowPublishedOnly", chkOnlyPublished, hdnOnlyPublished);
			ShowDropdownListSetting(ddlThumbSize, "RelatedArticleThumbnailSize", hdnThumbSize);
			ShowTextBoxSetting("RelatedArticleNumberOfArticles", txtRelatedArticleLimit, hdnRelatedArticleLimit);
			ShowTextBoxSetting("RelatedArticleFirstPageText", txtFirstPageText, hdnFirstPageText);
			ShowTextBoxSetting("RelatedArticlePostbackText", txtPostbackText, hdnPostbackText);
			ShowTextBoxSetting("RelatedArticleSubmitButtonTextNewUser", txtSubmitNewUserText, hdnSubmitNewUserText);
			ShowTextBoxSetting("RelatedArticleSubmitButtonTextOldUser", txtSubmitOldUserText, hdnSubmitOldUserText);
			ShowCheckBoxSetting("RelatedArticleShowSynopsis", chkSynopsis, hdnSynopsis);
			ShowTextBoxSetting("RelatedArticleSynopsisLength", txtSynopsisLimit, hdnSynopsisLimit);
			ShowCheckBoxSetting("RelatedArticleShowArticleTypeName", chkArticleTypeNames, hdnArticleTypeNames);
			ShowDropdownListSetting(ddlCustomProperty, "RelatedArticleCustomProperty", hdnCustomProperty);

			// This matches chkSynopsis_CheckedChanged: the synopsis length label and box stay
			// visible only while the synopsis is on.
			if (!chkSynopsis.Checked) {
				lblSynopsisLimit.Visible = false;
				txtSynopsisLimit.Visible = false;
			}

			// The custom-property list is enabled here only when type names are shown; this step
			// never disables it.
			if (chkArticleTypeNames.Checked) {
				ddlCustomProperty.Enabled = true;
			}

			LoadArticleTypes();
			LoadSearchOptions();

		}

		public override void OnSave() {

			// When validation fails, nothing is saved and base.OnSave is not called;
			// ValidateSettings has already set the error messages.
			if (ValidateSettings()) {
				AddModuleSettingToCollection(
					 hdnThumbSize.Value,
					 "RelatedArticleThumbnailSize",
					 ddlThumbSize.SelectedValue);
				AddCheckBoxSetting("RelatedShowPublishedOnly",
					 chkOnlyPublished, hdnOnlyPublished);
				// Text values are trimmed before they are stored.
				AddModuleSettingToCollection(
					 hdnRelatedArticleLimit.Value,
					 "RelatedArticleNumberOfArticles",
					 txtRelatedArticleLimit.Text.Trim());
				// LoadArticleTypes later reads this value back by splitting on commas, so it
				// expects comma-separated integer ids.
				AddModuleSettingToCollection(
					 hdnRelatedArticleTypes.Value,
					 "RelatedArticleModuleArticleTypes",
					 GetSelectedIdList(lstArticleType));
				AddModuleSettingToCollection(
					 hdnSearchOption.Value,
					 "RelatedArticleModuleSearchOptions",
					 GetSelectedIdList(lstSearchOption));
				AddModuleSettingToCollection(
					 hdnFirstPageText.Value,
					 "RelatedArticleFirstPageText",
					 txtFirstPageText.Text.Trim());
				AddModuleSettingToCollection(
					 hdnPostbackText.Value,
					 "RelatedArticlePostbackText",
					 txtPostbackText.Text.Trim());
				AddModuleSettingToCollection(
					 hdnSubmitNewUserText.Value,
					 "RelatedArticleSubmitButtonTextNewUser",
					 txtSubmitNewUserText.Text.Trim());
				AddModuleSettingToCollection(
					 hdnSubmitOldUserText.Value,
					 "RelatedArticleSubmitButtonTextOldUser",
					 txtSubmitOldUserText.Text.Trim());
				AddCheckBoxSetting("RelatedArticleShowSynopsis",
					 chkSynopsis, hdnSynopsis);
				// The synopsis length is saved even when its box is hidden because the synopsis is
				// turned off.
				AddModuleSettingToCollection(
					 hdnSynopsisLimit.Value,
					 "RelatedArticleSynopsisLength",
					 txtSynopsisLimit.Text.Trim());
				AddCheckBoxSetting("RelatedArticleShowArticleTypeName",
					 chkArticleTypeNames, hdnArticleTypeNames);
				AddModuleSettingToCollection(
					 hdnCustomProperty.Value,
					 "RelatedArticleCustomProperty",
					 ddlCustomProperty.SelectedValue);
				base.OnSave();
			}

		}

		private void LoadDropDownData() {

			// This reloads on every request, postbacks included, so the click handlers that run
			// after init find _articleTypes filled. The placeholder with value 0 is inserted after
			// binding, so it sits above the bound types.
			_articleTypes = _articleService.GetArticleTypes(AdminContext.Current.Site.Id);
			ddlArticleType.DataValueField = "Id";
			ddlArticleType.DataTextField = "ArticleTypeName";
			ddlArticleType.DataSource = _articleTypes;
			ddlArticleType.DataBind();
			ddlArticleType.Items.Insert(0, new ListItem("-Select Article Type-", "0"));

			CustomPropertyCollection properties = _articleService.GetCustomProperties(AdminContext.Current.Site.Id);
			ddlCustomProperty.DataValueField = "Id";
			ddlCustomProperty.DataTextField = "PropertyName";
			var propertyTypeText = EnumHelper.GetCustomPropertyDataType(CustomPropertyDataType.Dropdown);
			// Only custom properties whose data type text equals the text EnumHelper gives for
			// Dropdown are offered.
			ddlCustomProperty.DataSource = properties.Where(cp => cp.PropertyDataType == propertyTypeText);
			ddlCustomProperty.DataBind();

			// None, with value 0, is placed first and selected, so it is the default before any
			// stored value is applied.
			ddlCustomProperty.Items.Insert(0, new ListItem("None", "0"));
			ddlCustomProperty.SelectedIndex = 0;

			// Each ThumbImagesSize member becomes an item with its name as text and its integer
			// value as invariant text; for example, a member whose value is 2 gets the item value
			// "2".
			foreach (ThumbImagesSize size in Enum.GetValues(typeof(ThumbImagesSize))) {
				string sizeName = Enum.GetName(typeof(ThumbImagesSize), size);
				this.ddlThumbSize.Items.Add(new ListItem(sizeName, ((int)size).ToString(CultureInfo.InvariantCulture)));
			}

		}

		protected void btnAddArticleType_Click(object sender, EventArgs e) {
			// The placeholder has the value 0, so nothing is added when it is selected. Picking
			// the type with Id 5 twice adds only one item with value 5, because the second pass
			// finds it already listed.
			int articleTypeId = int.Parse(ddlArticleType.SelectedValue, CultureInfo.InvariantCulture);
			if (articleTypeId != 0) {
				ArticleType articleType = _articleTypes.SingleOrDefault(type => type.Id == articleTypeId);
				ListItem listItem = lstArticleType.Items.FindByValue(articleType.Id.ToString(CultureInfo.InvariantCulture));
				if (articleType != null && listItem == null) {
					this.lstArticleType.Items.Add(new ListItem(articleType.ArticleTypeName,
						articleType.Id.ToString(CultureInfo.InvariantCulture)));
				}
			}

			// The drop-down returns to the placeholder whether or not an item was added.
			ddlArticleType.SelectedIndex = 0;
		}

		protected void btnRemoveArticleType_Click(object sender, EventArgs e) {
			// SelectedIndex gives the first selected item, so only that one is removed; with
			// nothing selected, the list is left as it is.
			if (lstArticleType.SelectedIndex != -1) {
				this.lstArticleType.Items.RemoveAt(lstArticleType.SelectedIndex);
			}

		}

		private void LoadArticleTypes() {
			ModuleInstanceSetting setting = GetSetting("RelatedArticleModuleArticleTypes");
			// An empty stored value leaves both the hidden Id and the list untouched.
			if (setting != null && !String.IsNullOrEmpty(setting.Value)) {
				hdnRelatedArticleTypes.Value = setting.Id.ToString(CultureInfo.InvariantCulture);
				lstArticleType.Items.Clear();
				// A value of "3,7" yields ids 3 and 7. Each id is kept only if it belongs to an
				// article type of the current site in _articleTypes, and the list keeps the stored
				// order.
				string[] values = setting.Value.Split(',');
				foreach (string value in values) {
					int id = Int32.Parse(value);
					int siteId = AdminContext.Current.Site.Id;
					ArticleType selectedArticleType =
						this._articleTypes.Where(at => at.SiteId == siteId && at.Id == id).FirstOrDefault();
					if (selectedArticleType != null) {
						this.lstArticleType.Items.Add(new ListItem(selectedArticleType.ArticleTypeName,
							selectedArticleType.Id.ToString(CultureInfo.InvariantCulture)));
					}
				}
			}
		}

		protected void btnAddSearchOption_Click(object sender, EventArgs e) {

			string searchOptoinIdValue = txtSearchOptionFilter.Text.Trim();
			if (!string.IsNullOrEmpty(searchOptoinIdValue)) {
				int searchOptionId = 0;
				// Text that is not an integer leaves searchOptionId at 0, which is still looked
				// up. An option is added only if the service returns one and its id is not already
				// listed.
				Int32.TryParse(searchOptoinIdValue, out searchOptionId);
				SearchOption option = _searchCategoryService.GetSearchOption(searchOptionId);
				bool isInList = option != null && IsInList(option.Id, this.lstSearchOption);
				if (option != null && !isInList) {
					this.lstSearchOption.Items.Add(new ListItem(option.Name,
						option.Id.ToString(CultureInfo.InvariantCulture)));
				}
			}

			// The filter box is cleared in every case.
			txtSearchOptionFilter.Text = string.Empty;
		}

		/// <summary>
		/// Returns true if any item's value equals the id's text; every item is scanned.
		/// </summary>
		private bool IsInList(int id, ListBox listBox) {
			bool isInList = false;
			foreach (ListItem item in listBox.Items) {
				if (item.Value == id.ToString())
					isInList = true;
			}

			return isInList;
		}

		protected void btnSearchOptionRemove_Click(object sender, EventArgs e) {
			if (lstSearchOption.SelectedIndex != -1) {
				this.lstSearchOption.Items.RemoveAt(lstSearchOption.SelectedIndex);
			}
		}

		private void LoadSearchOptions() {
			ModuleInstanceSetting setting = GetSetting("RelatedArticleModuleSearchOptions");
			// Unlike LoadArticleTypes, this records the hidden Id and clears the list even when
			// the stored value is empty. Ids that the service does not return are skipped.
			if (setting != null) {
				hdnSearchOption.Value = setting.Id.ToString(CultureInfo.InvariantCulture);
				lstSearchOption.Items.Clear();
				if (!String.IsNullOrEmpty(setting.Value)) {
					string[] values = setting.Value.Split(',');
					foreach (string value in values) {
						int id = Int32.Parse(value);
						SearchOption selectedSearchOption = this._searchCategoryService.GetSearchOption(id);
						if (selectedSearchOption != null) {
							this.lstSearchOption.Items.Add(new ListItem(selectedSearchOption.Name,
								selectedSearchOption.Id.ToString(CultureInfo.InvariantCulture)));
						}
					}
				}
			}
		}

		/// <summary>
		/// Every rule is checked before returning, so both messages can be set in one save. Saving
		/// needs a thumbnail size and at least one article type.
		/// </summary>
		private bool ValidateSettings() {
			bool isValid = true;
			if (ddlThumbSize.SelectedIndex == -1) {
				isValid = false;
				NotifyHelper.SetMessage("Please select thumbnail size", "error");
			}

			if (lstArticleType.Items.Count == 0) {
				isValid = false;
				NotifyHelper.SetMessage("Please add article types", "error");
			}

			return isValid;

		}

		protected void chkSynopsis_CheckedChanged(object sender, EventArgs e) {
			// The label and box are hidden first and shown again only when the box is checked, so
			// the result depends only on the current checkbox state.
			lblSynopsisLimit.Visible = false;
			txtSynopsisLimit.Visible = false;
			if (chkSynopsis.Checked) {
				lblSynopsisLimit.Visible = true;
				txtSynopsisLimit.Visible = true;
			}
		}

		protected void chkArticleTypeNames_CheckedChanged(object sender, EventArgs e) {
			// The list is disabled first and enabled only when type names are shown.
			ddlCustomProperty.Enabled = false;
			if (chkArticleTypeNames.Checked) {
				ddlCustomProperty.Enabled = true;
			}
		}

	}
}
