/*
 * Lets an editor build an ordered list of category id and display name pairs, plus a description
 * text, and stores them as two module settings. On the first load, PopulateSearchCategorySettings
 * copies the stored settings into the list box and the text box, and keeps each setting's Id in a
 * hidden field. The add, move and remove handlers then change the list box over postbacks. OnSave
 * writes the list as "id:name" entries joined by commas and queues both settings with their kept
 * Ids before the base save.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Text;
using System.Web.UI.HtmlControls;
using EvlaRix.Helpers;
using VerticalPlatform.Core.Data.Entities;
using System.Globalization;
using VerticalPlatform.Core.Services;


namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public partial class SpecializedSearchesSettings : DialogSettingBase
    {
        /// <summary>
        /// Separates the entries in the stored value. A display name may itself contain this
        /// character, and SetSearchCategories joins such names back together when reading.
        /// </summary>
        private const Char Delimiter = ',';
        /// <summary>
        /// Used only when adding, to check that the entered id belongs to an existing category.
        /// </summary>
        private CategoryService _categoryService = ServiceFactory.CreateService<CategoryService>();
        public override string Title => "Specialized Search Settings";


        /// <summary>
        /// Looks up listDataItem by item text when text is true and by item value otherwise, and
        /// returns whether a match exists. ValidateCategory uses the value lookup with the trimmed
        /// id.
        /// </summary>
        private static bool IsItemAdded(string listDataItem, ListItemCollection listItemCollection,bool text)
        {
            var item = new ListItem();

            if (text)
            {
                item = listItemCollection.FindByText(listDataItem);                
            }
            else
            {
                item = listItemCollection.FindByValue(listDataItem);
            }

            var exist = false;

            if (item != null)
            {
                exist = true;

            }
            return exist;
        }

        /// <summary>
        /// Validation runs first and shows its own messages. An id that is not an integer, or that
        /// has no category, adds nothing and clears no text box.
        /// </summary>
        protected void btnAddSearchCategory_Click(object sender, EventArgs e)
        {
            if (ValidateCategory())
            {
                string categoryId = txtSearchCategoryId.Text.Trim();
                string displayName = txtDisplayName.Text.Trim();

                int parsedId = 0;

                if (int.TryParse(categoryId, out parsedId))
                {
                    var category = _categoryService.GetById(parsedId);
                    if (category != null)
                    {
                        // The item value is the parsed id in invariant culture, so an entry of
                        // "007" is stored as "7".
                        lstSearchCategories.Items.Add(new ListItem(displayName, parsedId.ToString(CultureInfo.InvariantCulture)));
                        txtSearchCategoryId.Text = string.Empty;
                        txtDisplayName.Text = string.Empty;
                    }
                }
            }
        }

        protected void btnCategoryMoveUp_Click(object sender, EventArgs e)
        {
            // Nothing selected (-1) or the first item means there is nothing to move. For example,
            // with index 2 selected in [A,B,C], C is removed and put back at index 1, which gives
            // [A,C,B].
            if (lstSearchCategories.SelectedIndex != -1 && lstSearchCategories.SelectedIndex != 0)
            {
                var newIndex = lstSearchCategories.SelectedIndex - 1;
                var currentItem = lstSearchCategories.Items[lstSearchCategories.SelectedIndex];
                lstSearchCategories.Items.RemoveAt(lstSearchCategories.SelectedIndex);
                lstSearchCategories.Items.Insert(newIndex, currentItem);
            }
        }

        protected void btnCategoryMoveDown_Click(object sender, EventArgs e)
        {
            // The last item cannot move down. With index 0 selected in [A,B,C], removing A gives
            // [B,C], and inserting it at index 1 gives [B,A,C].
            if (lstSearchCategories.SelectedIndex != -1 && (lstSearchCategories.SelectedIndex != (lstSearchCategories.Items.Count - 1)))
            {
                var newIndex = lstSearchCategories.SelectedIndex + 1;
                var currentItem = lstSearchCategories.Items[lstSearchCategories.SelectedIndex];
                lstSearchCategories.Items.RemoveAt(lstSearchCategories.SelectedIndex);
                lstSearchCategories.Items.Insert(newIndex, currentItem);
            }
        }

        protected void btnCategoryRemove_Click(object sender, EventArgs e)
        {
            if (lstSearchCategories.SelectedIndex != -1)
            {
                lstSearchCategories.Items.RemoveAt(lstSearchCategories.SelectedIndex);
            }
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // Only on the first request, so the list edits kept by the list box over postbacks are
            // not replaced by the stored value.
            if (!IsPostBack)
            {
                PopulateSearchCategorySettings();
            }
        }

        private void PopulateSearchCategorySettings()
        {
            if (Settings != null)
            {
                foreach (var setting in Settings)
                {
                    // Each setting is checked against both names on its own. If a name appears
                    // more than once, the last match wins, because the list is cleared and the
                    // text is overwritten each time.
                    if (setting.Name == ModuleSettingItem.SpecializedSearchCategories.ToString())
                    {
                        SetSearchCategories(setting);

                    }

                    if (setting.Name == ModuleSettingItem.SpecializedSearchCategoryModuleDescription.ToString())
                    {
                        SetSearchCategoryDescription(setting);
                    }
                }
            }
        }

        private void SetSearchCategories(ModuleInstanceSetting moduleSetting)
        { 
            // Kept so that OnSave can pass the same setting Id back with the new value.
            hdnSearchCategories.Value = moduleSetting.Id.ToString(CultureInfo.InvariantCulture);
            lstSearchCategories.Items.Clear();

            if (!string.IsNullOrEmpty(moduleSetting.Value))
            {
                var searchCategoriesWithDisplayNames = moduleSetting.Value.Split(Delimiter);

                foreach (var searchCategoryIdWithDisplayName in searchCategoriesWithDisplayNames)
                {
                    var searchCategoryInfo = searchCategoryIdWithDisplayName.Split(':');

                    // A piece with no colon is read as the rest of a display name that contained
                    // the delimiter, and it is added back with the comma to the previous item. For
                    // example, "5:Pumps,Valves" gives one item, 5, with the text "Pumps,Valves". A
                    // leading piece with no colon is dropped.
                    if (searchCategoryInfo.Length < 2)
                    {
                        if (lstSearchCategories.Items.Count > 0)
                        {
                            var lastItem = lstSearchCategories.Items[lstSearchCategories.Items.Count - 1];
                            lastItem.Text = lastItem.Text + Delimiter + searchCategoryIdWithDisplayName;
                        }
                        continue;
                    }

                    // Index 0 is the id, used as the value, and index 1 is the display name, used
                    // as the text.
                    lstSearchCategories.Items.Add(new ListItem(searchCategoryInfo[1], searchCategoryInfo[0]));
                }
            }
        }

        private void SetSearchCategoryDescription(ModuleInstanceSetting setting)
        {
            hdnSearchCategoryDescription.Value = setting.Id.ToString(CultureInfo.InvariantCulture);
            if (!string.IsNullOrEmpty(setting.Value))
            {
                txtSearchCategoryDescription.Text = setting.Value;
            }
            else
            {
                txtSearchCategoryDescription.Text = string.Empty;
            }
        }

        /// <summary>
        /// Gathers every failed check into one message and shows it as an error. The duplicate
        /// check runs only when the id is not empty.
        /// </summary>
        private bool ValidateCategory()
        {
            var valid = true;
            var messages = new StringBuilder();

            if (string.IsNullOrEmpty(txtSearchCategoryId.Text.Trim()))
            {
                valid = false;
                messages.Append("Please enter the category name. ");
            }
            else if (IsItemAdded(txtSearchCategoryId.Text.Trim(),lstSearchCategories.Items,false))
            {
                valid = false;
                messages.Append("Selected category is already added to the list.");
            }

            if (string.IsNullOrEmpty(txtDisplayName.Text.Trim()))
            {
                valid = false;
                messages.Append("Please enter the display name. ");
            }

            if (!valid)
            {
                NotifyHelper.SetMessage(messages.ToString(), "error");
            }
            return valid;
        }

        /// <summary>
        /// Writes the items in the order shown, as value:text pairs joined by Delimiter. For
        /// example, the items (5,"Pumps") and (9,"Valves") give "5:Pumps,9:Valves", which is the
        /// format SetSearchCategories reads back.
        /// </summary>
        public override void OnSave()
        {
            StringBuilder objSearchCats = new StringBuilder();
            if (lstSearchCategories.Items.Count > 0)
            {
                foreach (ListItem item in lstSearchCategories.Items)
                {
                    if (objSearchCats.Length != 0)
                    {
                        objSearchCats.Append(Delimiter);
                    }

                    objSearchCats.Append(item.Value);
                    objSearchCats.Append(":");
                    objSearchCats.Append(item.Text);
                }
            }

            // An empty list still writes the setting, with an empty string, so a cleared list
            // replaces the stored one.
            if (!String.IsNullOrEmpty(objSearchCats.ToString()))
            {
                AddModuleSettingToCollection(hdnSearchCategories.Value, ModuleSettingItem.SpecializedSearchCategories.ToString(), objSearchCats.ToString());
            }
            else
            {
                AddModuleSettingToCollection(hdnSearchCategories.Value, ModuleSettingItem.SpecializedSearchCategories.ToString(), string.Empty);
            }
            
            // A description that is blank after trimming is saved as an empty string, not skipped.
            if (!string.IsNullOrEmpty(txtSearchCategoryDescription.Text.Trim()))
            {
               AddModuleSettingToCollection(hdnSearchCategoryDescription.Value, ModuleSettingItem.SpecializedSearchCategoryModuleDescription.ToString(), txtSearchCategoryDescription.Text.Trim());
            }
            else
            {
                AddModuleSettingToCollection(hdnSearchCategoryDescription.Value, ModuleSettingItem.SpecializedSearchCategoryModuleDescription.ToString(), string.Empty);
            }
            // Called after both settings are queued, so the base save sees them.
            base.OnSave();
        }
    }
}
