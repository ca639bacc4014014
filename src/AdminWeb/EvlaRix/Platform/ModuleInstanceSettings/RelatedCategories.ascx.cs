/*
 * Edits the settings of a related-product-category module in an admin dialog. On init it walks the
 * stored settings and, matching each by name, copies it into its control and hidden field; the
 * manual category setting is expanded into a list of category names with their ids.
 * addCategory_Click and removeCategory_Click change that list. OnSave, once Validate passes, gives
 * each control's value, with its hidden field and setting name, to AddModuleSettingToCollection
 * before calling base.OnSave.
 */
using System;
using System.Globalization;

using VerticalPlatform.Admin.Web;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;

using EvlaRix.Helpers;
using System.Web.UI.WebControls;


namespace EvlaRix.Platform.ModuleInstanceSettings {
	public class RelatedCategories : DialogSettingBase {
		private CategoryService _categoryService = ServiceFactory.CreateService<CategoryService>();

		public override string Title {
			get { return "Related Product Category"; }
		}

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			LoadRelatedCategorySettings();
		}

		private void LoadRelatedCategorySettings() {
			// When Settings is null, no control is set. Any setting whose name matches no case is
			// ignored.
			if (this.Settings != null) {
				foreach(ModuleInstanceSetting setting in Settings) {
					switch (setting.Name) {
						case "RelatedCategoryMaxCount":
							 SetControlValue(maximumCategories, setting, maxCategoriesHidden);
						break;
						case "RelatedChildCategoryMaxCount":
							SetControlValue(maximumChildCategories, setting, maximumChildCategoriesHidden);
						break;
						case "DisplayChildCategories":
							SetControlValue(displayChildCategories, setting, displayChildCategoriesHidden);
						break;
						case "RelatedCategoryManualCategories":
							PopulateManualCategoryList(setting);
						break;
						case "RelatedCategoryEnableRandomization":
							SetControlValue(enableRandomization, setting, enableRandomizationHidden);
						break;
						case "RelatedCategoryViewMoreLinkText":
							SetControlValue(viewMoreLinkText, setting, viewMoreLinkTextHidden);	
						break;
						case "RelatedCategoryViewMoreLink":
							SetControlValue(viewMoreLink, setting, viewMoreLinkHidden);	
						break;
						case "RelatedCategoryOpenInNewWindow":
							SetControlValue(openInNewWindow, setting, openInNewWindowHidden);	
						break;
					}
				}
			}
		}

		private void PopulateManualCategoryList(ModuleInstanceSetting setting) {
			if (setting != null) {
				// The hidden field receives the setting's Id, which OnSave passes back with the
				// list.
				categoryListHidden.Value = setting.Id.ToString(CultureInfo.InvariantCulture);
				if (!String.IsNullOrEmpty(setting.Value)) {
					// Each id in the value, split on DelimitingCharacter, is looked up and
					// appended in the stored order.
					string[] values = setting.Value.Split(DelimitingCharacter);
					foreach (string value in values) {
						Category selectedCategory = this._categoryService.GetById(Int32.Parse(value));
						this.categoryList.Items.Add(new ListItem(selectedCategory.Name,
							selectedCategory.Id.ToString(CultureInfo.InvariantCulture)));
					}
				}
			}
		}

