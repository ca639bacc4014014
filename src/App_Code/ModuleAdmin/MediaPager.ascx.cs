/*
 * Renders a numeric pager of first, previous, page-number, next and last links into a placeholder.
 * Paging works in one of two modes. In postback mode the links are LinkButtons: a click stores the
 * chosen page in ViewState and raises PageIndexClickEvent. Otherwise the links are HyperLinks
 * whose URLs rewrite a query-string parameter, and the current page is read back from that
 * parameter. The pager is rebuilt in Page_Load on every request, using TotalRecords and
 * RecordsPerPage. The number of page links shown is taken from the "MediaSitePagerSize" app
 * setting.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace EvlaRix.ModuleAdmin
{
    public class MediaPager : System.Web.UI.UserControl
    {
        /// <summary>
        /// Raised after a LinkButton click has stored the new page number. A handler must be
        /// subscribed before any link is clicked, because the event is invoked without a null
        /// check.
        /// </summary>
        public delegate void PageIndexClick();
        public event PageIndexClick PageIndexClickEvent;

        protected Panel pnlPager;
        protected PlaceHolder phPager;

        private const string _enablePageCss = "enablePage";
        private const string _disablePageCss = "disablePage";
        private const string _selectedPageCss = "selectedPage";
        /// <summary>
        /// This must be set to a positive value before CreatePager runs, because the page count
        /// divides by it.
        /// </summary>
        private int _recordsPerPage;
        /// <summary>
        /// This is the width of the window of numbered links. It is replaced in Page_Load by the
        /// app setting value.
        /// </summary>
        private int _noOfPagesToDisplay = 10;
        private string _pageIndexParameter = "pageInd";
        private bool _postBackPager = true;

        public bool PostBackPager
        {
            get { return _postBackPager; }
            set { _postBackPager = value; }
        }

        public string PageIndexParameter
        {
            get
            {
                return _pageIndexParameter;
            }
            set
            {
                _pageIndexParameter = value;
            }
        }

        /// <summary>
        /// Kept in ViewState, so the total survives postbacks. A missing entry reads as 0, and with
        /// a total of 0 no pager is drawn.
        /// </summary>
        public int TotalRecords
        {
            get
            {
                if (ViewState["TotalRecords"] == null)
                {
                    return 0;
                }
                else
                {
                    return ((int)ViewState["TotalRecords"]);
                }
            }
            set
            {
                ViewState["TotalRecords"] = value;
            }
        }


        /// <summary>
        /// When true, CurrentPageNumber reads as 1 whatever is stored in ViewState or the query
        /// string.
        /// </summary>
        public bool ResetPager { get; set; }

        /// <summary>
        /// In postback mode the page comes from ViewState; otherwise it comes from the query-string
        /// parameter, and a missing or non-numeric value gives 1. The setter always writes
        /// ViewState, which only postback mode reads.
        /// </summary>
        public int CurrentPageNumber
        {
            get
            {
                int currentIndex = 1;
                if (!ResetPager)
                {
                    if (PostBackPager)
                    {
                        if (ViewState["CurrentPageNumber"] != null)
                        {
                            currentIndex = (int)ViewState["CurrentPageNumber"];
                        }
                    }
                    else
                    {
                        string pageindexParamValue = Request.QueryString[PageIndexParameter];
                        int temp = 0;
                        if (!string.IsNullOrEmpty(pageindexParamValue) && int.TryParse(pageindexParamValue, out temp))
                        {
                            currentIndex = temp;
                        }
                    }
                }
                return currentIndex;
            }
            set
            {
                ViewState["CurrentPageNumber"] = value;
            }
        }

        /// <summary>
        /// Falls back to 10 when the app setting is missing or not an integer.
        /// </summary>
        private int MediaSitePagerSize
        {
            get
            {
                string mediaSitePagerSize = System.Configuration.ConfigurationManager.AppSettings["MediaSitePagerSize"];
                if (!string.IsNullOrEmpty(mediaSitePagerSize))
                {
                    int tempPageSize = 0;
                    if (int.TryParse(mediaSitePagerSize, out tempPageSize))
                    {
                        return tempPageSize;
                    }
                }
                return 10;
            }
        }
        public int RecordsPerPage
        {
            get
            {
                return _recordsPerPage;
            }
            set
            {
                _recordsPerPage = value;
            }
        }

        /// <summary>
        /// For page 3 at 10 rows per page the rows are 21 to 30. The ending row is not limited to
        /// TotalRecords, so with 25 records page 3 still ends at 30.
        /// </summary>
        public int StartingRowNumber
        {
            get
            {
                return GetStartingRowNumber();
            }
        }

        public int EndingRowNumber
        {
            get
            {
                return GetEndingRowNumber();
            }
        }

        public int TotalPageCount
        {
            get
            {
                return GetTotalPageCount();
            }
        }

        /// <summary>
        /// The links are created again on every request. ASP.NET needs the same dynamic LinkButtons
        /// to exist again on postback so it can send a click to lnkPage_Click.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            _noOfPagesToDisplay = MediaSitePagerSize;
            CreatePager();
        }

        /// <summary>
        /// Clears and rebuilds the pager. Nothing is drawn for zero records or for a single page.
        /// </summary>
        public void CreatePager()
        {
            phPager.Controls.Clear();
            if (TotalRecords != 0)
            {
                int totalPageCount = GetTotalPageCount();
                if (totalPageCount > 1)
                {
                    if (CurrentPageNumber == 1)
                    {
                        // On the first page the "<<" and "<" links are created but hidden (visible
                        // false), so the layout just starts with the page numbers.
                        AddRedirectPageLink("<<", 0, false, false, _disablePageCss);
                        AddRedirectPageLink("<", 0, false, false, _disablePageCss);
                       
                    }
                    else
                    {
                        AddRedirectPageLink("<<", 1, true, true, _enablePageCss);
                        AddRedirectPageLink("<", CurrentPageNumber - 1, true, true, _enablePageCss);
                    }
                    // The window is centred on the current page. With 10 links, page 12 of 30
                    // gives pages 7 to 16, with " ... " on both sides. Page 28 gives 23 to 30,
                    // with a leading " ... " only.
                    int pagerStartIndex = GetPagerStartIndex();
                    int pagerEndIndex = GetPagerEndIndex(totalPageCount, pagerStartIndex);
                    if (pagerStartIndex > 1)
                    {
                        AddText(" ... ", _enablePageCss);
                    }
                    for (int i = pagerStartIndex; i < pagerEndIndex + 1; i++)
                    {
                        if (i == CurrentPageNumber)
                        {
                            // The current page is shown as a disabled link with the selected
                            // style, so it cannot be clicked.
                            AddRedirectPageLink(i.ToString(CultureInfo.InvariantCulture), i, false, true, _selectedPageCss);
                        }
                        else
                        {
                            AddRedirectPageLink(i.ToString(CultureInfo.InvariantCulture), i, true, true, _enablePageCss);
                        }
                    }
                    if (pagerEndIndex < totalPageCount)
                    {
                        AddText(" ... ", _enablePageCss);
                    }
                    // On the last page the ">" and ">>" links are hidden, matching the first-page
                    // case.
                    if (CurrentPageNumber == totalPageCount)
                    {
                        AddRedirectPageLink(">", 0, false, false, _disablePageCss);
                        AddRedirectPageLink(">>", 0, false, false, _disablePageCss);
                    }
                    else
                    {
                        AddRedirectPageLink(">", CurrentPageNumber + 1, true, true, _enablePageCss);
                        AddRedirectPageLink(">>", totalPageCount, true, true, _enablePageCss);
                    }

                }
            }
        }

        /// <summary>
        /// Chooses LinkButton or HyperLink from PostBackPager, so CreatePager builds the same
        /// layout in both modes.
        /// </summary>
        private void AddRedirectPageLink(string displayText, int pageIndex, bool enableLink, bool visibleLink, string cssClass)
        {
            if (PostBackPager)
            {
                AddLinkButton(displayText, pageIndex, enableLink, visibleLink, cssClass);
            }
            else
            {
                AddHyperLink(displayText, pageIndex, enableLink, visibleLink, cssClass);
            }
        }

        private void AddHyperLink(string displayText, int pageIndex, bool enableLink, bool visibleLink, string cssClass)
        {
            HyperLink hyperPage = new HyperLink();
            // The ID comes from the display text, which differs for every arrow and page number,
            // so the controls in the placeholder have unique IDs.
            hyperPage.ID = "lnk" + displayText;
            hyperPage.Text = string.Format(CultureInfo.CurrentCulture, " {0} ", displayText);
            hyperPage.Enabled = enableLink;
            hyperPage.CssClass = cssClass;
            hyperPage.Visible = visibleLink;
            hyperPage.NavigateUrl = GetNavigationUrl(pageIndex);
            phPager.Controls.Add(hyperPage);
        }

        /// <summary>
        /// Rebuilds the current URL with the page parameter set to pageIndex and keeps the other
        /// parameters in order. For example, "/list.aspx?sid=3&amp;pageInd=2" with page 5 becomes
        /// "/list.aspx?sid=3&amp;pageInd=5", and "/list.aspx" becomes "/list.aspx?pageInd=5".
        /// </summary>
        private string GetNavigationUrl(int pageIndex)
        {
            string url = Request.Url.ToString();
            string[] urlPortions = url.Split('?');
            string[] parameterList;
            string newParameterString = string.Empty;
            string newNavigationUrl = string.Empty;
            if (urlPortions.Length > 1)
            {
                parameterList = urlPortions[1].Split('&');
                for (int i = 0; i < parameterList.Length; i++)
                {
                    if (parameterList[i].Contains(PageIndexParameter + "="))
                    {
                        parameterList[i] = string.Format(CultureInfo.InvariantCulture, "{0}={1}", PageIndexParameter, pageIndex);
                    }
                    if (string.IsNullOrEmpty(newParameterString))
                    {
                        newParameterString = parameterList[i];
                    }
                    else
                    {
                        newParameterString = string.Format(CultureInfo.InvariantCulture, "{0}&{1}", newParameterString, parameterList[i]);
                    }
                }
                // If the page parameter was not already in the query, it is appended after the
                // existing parameters.
                if (!urlPortions[1].Contains(PageIndexParameter + "="))
                {
                    newParameterString = string.Format(CultureInfo.InvariantCulture, "{0}&{1}={2}", newParameterString, PageIndexParameter, pageIndex);
                }
                newNavigationUrl = string.Format(CultureInfo.InvariantCulture, "{0}?{1}", urlPortions[0], newParameterString);
            }
            else
            {
                newNavigationUrl = string.Format(CultureInfo.InvariantCulture, "{0}?{1}={2}", urlPortions[0], PageIndexParameter, pageIndex);
            }
            return newNavigationUrl;
        }

        private void AddLinkButton(string displayText, int pageIndex, bool enableLink, bool visibleLink, string cssClass)
        {
            LinkButton linkPage = new LinkButton();
            linkPage.ID = "lnk" + displayText;
            linkPage.Text = string.Format(CultureInfo.CurrentCulture, " {0} ", displayText);
            linkPage.Enabled = enableLink;
            linkPage.CssClass = cssClass;
            linkPage.Visible = visibleLink;
            // The target page is carried in CommandArgument and read back in lnkPage_Click.
            linkPage.CommandArgument = pageIndex.ToString(CultureInfo.InvariantCulture);
            linkPage.Click += new EventHandler(lnkPage_Click);
            phPager.Controls.Add(linkPage);
        }

        private int GetStartingRowNumber()
        {
            int startingRowNumber = (_recordsPerPage * (CurrentPageNumber - 1) + 1);
            return startingRowNumber;
        }

        private int GetEndingRowNumber()
        {
            int endingRowNumber = (_recordsPerPage * CurrentPageNumber);
            return endingRowNumber;
        }

        /// <summary>
        /// Stores the clicked page in ViewState before raising the event, so listeners read the new
        /// CurrentPageNumber.
        /// </summary>
        protected void lnkPage_Click(object sender, EventArgs e)
        {
            LinkButton linkButton = (LinkButton)sender;
            CurrentPageNumber = int.Parse(linkButton.CommandArgument, CultureInfo.InvariantCulture);
            PageIndexClickEvent();
        }

        public void ResetCurrentPage()
        {
            CurrentPageNumber = 1;
        }

        private void AddText(string text, string cssClass)
        {
            Label lblText = new Label();
            lblText.Text = text;
            lblText.CssClass = cssClass;
            phPager.Controls.Add(lblText);
        }

        private int GetPagerStartIndex()
        {
            int startIndex = 0;
            // _noOfPagesToDisplay / 2 is integer division, so 10 and 11 both give 5 before the
            // truncation.
            double halfvalue = _noOfPagesToDisplay / 2;
            int halfValueToDisplay = Convert.ToInt32(Math.Truncate(halfvalue));
            // Near the start the window is pinned to page 1 and does not go below it.
            if (halfValueToDisplay >= CurrentPageNumber)
            {
                startIndex = 1;
            }
            else
            {
                startIndex = CurrentPageNumber - halfValueToDisplay;
            }
            return startIndex;
        }

        /// <summary>
        /// The window keeps its full width unless that would pass the last page, in which case it
        /// stops at totalPages.
        /// </summary>
        private int GetPagerEndIndex(int totalPages, int pagerStartIndex)
        {
            int endIndex = 0;
            if ((pagerStartIndex + _noOfPagesToDisplay) <= totalPages)
            {
                endIndex = pagerStartIndex + _noOfPagesToDisplay - 1;
            }
            else
            {
                endIndex = totalPages;
            }
            return endIndex;
        }

        /// <summary>
        /// Ceiling division: 25 records at 10 per page gives 2 full pages plus 1, so 3 pages, and
        /// 30 records gives exactly 3.
        /// </summary>
        private int GetTotalPageCount()
        {
            int totalPageCount = 0;
            if (TotalRecords % _recordsPerPage == 0)
            {
                totalPageCount = TotalRecords / _recordsPerPage;
            }
            else
            {
                totalPageCount = (TotalRecords / _recordsPerPage) + 1;
            }
            return totalPageCount;
        }
    }
}
