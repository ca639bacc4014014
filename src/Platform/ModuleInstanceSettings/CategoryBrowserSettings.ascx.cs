/*
 * Edits an ordered list of categories for a category browser module instance and stores it as XML
 * in one setting. OnInit deserializes the stored list into a list box, with the category Id as
 * each item's value and the display name as its text, and keeps the setting's Id in a hidden
 * field. The handlers add a category by Id (checked against the current admin site), remove,
 * reorder and rename entries. OnSave serializes the list box items in order, queues the setting
 * with the remembered Id, and then calls base.OnSave to store it.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Core.Web.UI;
using VerticalPlatform.Core.Web.UI.Articles;
using EvlaRix.Helpers;

namespace EvlaRix.Platform.ModuleInstanceSettings
{
    public partial class CategoryBrowserSettings : DialogSettingBase
    {
        /// <summary>
        /// A CategoryService is created for each control instance. addCategory_Click uses it to
        /// look up the entered Id.
        /// </summary>
        private CategoryService _categoryService = ServiceFactory.CreateService<CategoryService>();

        public override string Title
        {
            get { return "Category Browser"; }
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // The stored list is loaded during init, before any click handler runs on a postback.
            LoadCategoryList();
        }

        /// <summary>
        /// Add the category into the list..
        /// </summary>
        protected void addCategory_Click(object sender, EventArgs e)
        {
            // A blank or whitespace-only entry does nothing and only clears the text box.
            if (!string.IsNullOrEmpty(categoryIdTextbox.Text.Trim()))
            {
                int level;
                Category category = null;
                // The parsed number goes into level and is used as the category Id. Text that is
                // not an integer leaves category null, which leads to the error message below.
                if (int.TryParse(categoryIdTextbox.Text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out level))
                {
                    category = _categoryService.GetById(level);
                }

                // Need to ensure the categoryId is valid and belongs to the current site..
                if (category != null && category.SiteId == AdminContext.Current.Site.Id)
                {
                    // The private int overload is used here. It compares item values as Ids, so a
                    // category that is already listed is skipped without a message.
                    if (!IsContainListItem(categoryList, category.Id))
                    {
                        categoryList.Items.Add(new ListItem(category.Name, category.Id.ToString(CultureInfo.InvariantCulture)));
                    }
                }
                else
                {
                    // A non-numeric Id, an unknown Id and a category from another site all produce
                    // this same message.
                    NotifyHelper.SetMessage("Invalid Category ID", "error");
                }
            }

            // The text box is cleared after every attempt, whether it succeeded or not.
            categoryIdTextbox.Text = string.Empty;
        }

        /// <summary>
        /// Remove the category from the list.
        /// </summary>
        protected void removeCategory_Click(object sender, EventArgs e)
        {
            if (categoryList.SelectedIndex != -1)
            {
                categoryList.Items.RemoveAt(categoryList.SelectedIndex);
            }
        }

        /// <summary>
        /// Move the selected Item up on the category list.
        /// </summary>
        protected void up_Click(object sender, EventArgs e)
        {
            if (categoryList.SelectedIndex != -1 && categoryList.SelectedIndex != 0)
            {
                // Removing the item and reinserting it one place earlier swaps it with the item
                // above. Index 0 and -1 (no selection) are excluded by the check.
                int swapIndex = categoryList.SelectedIndex - 1;
                ListItem item = categoryList.Items[categoryList.SelectedIndex];

                categoryList.Items.RemoveAt(categoryList.SelectedIndex);
                categoryList.Items.Insert(swapIndex, item);
            }
        }

        /// <summary>
        /// Move the selected Item down on the category list.
        /// </summary>
        protected void down_Click(object sender, EventArgs e)
        {
            // The last item cannot move down. Because the insert comes after the removal, index+1
            // places the item just after its former lower neighbour.
            if (categoryList.SelectedIndex != -1 && categoryList.SelectedIndex != categoryList.Items.Count - 1)
            {
                int swapIndex = categoryList.SelectedIndex + 1;
                ListItem item = categoryList.Items[categoryList.SelectedIndex];

                categoryList.Items.RemoveAt(categoryList.SelectedIndex);
                categoryList.Items.Insert(swapIndex, item);
            }
        }

        /// <summary>
        /// Update the display name of the category item. 
        /// </summary>
        protected void update_Click(object sender, EventArgs e)
        {
            // Only the text changes, so the category Id in Value is kept. A blank or
            // whitespace-only name is ignored and the entered name is trimmed.
            if (categoryList.SelectedIndex != -1 && !string.IsNullOrEmpty(displayName.Text.Trim()))
            {
                ListItem item = categoryList.Items[categoryList.SelectedIndex];
                item.Text = displayName.Text.Trim();
            }
        }



        public override void OnSave()
        {
            SelectedCategorySettingsCollection categoryCollection = new SelectedCategorySettingsCollection();

            foreach (ListItem item in categoryList.Items)
            {
                SelectedCategorySettings settings = new SelectedCategorySettings();
                // Both addCategory_Click and LoadCategoryList fill Value from an integer Id, so
                // the value parses back to that Id.
                settings.CategoryId = int.Parse(item.Value, CultureInfo.InvariantCulture);
                settings.DisplayName = item.Text;

                categoryCollection.Add(settings);
            }

            // The list is written in the list box order, so the saved XML keeps the order set with
            // the up and down buttons.
            XmlSerializerHelper<SelectedCategorySettingsCollection> serializer = new XmlSerializerHelper<SelectedCategorySettingsCollection>();
            string xml = serializer.Serialize(categoryCollection);

            // hdnCategoryList is empty when no stored setting was loaded, and then the queued
            // setting gets no Id.
            AddModuleSettingToCollection(hdnCategoryList.Value, "CategoryBrowserSelectedCategories", xml);
            base.OnSave();
        }

        private bool IsContainListItem(ListBox lstSource, int newItem)
        {
            for (int i = 0; i < lstSource.Items.Count; i++)
            {
                // This overload matches on the Id in Value, whereas the base class's string
                // overload matches on Text.
                if (int.Parse(lstSource.Items[i].Value) == newItem)
                    return true;
            }

            return false;
        }

        private void LoadCategoryList()
        {
            if (Settings != null)
            {
                foreach (ModuleInstanceSetting setting in Settings)
                {
                    // Only the setting with this name is read. If its value is empty, nothing is
                    // deserialized, but its Id is still remembered below.
                    if (setting.Name == "CategoryBrowserSelectedCategories")
                    {
                        if (!string.IsNullOrEmpty(setting.Value))
                        {
                            XmlSerializerHelper<SelectedCategorySettingsCollection> serializer = new XmlSerializerHelper<SelectedCategorySettingsCollection>();
                            SelectedCategorySettingsCollection collection = serializer.Deserialize(setting.Value);

                            foreach (SelectedCategorySettings selectedCategorySettings in collection)
                            {
                                categoryList.Items.Add(new ListItem(selectedCategorySettings.DisplayName, selectedCategorySettings.CategoryId.ToString(CultureInfo.InvariantCulture)));
                            }                                
                        }

                        // The Id is kept even when the stored list was empty, so OnSave passes it
                        // along with the new XML.
                        hdnCategoryList.Value = setting.Id.ToString(CultureInfo.InvariantCulture);
                    }
                }
            }
        }
    }
}