		public override void OnSave() {
			if(Validate()) {
				// Max counts are stored exactly as typed, while the link text and link are
				// trimmed. Checkbox states are stored as "True" or "False" using the invariant
				// culture.
				AddModuleSettingToCollection(maxCategoriesHidden.Value, "RelatedCategoryMaxCount", maximumCategories.Text);
				AddModuleSettingToCollection(maximumChildCategoriesHidden.Value, "RelatedChildCategoryMaxCount", maximumChildCategories.Text);
				AddModuleSettingToCollection(displayChildCategoriesHidden.Value, "DisplayChildCategories", displayChildCategories.Checked.ToString(CultureInfo.InvariantCulture));
				AddModuleSettingToCollection(categoryListHidden.Value, "RelatedCategoryManualCategories", GetSelectedIdList(categoryList));
				AddModuleSettingToCollection(enableRandomizationHidden.Value, "RelatedCategoryEnableRandomization", enableRandomization.Checked.ToString(CultureInfo.InvariantCulture));
				AddModuleSettingToCollection(viewMoreLinkTextHidden.Value, "RelatedCategoryViewMoreLinkText", viewMoreLinkText.Text.Trim());
				AddModuleSettingToCollection(viewMoreLinkHidden.Value, "RelatedCategoryViewMoreLink", viewMoreLink.Text.Trim());
				AddModuleSettingToCollection(openInNewWindowHidden.Value, "RelatedCategoryOpenInNewWindow", openInNewWindow.Checked.ToString(CultureInfo.InvariantCulture));
				
				base.OnSave();
			}
		}

		protected void addCategory_Click(object sender, System.EventArgs e) {

			int categoryId;
			// Only non-empty integer text, parsed with the invariant culture, is looked up; any
			// other text just clears the box.
			if (!String.IsNullOrEmpty(categoryText.Text.Trim()) && Int32.TryParse(categoryText.Text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out categoryId))  {
				Category category = this._categoryService.GetById(categoryId);
				
				// The duplicate check is given the category's name, not its id.
				if (!IsContainListItem(categoryList, category.Name))
					this.categoryList.Items.Add(new ListItem(category.Name,
				 category.Id.ToString(CultureInfo.InvariantCulture)));
			}

			categoryText.Text = string.Empty;
		}

		protected void removeCategory_Click(object sender, System.EventArgs e) {
			// SelectedIndex gives the first selected item, so only that one is removed; with no
			// selection, nothing happens.
			if (categoryList.SelectedIndex != -1) {
				this.categoryList.Items.RemoveAt(categoryList.SelectedIndex);
			}
		}

		#region -- control declations --

		/// <summary>
		/// Each setting pairs a hidden field with its control; SetControlValue and OnSave both take
		/// that pair.
		/// </summary>
		protected System.Web.UI.WebControls.HiddenField maxCategoriesHidden;
		protected System.Web.UI.WebControls.TextBox maximumCategories;
		protected System.Web.UI.WebControls.CompareValidator maxCategoriesValidator;

		protected System.Web.UI.WebControls.HiddenField enableRandomizationHidden;
		protected System.Web.UI.WebControls.CheckBox enableRandomization;

		protected System.Web.UI.WebControls.HiddenField displayChildCategoriesHidden;
		protected System.Web.UI.WebControls.CheckBox displayChildCategories;

		protected System.Web.UI.WebControls.HiddenField maximumChildCategoriesHidden;
		protected System.Web.UI.WebControls.TextBox maximumChildCategories;
		protected System.Web.UI.WebControls.CompareValidator maximumChildCategoriesValidator;

		protected System.Web.UI.WebControls.TextBox categoryText;
		protected System.Web.UI.WebControls.Button addCategory;
		protected System.Web.UI.WebControls.ListBox categoryList;
		protected System.Web.UI.WebControls.Button removeCategory;
		/// <summary>
		/// Receives the Id of the stored manual category setting in PopulateManualCategoryList.
		/// </summary>
		protected System.Web.UI.WebControls.HiddenField categoryListHidden;
		
		protected System.Web.UI.WebControls.HiddenField viewMoreLinkTextHidden;
		protected System.Web.UI.WebControls.TextBox viewMoreLinkText;

		protected System.Web.UI.WebControls.HiddenField viewMoreLinkHidden;
		protected System.Web.UI.WebControls.TextBox viewMoreLink;

		protected System.Web.UI.WebControls.HiddenField openInNewWindowHidden;
		protected System.Web.UI.WebControls.CheckBox openInNewWindow;

		#endregion
	}

}
