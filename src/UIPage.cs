/*
 * Describes a site's pages as a tree: UIPages pairs a site id with a page list, and each UIPage
 * carries its parent's name and id and its own list of child pages.
 */
using System.Collections.Generic;

namespace EvlaRix.Services
{
    public class UIPages
    {
        public int SiteId { get; set; }
        /// <summary>
        /// Starts as an empty list, so UIPageList is not null unless a caller sets it to null.
        /// </summary>
        private List<UIPage> _pages = new List<UIPage>();
        public List<UIPage> UIPageList
        {
            get
            {
                return _pages;
            }
            set
            {
                _pages = value;
            }
        }
    }

    public class UIPage
    {
        public int PageId { get; set; }
        public string PageName { get; set; }
        public string ParentPageName { get; set; }
        /// <summary>
        /// Nullable, so a page can have no parent id.
        /// </summary>
        public int? ParentPageId { get; set; }
        /// <summary>
        /// Starts empty, so a page without children gives an empty list rather than null.
        /// </summary>
        private List<UIPage> _childPages = new List<UIPage>();
        public List<UIPage> ChildPages
        {
            get
            {
                return _childPages;
            }
            set
            {
                _childPages = value;
            }
        }
    }
}
