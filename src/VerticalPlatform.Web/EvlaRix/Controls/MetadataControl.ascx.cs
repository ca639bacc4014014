/*
 * Edits a content item's search metadata (title, description, keywords, robots directive) and
 * which site pages display it. OnLoad fills the robots dropdown and a checkbox list of site pages,
 * ticking boxes from the stored per-page rows. OnPreRender then copies ContentMetadata into the
 * text boxes and dropdown. Save reads the inputs back into ContentMetadata, creating it when null,
 * and, unless custom tag editing is disabled, rebuilds ContentMetadataPageCollection from the
 * checkbox states. Results are left in these two public properties for the caller to use.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web.UI.WebControls;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Admin.Web;

namespace EvlaRix.Controls
{
    public partial class MetadataControl : ControlBase
    {
        /// <summary>
        /// Used by both OnLoad and Save to read the site's pages and the stored per-page metadata
        /// rows.
        /// </summary>
        private readonly PageService _pageService = ServiceFactory.CreateService<PageService>();
        /// <summary>
        /// Defaults to true, so the page checkbox list is filled unless a host sets
        /// ShowRobotsPageList to false.
        /// </summary>
        private bool _showPageList = true;

        /// <summary>
        /// Gets or sets the content metadata.
        /// </summary>
        /// <value>The content metadata.</value>
        public ContentMetadata ContentMetadata { get; set; }

        /// <summary>
        /// Gets or sets the content metadata page collection.
        /// </summary>
        /// <value>The content metadata page collection.</value>
        public ContentMetadataPageCollection ContentMetadataPageCollection { get; set; }

        /// <summary>
        /// Disable custom meta tag editing
        /// </summary>
        public bool DisableCustomMetaTagEditing { get; set; }

        /// <summary>
        /// Display robots page list
        /// </summary>
        public bool ShowRobotsPageList
        {
            get
            {
                return _showPageList;
            } 
            set
            {
                _showPageList = value;
            }
        }
        /// <summary>
        /// Raises the <see cref="E:System.Web.UI.Control.PreRender"/> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs"/> object that contains the event data.</param>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            // Binding here rather than in OnLoad means a ContentMetadata assigned by the host
            // during its own Load or event handlers still reaches the inputs.
            SetControlData();

            if (DisableCustomMetaTagEditing)
            {
                // Only the dvCustomTags container is hidden; the robots dropdown is still bound by
                // SetControlData.
                HideCustomeMetadataControls();
            }
        }

        /// <summary>
        /// Sets the control data.
        /// </summary>
        private void SetControlData()
        {
            // With no metadata the inputs keep whatever they already hold, such as posted values.
            // A blank or whitespace NoIndex selects the empty first robots entry.
            if (ContentMetadata != null)
            {
                // binding for text controls
                txtTitle.Text = ContentMetadata.Title;
                txtDescription.Text = ContentMetadata.Description;
                txtKeywords.Text = ContentMetadata.Keywords;

                // binding for dropdowns
                ddlRobots.SelectedValue = string.IsNullOrWhiteSpace(ContentMetadata.NoIndex) ? string.Empty : ContentMetadata.NoIndex;
            }
        }

        private void HideCustomeMetadataControls()
        {
            dvCustomTags.Visible = false;
        }

        /// <summary>
        /// Raises the <see cref="E:System.Web.UI.Control.Load"/> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs"/> object that contains the event data.</param>
        protected override void OnLoad(EventArgs e)
        {
            // When editing is disabled the dropdown and checkbox list stay empty, and Save skips
            // them under the same flag.
            if (!DisableCustomMetaTagEditing)
            {
                // load the robots dropdown
                this.PopulatePageCategoryDropdown();

                if (_showPageList)
                {
                    // get all the page names
                    var pageCollection = _pageService.GetPagesBySiteIdPageCategoryId(AdminContext.Current.Site.Id, System.Convert.ToInt32(PageCategory.Site, CultureInfo.InvariantCulture));
                    // Rows are looked up by content id and numeric content type; with no
                    // ContentMetadata this stays null and no boxes are ticked from stored data.
                    var contentMetadataPageCollection = ContentMetadata == null ? null : _pageService.GetPageContentMetadataList(ContentMetadata.ContentId, System.Convert.ToInt32(ContentMetadata.ContentType, CultureInfo.InvariantCulture));

                    // A page is added only if no item already has its id, so repeated loads on
                    // postback, where the list keeps its items, do not create duplicates.
                    foreach (Page page in pageCollection)
                    {
                        ListItem item = checkBoxListPageNames.Items.FindByValue(page.Id.ToString(CultureInfo.InvariantCulture));

                        // add the page if it is not listed yet
                        if (item == null)
                            checkBoxListPageNames.Items.Add(new ListItem(page.Name, page.Id.ToString(CultureInfo.InvariantCulture)));
                    }

                    if (contentMetadataPageCollection != null)
                    {
                        // check those that are displayed
                        foreach (ListItem item in checkBoxListPageNames.Items)
                        {
                            foreach (ContentMetadataPage page in contentMetadataPageCollection)
                            {
                                // Item values are page ids written with the invariant culture in
                                // the loop above. Each box takes Displayed from the first row with
                                // its page id; boxes with no matching row keep their current
                                // state.
                                if (System.Convert.ToInt32(item.Value, CultureInfo.InvariantCulture) == page.PageId)
                                {
                                    item.Selected = page.Displayed;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads the robots dropdown.
        /// </summary>
        private void PopulatePageCategoryDropdown()
        {
            // load the robots options
            if (ddlRobots.Items.Count == 0)
            {
                // The empty entry must stay at index 0, because Save treats index 0 as "no
                // directive". The Count check keeps these items from being added a second time.
                ddlRobots.Items.Add(new ListItem(string.Empty));
                ddlRobots.Items.Add(new ListItem("NoIndex"));
                ddlRobots.Items.Add(new ListItem("NoFollow"));
                ddlRobots.Items.Add(new ListItem("NoIndex, NoFollow"));
                ddlRobots.Items.Add(new ListItem("NoIndex, Follow"));
            }
        }

        /// <summary>
        /// Saves this instance.
        /// </summary>
        public override void Save()
        {
            if (ContentMetadata == null)
                ContentMetadata = new ContentMetadata();

            // Every save forces the metadata to the current admin site and marks it enabled.
            ContentMetadata.SiteId = AdminContext.Current.Site.Id;
            ContentMetadata.Enabled = true;
            ContentMetadata.Title = txtTitle.Text.Trim();
            ContentMetadata.Description = txtDescription.Text.Trim();
            ContentMetadata.Keywords = txtKeywords.Text.Trim();

            if (!DisableCustomMetaTagEditing)
            {
                // Index 0 is saved as an empty string, and any other choice as its text; for
                // example, picking the last entry stores "NoIndex, Follow".
                ContentMetadata.NoIndex = ddlRobots.SelectedIndex == 0 ? string.Empty : ddlRobots.SelectedItem.ToString();
                // Starting from the stored rows lets existing rows be updated in place instead of
                // duplicated.
                ContentMetadataPageCollection contentMetadataPages = _pageService.GetPageContentMetadataList(ContentMetadata.ContentId, (int)ContentMetadata.ContentType) ?? new ContentMetadataPageCollection();

                foreach (ListItem checkBoxItem in checkBoxListPageNames.Items)
                {
                    // For example, a box with value "42" updates the row whose PageId is 42; if
                    // there is none, a new row is appended. Rows for pages that are not in the
                    // list are left as they are.
                    ContentMetadataPage contentMetadataPage = contentMetadataPages.FirstOrDefault(x => x.PageId == int.Parse(checkBoxItem.Value, CultureInfo.InvariantCulture));
                    if (contentMetadataPage == null)
                    {
                        contentMetadataPage = new ContentMetadataPage();
                        contentMetadataPages.Add(contentMetadataPage);
                    }

                    contentMetadataPage.PageId = int.Parse(checkBoxItem.Value, CultureInfo.InvariantCulture);
                    // Every row, whether new or existing, is linked to the current metadata id and
                    // enabled.
                    contentMetadataPage.ContentMetadataId = this.ContentMetadata.Id;
                    contentMetadataPage.Displayed = checkBoxItem.Selected;
                    contentMetadataPage.Enabled = true;
                }

                // A collection supplied by the host is cleared and refilled rather than replaced,
                // so any reference the host holds sees the new contents.
                if (ContentMetadataPageCollection == null)
                {
                    ContentMetadataPageCollection = new ContentMetadataPageCollection();
                }
                else
                {
                    ContentMetadataPageCollection.Clear();
                }

                // The result holds all stored rows plus any new ones, including rows for pages
                // that were not listed.
                ContentMetadataPageCollection.AddRange(contentMetadataPages);
            }
        }
    }
}
