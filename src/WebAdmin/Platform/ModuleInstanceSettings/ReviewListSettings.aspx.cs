/*
 * Edits the stored settings of a review list module instance inside an admin settings dialog. On
 * the first request it fills the option lists, then walks the stored settings by name and presets
 * each matching control. Later postbacks only run the button handlers, which add, remove and
 * reorder items in the display-setting and review-type list boxes. OnSave checks that at least one
 * display setting was chosen. If so, it hands every control's current value to the base
 * collection, together with the setting name and the Id kept in the paired HiddenField. Display
 * settings keep one conflict rule: Disabled cannot be combined with the image or published-date
 * entries.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;

namespace EvlaRix.Platform.ModuleInstanceSettings
{
               
    public class ReviewListSettings : DialogSettingBase
    {
        #region "Fields"
        /// <summary>
        /// Suffix for the error text built in ElementSelected, so a refused entry reads like "X
        /// already exists".
        /// </summary>
        private const string ExitsMessage = " already exists";
        MediaService _mediaService = ServiceFactory.CreateService<MediaService>();
        /// <summary>
        /// Used for review type lookups, both the site's full list for the dropdown and single
        /// types by Id when the saved filter is restored.
        /// </summary>
        ArticleService _articleService = ServiceFactory.CreateService<ArticleService>();

        /// <summary>
        /// Each input control below comes with a HiddenField. The two list settings, ProviderModule
        /// and ProviderCondition write the stored setting's Id into theirs when loading, and the
        /// others are handed to SetControlValue. OnSave passes every HiddenField value back as the
        /// first argument to AddModuleSettingToCollection, beside the setting name.
        /// </summary>
        protected DropDownList reviewListDisplaySettingDropDownList;
        protected Button addDisplaySettings;
        protected ListBox reviewListDisplaySettingList;
        protected Button moveUpDisplaySetting;
        protected Button moveDownDisplaySetting;
        protected Button removeDisplaySetting;
        protected HiddenField reviewDisplaySettingsValueHidden;

        protected TextBox reviewSynopsisLength;
        protected HiddenField reviewSynopsisLengthHidden;
        protected RegularExpressionValidator reviewSynopsisLengthValidator;

        protected DropDownList reviewTypeDropDownList;
        protected Button addReviewTypeFilter;
        protected ListBox reviewTypeFilterList;
        protected Button removeReviewTypeFilter;
        protected HiddenField reviewListFilterByReviewTypeHidden;

        protected DropDownList reviewThumbSizeDropDownList;
        protected HiddenField reviewThumbSizeHidden;

        protected TextBox reviewListPageSizeText;
        protected HiddenField reviewListPageSizeHidden;
        protected RegularExpressionValidator reviewListPageSizeValidator;
        protected RequiredFieldValidator reviewListPageSizeRequiredField;

        protected CheckBox reviewListFilterByVendorCheck;
        protected HiddenField reviewListFilterByVendorHidden;

        protected CheckBox reviewListFilterByProductCheck;
        protected HiddenField reviewListFilterByProductHidden;

        protected TextBox maximumNumberOfReviewsVal;
        protected HiddenField maximumNumberOfReviewsValHidden;
        protected RegularExpressionValidator maxNumberOfReviewsValidator;

        protected TextBox customWriteAReviewText;
        protected HiddenField customWriteAReviewTextHidden;

        protected TextBox customBeTheFirstToWriteAReviewText;
        protected HiddenField customBeTheFirstToWriteAReviewTextHidden;

        protected RadioButtonList writeAReviewLinkLocation;
        protected HiddenField writeAReviewLinkLocationHidden;

        protected CheckBox displayCustomTitle;
        protected HiddenField displayCustomTitleHidden;

        protected CheckBox displayTotalReviewsCheck;
        protected HiddenField displayTotalReviewsHidden;

        protected CheckBox hideWhenEmptyCheck;
        protected HiddenField hideWhenEmptyHidden;

        protected CheckBox ShowReviewsDisabledProductsCheck;
        protected HiddenField ShowReviewsDisabledProductsHidden;

        protected CheckBox ReviewListPrioritizeThumbnailCheck;
        protected HiddenField ReviewListPrioritizeThumbnailHidden;

        /// <summary>
        /// Item values are module instance Ids, with an empty value for the "- None -" entry.
        /// </summary>
        protected DropDownList pageModuleList;
        protected HiddenField hdnPageModuleList;

        /// <summary>
        /// Item values are ModuleDependencyType member names, while the stored setting holds the
        /// member's integer.
        /// </summary>
        protected DropDownList providerConditionType;
        protected HiddenField hdnProviderConditionType;
        #endregion

        #region "Properties"

        public override string Title
        {
            get
            {
                return "Review List";
            }
        }

        #endregion

        #region "Events"

        /// <summary>
        /// Nothing inside the IsPostBack check runs on postbacks, so it does not overwrite what the
        /// button handlers have changed in the lists.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            if (!IsPostBack)
            {
                // These three option lists are filled before the settings loop because the loop
                // selects stored values in these dropdowns, and a value can only select an item
                // that is already present.
                LoadReviewImageSizes();
                PopulateModules();
                PopulateDependencyTypes();

                // With no Settings the controls keep their markup defaults and only the option
                // lists are filled.
                if (Settings != null)
                {
                    foreach (ModuleInstanceSetting setting in Settings)
                    {
                        // Matching is on the exact setting name, and a name not listed here is
                        // ignored. The same names are written again in OnSave, so both places must
                        // change together.
                        switch (setting.Name)
                        {
                            case "ReviewListDisplaySetting":
                                PopulateReviewListDisplaySettings(setting);
                                break;
                            case "ReviewListThumbnailSize":
                                SetControlValue(reviewThumbSizeDropDownList, setting, reviewThumbSizeHidden);
                                break;
                            case "ReviewListPageSize":
                                SetControlValue(reviewListPageSizeText, setting, reviewListPageSizeHidden);
                                break;
                            case "ReviewListFilterByProduct":
                                SetControlValue(reviewListFilterByProductCheck, setting, reviewListFilterByProductHidden);
                                break;
                            case "ReviewListFilterByVendor":
                                SetControlValue(reviewListFilterByVendorCheck, setting, reviewListFilterByVendorHidden);
                                break;
                            case "ReviewListFilterByReviewType":
                                PopulateReviewListFilterByReviewTypeSettings(setting);
                                break;
                            case "ReviewListMaxNumber":
                                SetControlValue(maximumNumberOfReviewsVal, setting, maximumNumberOfReviewsValHidden);
                                break;
                            case "ReviewListSynopsisLength":
                                SetControlValue(reviewSynopsisLength, setting, reviewSynopsisLengthHidden);
                                break;
                            case "CustomWriteAReviewText":
                                SetControlValue(customWriteAReviewText, setting, customWriteAReviewTextHidden);
                                break;
                            case "CustomBeTheFirstToWriteAReviewText":
                                SetControlValue(customBeTheFirstToWriteAReviewText, setting, customBeTheFirstToWriteAReviewTextHidden);
                                break;
                            case "WriteAReviewLinkLocation":
                                SetControlValue(writeAReviewLinkLocation, setting, writeAReviewLinkLocationHidden);
                                break;
                            case "DisplayCustomTitle":
                                SetControlValue(displayCustomTitle, setting, displayCustomTitleHidden);
                                break;
                            case "DisplayTotalReviewsCount":
                                SetControlValue(displayTotalReviewsCheck, setting, displayTotalReviewsHidden);
                                break;
                            case "ProviderModule":
                                // Keeps the stored Id and selects the saved module instance Id. An
                                // empty stored value selects the "- None -" item added by
                                // PopulateModules.
                                hdnPageModuleList.Value = setting.Id.ToString(CultureInfo.InvariantCulture);
                                pageModuleList.SelectedValue = setting.Value;
                                break;
                            case "ProviderCondition":
                                hdnProviderConditionType.Value = setting.Id.ToString(CultureInfo.InvariantCulture);
                                // The stored value is the enum's integer, but the items bound in
                                // PopulateDependencyTypes carry member names. The integer is
                                // therefore cast to ModuleDependencyType and turned into its name,
                                // so a stored "1" selects whichever member has value 1.
                                providerConditionType.SelectedValue = ((ModuleDependencyType)Convert.ToInt32(setting.Value)).ToString();
                                    break;
                            case "HideProductReviewsWhenEmpty":
                                SetControlValue(hideWhenEmptyCheck, setting, hideWhenEmptyHidden);
                                break;

                            case "ShowReviewsForDisabledProducts":
                                SetControlValue(ShowReviewsDisabledProductsCheck, setting, ShowReviewsDisabledProductsHidden);
                                break;

                            case "ReviewListPrioritizeThumbnail":
                                SetControlValue(ReviewListPrioritizeThumbnailCheck, setting, ReviewListPrioritizeThumbnailHidden);
                                break;

                        }
                    }
                }
                // These fill only the dropdowns that feed the Add buttons. The loop above does not
                // touch them, so running them afterwards does not affect what was restored.
                LoadReviewListDisplaySettings();
                LoadReviewTypes();
            }
        }

        #region "Review List Display Setting Events"

        /// <summary>
        /// Lists every ReviewListDisplaySetting member with its display name from EnumHelper and
        /// its integer as invariant text, the same form PopulateReviewListDisplaySettings reads
        /// back. Clearing first prevents items from doubling if this runs again.
        /// </summary>
        private void LoadReviewListDisplaySettings()
        {
            reviewListDisplaySettingDropDownList.Items.Clear();

            foreach (int value in Enum.GetValues(typeof(ReviewListDisplaySetting)))
            {
                string id = value.ToString(CultureInfo.InvariantCulture);
                string name = EnumHelper.ReviewListDisplaySettings((ReviewListDisplaySetting)value);
                reviewListDisplaySettingDropDownList.Items.Add(new ListItem(name, id));
            }
        }

        /// <summary>
        /// Adds the dropdown's current choice only if no item with the same text is already listed
        /// and ElementSelected finds no conflict with Disabled. ElementSelected shows its own error
        /// when it refuses. The new item keeps the enum integer as its value.
        /// </summary>
        protected void AddDisplaySettings_Click(object sender, EventArgs e)
        {
            if (!IsItemAdded(reviewListDisplaySettingDropDownList.SelectedItem.Text, reviewListDisplaySettingList))
            {
                if (!ElementSelected(
                    reviewListDisplaySettingDropDownList.SelectedItem.Text,
                    (ReviewListDisplaySetting)int.Parse(reviewListDisplaySettingDropDownList.SelectedItem.Value, CultureInfo.InvariantCulture),
                    reviewListDisplaySettingList))
                {
                    string id = reviewListDisplaySettingDropDownList.SelectedItem.Value;
                    string name = reviewListDisplaySettingDropDownList.SelectedItem.Text;

                    if (!string.IsNullOrEmpty(name))
                    {
                        reviewListDisplaySettingList.Items.Add(new ListItem(name, id));
                    }
                }
            }
        }

        /// <summary>
        /// Removes the selected item and reinserts it one slot higher. With [A, B, C] and C
        /// selected, newIndex is 1, removal leaves [A, B] and insertion gives [A, C, B]. The
        /// ListItem keeps its Selected flag, so it stays selected for another click. Nothing
        /// happens with no selection or at the top.
        /// </summary>
        protected void MoveUpDisplaySetting_Click(object sender, EventArgs e)
        {
            if (reviewListDisplaySettingList.SelectedIndex != -1)
            {
                if (reviewListDisplaySettingList.SelectedIndex != 0)
                {
                    int newIndex = reviewListDisplaySettingList.SelectedIndex - 1;
                    ListItem item = reviewListDisplaySettingList.Items[reviewListDisplaySettingList.SelectedIndex];
                    reviewListDisplaySettingList.Items.RemoveAt(reviewListDisplaySettingList.SelectedIndex);
                    reviewListDisplaySettingList.Items.Insert(newIndex, item);
                }
            }
        }

        /// <summary>
        /// newIndex is taken before removal. With [A, B, C] and A selected it is 1, removal leaves
        /// [B, C] and insertion gives [B, A, C]. The last item cannot move further down.
        /// </summary>
        protected void MoveDownDisplaySetting_Click(object sender, EventArgs e)
        {
            if (reviewListDisplaySettingList.SelectedIndex != -1)
            {
                if (reviewListDisplaySettingList.SelectedIndex != reviewListDisplaySettingList.Items.Count - 1)
                {
                    int newIndex = reviewListDisplaySettingList.SelectedIndex + 1;
                    ListItem item = reviewListDisplaySettingList.Items[reviewListDisplaySettingList.SelectedIndex];
                    reviewListDisplaySettingList.Items.RemoveAt(reviewListDisplaySettingList.SelectedIndex);
                    reviewListDisplaySettingList.Items.Insert(newIndex, item);
                }
            }
        }

        /// <summary>
        /// Nothing happens when no item is selected.
        /// </summary>
        protected void RemoveDisplaySetting_Click(object sender, EventArgs e)
        {
            if (reviewListDisplaySettingList.SelectedIndex != -1)
            {
                reviewListDisplaySettingList.Items.RemoveAt(reviewListDisplaySettingList.SelectedIndex);
            }
        }

        /// <summary>
        /// When validation fails no setting is added, yet base.OnSave still runs afterwards. Each
        /// call pairs the Id from a HiddenField with the fixed setting name also matched in OnInit
        /// and with the control's current value. A name changed here alone would no longer be
        /// restored on load.
        /// </summary>
        public override void OnSave()
        {
            if (ValidateSettings())
            {
                AddModuleSettingToCollection(reviewDisplaySettingsValueHidden.Value, "ReviewListDisplaySetting", GetControlValue(reviewListDisplaySettingList));
                AddModuleSettingToCollection(reviewThumbSizeHidden.Value, "ReviewListThumbnailSize", GetControlValue(reviewThumbSizeDropDownList));
                AddModuleSettingToCollection(reviewListPageSizeHidden.Value, "ReviewListPageSize", GetControlValue(reviewListPageSizeText));
                AddModuleSettingToCollection(reviewListFilterByProductHidden.Value, "ReviewListFilterByProduct", GetControlValue(reviewListFilterByProductCheck));
                AddModuleSettingToCollection(reviewListFilterByVendorHidden.Value, "ReviewListFilterByVendor", GetControlValue(reviewListFilterByVendorCheck));
                AddModuleSettingToCollection(reviewListFilterByReviewTypeHidden.Value, "ReviewListFilterByReviewType", GetControlValue(reviewTypeFilterList));
                AddModuleSettingToCollection(maximumNumberOfReviewsValHidden.Value, "ReviewListMaxNumber", GetControlValue(maximumNumberOfReviewsVal));
                AddModuleSettingToCollection(reviewSynopsisLengthHidden.Value, "ReviewListSynopsisLength", GetControlValue(reviewSynopsisLength));
                AddModuleSettingToCollection(customWriteAReviewTextHidden.Value, "CustomWriteAReviewText", GetControlValue(customWriteAReviewText));
                AddModuleSettingToCollection(customBeTheFirstToWriteAReviewTextHidden.Value, "CustomBeTheFirstToWriteAReviewText", GetControlValue(customBeTheFirstToWriteAReviewText));
                AddModuleSettingToCollection(displayCustomTitleHidden.Value, "DisplayCustomTitle", GetControlValue(displayCustomTitle));
                AddModuleSettingToCollection(writeAReviewLinkLocationHidden.Value, "WriteAReviewLinkLocation", GetControlValue(writeAReviewLinkLocation));
                AddModuleSettingToCollection(displayTotalReviewsHidden.Value, "DisplayTotalReviewsCount", GetControlValue(displayTotalReviewsCheck));
                // Saved as the selected module instance Id, or empty for "- None -".
                AddModuleSettingToCollection(hdnPageModuleList.Value, "ProviderModule", pageModuleList.SelectedValue);
                // Reverses the OnInit conversion: the selected member name is parsed back to
                // ModuleDependencyType and saved as its integer text.
                AddModuleSettingToCollection(hdnProviderConditionType.Value, "ProviderCondition", Convert.ToInt32(Enum.Parse(typeof(ModuleDependencyType), providerConditionType.SelectedValue)).ToString());
                AddModuleSettingToCollection(hideWhenEmptyHidden.Value, "HideProductReviewsWhenEmpty", GetControlValue(hideWhenEmptyCheck));
                AddModuleSettingToCollection(ShowReviewsDisabledProductsHidden.Value, "ShowReviewsForDisabledProducts", GetControlValue(ShowReviewsDisabledProductsCheck));
                AddModuleSettingToCollection(ReviewListPrioritizeThumbnailHidden.Value, "ReviewListPrioritizeThumbnail", GetControlValue(ReviewListPrioritizeThumbnailCheck));
            }
            base.OnSave();
        }

        /// <summary>
        /// Restores the chosen display settings in stored order. The value is split on
        /// DelimitingCharacter, and empty pieces, such as one after a trailing delimiter, are
        /// skipped. Each piece must be an integer, since int.Parse throws otherwise. It becomes the
        /// item value, while EnumHelper supplies the text. The setting Id goes into the hidden
        /// field for OnSave.
        /// </summary>
        private void PopulateReviewListDisplaySettings(ModuleInstanceSetting setting)
        {
            if (setting != null)
            {
                reviewDisplaySettingsValueHidden.Value = setting.Id.ToString(CultureInfo.InvariantCulture);
                string[] settingValues = setting.Value.Split(DelimitingCharacter);

                foreach (string settingValue in settingValues)
                {
                    if (!string.IsNullOrEmpty(settingValue))
                    {
                        reviewListDisplaySettingList.Items.Add(
                            new ListItem(EnumHelper.ReviewListDisplaySettings((ReviewListDisplaySetting)int.Parse(settingValue, CultureInfo.InvariantCulture)), settingValue));
                    }
                }
            }
        }

        /// <summary>
        /// Restores the review-type filter. Each Id in the delimited value is looked up through the
        /// article service. An Id for which GetReviewType returns null is left out of the list, so
        /// it is also left out the next time the settings are saved.
        /// </summary>
        private void PopulateReviewListFilterByReviewTypeSettings(ModuleInstanceSetting setting)
        {
            if (setting != null)
            {
                reviewListFilterByReviewTypeHidden.Value = setting.Id.ToString(CultureInfo.InvariantCulture);
                string[] settingValues = setting.Value.Split(DelimitingCharacter);

                foreach (string settingValue in settingValues)
                {
                    if (!string.IsNullOrEmpty(settingValue))
                    {
                        ReviewType reviewType = _articleService.GetReviewType(int.Parse(settingValue, CultureInfo.InvariantCulture));

                        if (reviewType != null)
                        {
                            reviewTypeFilterList.Items.Add(new ListItem(reviewType.Title, settingValue));
                        }
                    }
                }

            }
        }

        /// <summary>
        /// The only rule checked is that at least one display setting is in the list. Otherwise an
        /// error message is shown and false is returned. The StringBuilder only ever holds that
        /// single sentence.
        /// </summary>
        private bool ValidateSettings()
        {
            bool validList = false;
            StringBuilder sb = new StringBuilder();

            if (reviewListDisplaySettingList.Items.Count > 0)
            {
                validList = true;
            }
            else
            {
                sb.Append("Please Add Review List Display Settings.");
            }
            if (!validList)
            {
                NotifyHelper.SetMessage(sb.ToString(), "error");
            }
            return validList;
        }

        #endregion

        #region "Review Type Filter Settings"

        /// <summary>
        /// The SelectedItem null check covers an empty dropdown, as when the site has no review
        /// types. Duplicates are rejected by item text, so two types with the same title cannot
        /// both be added.
        /// </summary>
        protected void AddReviewTypeFilter_Click(object sender, EventArgs e)
        {
            if (reviewTypeDropDownList.SelectedItem != null && !IsItemAdded(reviewTypeDropDownList.SelectedItem.Text, reviewTypeFilterList))
            {
                string id = reviewTypeDropDownList.SelectedItem.Value;
                string name = reviewTypeDropDownList.SelectedItem.Text;

                if (!string.IsNullOrEmpty(name))
                {
                    reviewTypeFilterList.Items.Add(new ListItem(name, id));
                }
            }
        }

        /// <summary>
        /// Removes the selected filter entry; nothing happens when none is selected.
        /// </summary>
        protected void removeReviewTypeFilter_Click(object sender, EventArgs e)
        {
            if (reviewTypeFilterList.SelectedIndex != -1)
            {
                reviewTypeFilterList.Items.RemoveAt(reviewTypeFilterList.SelectedIndex);
            }
        }
        /// <summary>
        /// Offers the review types of the current admin site, each valued by its Id as invariant
        /// text, which PopulateReviewListFilterByReviewTypeSettings parses back on load.
        /// </summary>
        private void LoadReviewTypes()
        {
            reviewTypeDropDownList.Items.Clear();
            ReviewTypeCollection reviewTypes = _articleService.GetReviewTypeBySiteId(AdminContext.Current.Site.Id);

            foreach (ReviewType reviewType in reviewTypes)
            {
                string id = reviewType.Id.ToString(CultureInfo.InvariantCulture);
                string name = reviewType.Title;
                reviewTypeDropDownList.Items.Add(new ListItem(name, id));
            }
        }

        #endregion

        #region "Helper Methods"

        /// <summary>
        /// Returns true when adding selectedSetting would clash with the list, and in that case
        /// shows the error itself. Disabled excludes ImageV1, ImageV2, ImageV3 and PublishedDate in
        /// both directions. Any other setting is never refused here.
        /// </summary>
        private bool ElementSelected(string selectedText, ReviewListDisplaySetting selectedSetting
                                                                                    , ListBox destinationListBox)
        {
            bool selected = false;
            string message = string.Empty;
            StringBuilder sb = new StringBuilder();

            if (selectedSetting == ReviewListDisplaySetting.Disabled)
            {
                // Collects the text of every conflicting item followed by a comma. With
                // conflicting items X and Y, message becomes "X,Y,", then the trailing comma is
                // removed and ExitsMessage appended, giving "X,Y already exists".
                foreach (ListItem item in destinationListBox.Items)
                {
                    if (int.Parse(item.Value, CultureInfo.InvariantCulture) == (int)ReviewListDisplaySetting.ImageV1
                             || int.Parse(item.Value, CultureInfo.InvariantCulture) == (int)ReviewListDisplaySetting.ImageV2
                             || int.Parse(item.Value, CultureInfo.InvariantCulture) == (int)ReviewListDisplaySetting.ImageV3
                             || int.Parse(item.Value, CultureInfo.InvariantCulture) == (int)ReviewListDisplaySetting.PublishedDate)
                    {
                        sb.Append(item.Text);
                        sb.Append(",");
                    }
                }
                message = sb.ToString();

                if (message.Length != 0)
                {
                    selected = true;
                    message = message.Remove(message.Length - 1, 1);
                    message = message + ExitsMessage;
                    NotifyHelper.SetMessage(message, "error");
                }
            }
            else if ((selectedSetting == ReviewListDisplaySetting.ImageV1)
                || (selectedSetting == ReviewListDisplaySetting.ImageV2)
                || (selectedSetting == ReviewListDisplaySetting.ImageV3)
                || (selectedSetting == ReviewListDisplaySetting.PublishedDate)
                )
            {
                // Adding one of the four entries while Disabled is listed is refused, and the
                // message names the text being added.
                foreach (ListItem item in destinationListBox.Items)
                {
                    if (int.Parse(item.Value, CultureInfo.InvariantCulture) == (int)ReviewListDisplaySetting.Disabled)
                    {
                        selected = true;
                        message = selectedText + ExitsMessage;
                        NotifyHelper.SetMessage(message, "error");
                    }
                }
            }
            return selected;

        }
        /// <summary>
        /// Adds the sizes from GetImageSizes in that order. The text comes from EnumHelper and the
        /// value is the size's integer as invariant text, which a stored ReviewListThumbnailSize
        /// must match to be selected.
        /// </summary>
        private void LoadReviewImageSizes()
        {
            GetImageSizes().ToList<ThumbImagesSize>().ForEach(delegate(ThumbImagesSize size)
            {
                reviewThumbSizeDropDownList.Items.Add(new ListItem(EnumHelper.GetImageSizeExtensionName(size), ((int)size).ToString(CultureInfo.InvariantCulture)));
            });
        }

        /// <summary>
        /// Builds the provider module options: a "- None -" entry with an empty value first, then
        /// each module instance found under "contentPane", valued by ModuleInstanceId.
        /// </summary>
        private void PopulateModules()
        {
            UIModuleInstance[] mImodulesInPages = GetModulesInPage("contentPane");

            pageModuleList.Items.Add(new ListItem("- None -", string.Empty));

            foreach (UIModuleInstance mi in mImodulesInPages)
            {
                string fullName = mi.ModuleText;

                // A module with title "Top" and module text "Reviews" shows as "Top | Reviews";
                // without a title only the module text shows.
                if (!string.IsNullOrEmpty(mi.Title))
                {
                    fullName = string.Format("{0} | {1}", mi.Title, mi.ModuleText);
                }

                pageModuleList.Items.Add(new ListItem(fullName, mi.ModuleInstanceId.ToString(CultureInfo.InvariantCulture)));
            }
        }

        /// <summary>
        /// Binding an array of enum values without text or value fields makes each item's text and
        /// value the member name. That is why OnInit and OnSave convert between names and integers.
        /// </summary>
        private void PopulateDependencyTypes()
        {
            providerConditionType.DataSource = Enum.GetValues(typeof(ModuleDependencyType));
            providerConditionType.DataBind();
        }

        /// <summary>
        /// Only these five sizes, in this order, are offered for the review thumbnail.
        /// </summary>
        private ThumbImagesSize[] GetImageSizes()
        {
            return new[] {
                ThumbImagesSize.Small,
                ThumbImagesSize.MediumLowQuality,
                ThumbImagesSize.MediumHighQuality,
                ThumbImagesSize.Medium,
                ThumbImagesSize.Large
            };
        }
        #endregion
        #endregion       
    }
}
