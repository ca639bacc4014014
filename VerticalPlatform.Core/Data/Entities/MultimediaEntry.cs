/*
 * Gives one product multimedia item typed properties whose values live in that item's named
 * settings. Each property reads through GetSetting, which finds the first setting with that exact
 * name and falls back to a default when it is missing. Each property writes through SetSetting,
 * which updates that setting or appends a new one to the held collection. SortOrder is the
 * exception and goes straight to the item itself.
 */
using System;
using System.Globalization;
using System.Linq;
using VerticalPlatform.Core.Data.Collections;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A product's multimedia item as its dialog edits it: the item (its product and sort order) and what it shows, kept in the
    /// item's settings under the names of these properties.
    /// </summary>
    [Serializable]
    public class MultimediaEntry
    {
        /// <summary>
        /// Neither argument is checked: a null item fails only when SortOrder is used, and a null
        /// collection fails at the first setting property used.
        /// </summary>
        public MultimediaEntry(ProductMultimediaItem multimediaItem, ProductMultimediaItemSettingCollection settings)
        {
            this.MultimediaItem = multimediaItem;
            this.Settings = settings;
        }

        public ProductMultimediaItem MultimediaItem { get; private set; }

        public ProductMultimediaItemSettingCollection Settings { get; private set; }

        public MultimediaType MultimediaType
        {
            // A missing setting reads as 1 (Image). A stored value that is not an
            // invariant-culture integer makes int.Parse throw, and an integer outside the enum
            // casts without error.
            get { return (MultimediaType)int.Parse(this.GetSetting("MultimediaType") ?? "1", CultureInfo.InvariantCulture); }
            set { this.SetSetting("MultimediaType", ((int)value).ToString(CultureInfo.InvariantCulture)); }
        }

        public string MediaItemName
        {
            // A missing setting and one stored empty both read as empty, and so does a stored
            // null.
            get { return this.GetSetting("MediaItemName") ?? string.Empty; }
            set { this.SetSetting("MediaItemName", value); }
        }

        public string Title
        {
            get { return this.GetSetting("Title") ?? string.Empty; }
            set { this.SetSetting("Title", value); }
        }

        public string ThumbnailImageLink
        {
            get { return this.GetSetting("ThumbnailImageLink") ?? string.Empty; }
            set { this.SetSetting("ThumbnailImageLink", value); }
        }

        public LinkType LinkType
        {
            // A missing setting reads as the value 0.
            get { return (LinkType)int.Parse(this.GetSetting("LinkType") ?? "0", CultureInfo.InvariantCulture); }
            set { this.SetSetting("LinkType", ((int)value).ToString(CultureInfo.InvariantCulture)); }
        }

        public string TargetLink
        {
            get { return this.GetSetting("TargetLink") ?? string.Empty; }
            set { this.SetSetting("TargetLink", value); }
        }

        public int SortOrder
        {
            get { return this.MultimediaItem.SortOrder; }
            set { this.MultimediaItem.SortOrder = value; }
        }

        private string GetSetting(string name)
        {
            // The match is exact and case-sensitive; if several settings share a name, the first
            // one wins.
            ProductMultimediaItemSetting setting = this.Settings.FirstOrDefault(s => s.SettingName == name);
            return setting == null ? null : setting.SettingValue;
        }

        /// <summary>
        /// A new setting gets only its name, leaving Id and the item id at 0, and a null value is
        /// stored as null.
        /// </summary>
        private void SetSetting(string name, string value)
        {
            ProductMultimediaItemSetting setting = this.Settings.FirstOrDefault(s => s.SettingName == name);
            if (setting == null)
            {
                setting = new ProductMultimediaItemSetting { SettingName = name };
                this.Settings.Add(setting);
            }

            setting.SettingValue = value;
        }
    }
}
