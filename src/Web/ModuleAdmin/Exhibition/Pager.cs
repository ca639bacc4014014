/*
 * Renders page links for a list page as an HTML list. OnInit takes the current page from "pi", the
 * configured page size and the current URL. The hosting page sets NumberOfRecords, then
 * OnPreRender works out the page count and which window of numbered links to show. RenderPager
 * writes a div holding a ul into a literal child control. GetPagerUrl builds each link from the
 * current URL with "pi" replaced or appended.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Web.UI;

namespace EvlaRix.ModuleAdmin.Exhibition
{
    public class Pager : UserControl
    {
		private int _currentPageIndex;
		private int _numberOfRecords;
        private int _pageSize;
        private string _baseUrl;
		/// <summary>
		/// This is the width of the window of numbered links, and it defaults to 10.
		/// </summary>
		private int _numberOfPageLinks = 10;
		
		public int CurrentPageIndex
		{
			get { return _currentPageIndex; }
			set { _currentPageIndex = value; }
		}
		
		public int NumberOfRecords
		{
			get { return _numberOfRecords; }
			set { _numberOfRecords = value; }
		}

		public int PageSize
		{
			get { return _pageSize; }
			set { _pageSize = value; }
		}

		public string BaseUrl
		{
			get { return _baseUrl; }
			set { _baseUrl = value; }
		}

		public int NumberOfPageLinks
		{
			get { return _numberOfPageLinks; }
			set { _numberOfPageLinks = value; }
		}

		/// <summary>
		/// Values assigned to CurrentPageIndex, PageSize or BaseUrl before Init are overwritten
		/// here, so changes must be made after Init.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
		    base.OnInit(e);

			_currentPageIndex = 1;
        	
			if(!string.IsNullOrEmpty(Request.QueryString["pi"]))
			{
				_currentPageIndex = int.Parse(Request.QueryString["pi"], CultureInfo.InvariantCulture);
			}

			_pageSize = Configuration.GetPagerSize();
			_baseUrl = Request.Url.AbsoluteUri;
		}

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);

			// Nothing is rendered for zero or negative record counts, or when there is only one
			// page.
			if(_numberOfRecords > 0)
			{
				int numberOfPages = 1;

				// This is ceiling division: 23 records with size 10 give 2 full pages plus a
				// remainder, so 3 pages, while 20 records give exactly 2.
				if(_numberOfRecords%_pageSize == 0)
				{
					numberOfPages = _numberOfRecords / _pageSize;
				}
				else
				{
					numberOfPages = (_numberOfRecords / _pageSize) + 1;
				}

				if(numberOfPages > 1)
				{
					if(numberOfPages <= _numberOfPageLinks)
					{
						// All pages fit in one window, so no First, Prev, Next or Last links are
						// shown. RenderPager shows only indexes greater than 0, so 0 means hidden.
						RenderPager(1, numberOfPages, _currentPageIndex, 0, 0, 0, 0);
					}
					else
					{
						int prevPageIndex = 0;
						int nextPageIndex = 0;
						int firstPageIndex = 0;
						int lastPageIndex = 0;

						int startIndex = 1;
						int endIndex = 1;
						int pageGroupIndex = 1;

						// This finds the 1-based group of width _numberOfPageLinks that holds the
						// current page. With a width of 10, page 10 is in group 1 and page 11 is
						// in group 2.
						if(_currentPageIndex % _numberOfPageLinks == 0)
						{
							pageGroupIndex = _currentPageIndex / _numberOfPageLinks;
						}
						else
						{
							pageGroupIndex = (_currentPageIndex / _numberOfPageLinks) + 1;
						}

						if(_currentPageIndex > _numberOfPageLinks)
						{
							// Group 2 with a width of 10 starts at page 11.
							startIndex = ((pageGroupIndex - 1) * _numberOfPageLinks) + 1;
						}
						
						// First and Prev appear only beyond the first group, and Prev goes to the
						// last page of the previous group, for example 10 when the window starts
						// at 11.
						if(startIndex > _numberOfPageLinks)
						{
							prevPageIndex = startIndex - 1;
							firstPageIndex = 1;
						}

						// This checks whether records run past this window's last page. Starting
						// at 11 with width 10 and size 10, page 20 ends at record 200. With 230
						// records, pages 11–20 show plus Next 21 and Last 23. With exactly 200
						// records, the window ends at 20 with no Next or Last.
						if((startIndex + _numberOfPageLinks - 1) * _pageSize < _numberOfRecords)
						{
							endIndex = startIndex + _numberOfPageLinks - 1;
							nextPageIndex = endIndex + 1;
							lastPageIndex = numberOfPages;
						}
						else
						{
							endIndex = numberOfPages;
						}

						RenderPager(startIndex, endIndex, _currentPageIndex, prevPageIndex, nextPageIndex, firstPageIndex, lastPageIndex);
					}
				}
			}
		}

		/// <summary>
		/// The links are written in the order First, Prev, numbered window, Next, Last. The current
		/// page is an li with class "active" and no link.
		/// </summary>
		private void RenderPager(int startIndex, int endIndex, int currentIndex, 
			int prevPageIndex, int nextPageIndex, int firstPageIndex, int lastPageIndex)
		{
			using (StringWriter sw = new StringWriter(CultureInfo.InvariantCulture))
			{
				using (HtmlTextWriter htmlWriter = new HtmlTextWriter(sw))
				{
					htmlWriter.AddAttribute(HtmlTextWriterAttribute.Class, "pager");
					htmlWriter.RenderBeginTag(HtmlTextWriterTag.Div);

					htmlWriter.RenderBeginTag(HtmlTextWriterTag.Ul);
					
					if (firstPageIndex > 0)
					{
						RenderPageIndex(htmlWriter, firstPageIndex, "First");
					}

					if (prevPageIndex > 0)
					{
						RenderPageIndex(htmlWriter, prevPageIndex, "Prev");
					}

					for (int i = startIndex; i <= endIndex; i++)
					{
						if (i == currentIndex)
						{
							htmlWriter.AddAttribute(HtmlTextWriterAttribute.Class, "active");
							htmlWriter.RenderBeginTag(HtmlTextWriterTag.Li);
							// Visible numbers use the current culture, while URLs use the
							// invariant culture.
							htmlWriter.WriteEncodedText(i.ToString(CultureInfo.CurrentCulture));
							htmlWriter.RenderEndTag();
						}
						else
						{
							RenderPageIndex(htmlWriter, i, string.Empty);
						}
					}

					if (nextPageIndex > 0)
					{
						RenderPageIndex(htmlWriter, nextPageIndex, "Next");
					}

					if (lastPageIndex > 0)
					{
						RenderPageIndex(htmlWriter, lastPageIndex, "Last");
					}

					htmlWriter.RenderEndTag();

					htmlWriter.RenderEndTag();

					this.Controls.Add(new LiteralControl(sw.ToString()));
				}
			}
		}

		private void RenderPageIndex(HtmlTextWriter htmlWriter, int index, string text)
		{
			htmlWriter.RenderBeginTag(HtmlTextWriterTag.Li);

			htmlWriter.AddAttribute(HtmlTextWriterAttribute.Href, GetPagerUrl(index));
			htmlWriter.RenderBeginTag(HtmlTextWriterTag.A);

			if (!string.IsNullOrEmpty(text))
			{
				htmlWriter.WriteEncodedText(text);
			}
			else
			{
				htmlWriter.WriteEncodedText(index.ToString(CultureInfo.CurrentCulture));
			}

			htmlWriter.RenderEndTag();

			htmlWriter.RenderEndTag();
		}

		private string GetPagerUrl(int pageIndex)
		{
			string url = _baseUrl;
			string queryParameterUrl = string.Empty;

			// Replace rewrites every "pi=" followed by digits in the URL. For example,
			// "list.aspx?exvid=5&pi=2" with page 3 becomes "...&pi=3", and "list.aspx" becomes
			// "list.aspx?pi=3".
			Regex piRegex = new Regex("pi=([0-9]+)");

			if (piRegex.IsMatch(url))
			{
				queryParameterUrl = piRegex.Replace(url, "pi=" + pageIndex.ToString(CultureInfo.InvariantCulture));
			}
			else
			{
				if (url.Contains("?"))
				{
					queryParameterUrl = string.Format(CultureInfo.InvariantCulture, "{0}&{1}={2}",
						url, "pi", pageIndex.ToString(CultureInfo.InvariantCulture));
				}
				else
				{
					queryParameterUrl = string.Format(CultureInfo.InvariantCulture, "{0}?{1}={2}",
						url, "pi", pageIndex.ToString(CultureInfo.InvariantCulture));
				}
			}

			return queryParameterUrl;
		}
    }
}
