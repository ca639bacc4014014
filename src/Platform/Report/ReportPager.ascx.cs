/*
 * Pager control that keeps the starting row number and total record count in view state and reads
 * the page size from the rows-per-page text box, defaulting to 10. The host page sets TotalRecords
 * and then calls UpdatePager once data is fetched. Next and Previous shift the starting row by one
 * page size, and Run returns to row 1. Both links are hidden on every load and are shown again
 * only by UpdatePager.
 */
using System;
using System.Globalization;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace EvlaRix.Platform.Report
{
    public partial class ReportPager : UserControl
    {
        #region Properties
        public int StartingRowNumber 
        {
            get
            {
                object startingRowNumber = ViewState["StartingRowNumber"];
                if (startingRowNumber != null)
                {
                    return Convert.ToInt32(startingRowNumber, CultureInfo.InvariantCulture);
                }
                else
                {
                    // With nothing stored yet, paging starts at the first row, 1.
                    return 1;
                }
            }
            set
            {
                ViewState["StartingRowNumber"] = value;
            }
        }

        public int RecordsPerPage 
        {
            get
            {
                int recordsPerPage = 10;
                // A blank or whitespace-only box falls back to 10 rows; any other text is parsed
                // with invariant culture.
                if (!String.IsNullOrEmpty(txtRowsPerPage.Text.Trim()))
                {
                    recordsPerPage = Convert.ToInt32(txtRowsPerPage.Text, CultureInfo.InvariantCulture);
                }

                return recordsPerPage;
            }
            set
            {
                txtRowsPerPage.Text = Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }

        public int TotalRecords
        {
            get
            {
                object totalRecords = ViewState["TotalRecords"];
                if (totalRecords != null)
                {
                    return Convert.ToInt32(totalRecords, CultureInfo.InvariantCulture);
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                ViewState["TotalRecords"] = value;
            }
        }
        #endregion

        #region Event Handlers
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            
            // Hidden on every load so that the links stay hidden on any request where the host
            // does not call UpdatePager.
            lbtnNext.Visible = false;
            lbtnPrevious.Visible = false;

            if (!Page.IsPostBack)
            {
                txtRowsPerPage.Text = "10";
            }
        }

        public void UpdatePager()
        {
            // Next shows only when the next page starts within the total. With start 11 and 10 per
            // page, 31 records gives 21, which is not above 31, so Next shows; with 20 records, 21
            // is above 20, so Next is hidden.
            if ((StartingRowNumber + RecordsPerPage) > TotalRecords)
            {
                lbtnNext.Visible = false;
            }
            else
            {
                lbtnNext.Visible = true;
            }

            if (StartingRowNumber > 1)
            {
                lbtnPrevious.Visible = true;
            }
            else
            {
                lbtnPrevious.Visible = false;
            }

            // The total is formatted with the current culture, unlike the invariant culture used
            // when parsing elsewhere.
            lblTotalRecords.Text = TotalRecords.ToString(CultureInfo.CurrentCulture);
        }

        protected void lbtnNext_Click(object sender, EventArgs e)
        {
            StartingRowNumber = StartingRowNumber + RecordsPerPage;
        }

        protected void lbtnPrevious_Click(object sender, EventArgs e)
        {
            // Steps back one page size; for example, start 21 with 10 per page becomes 11.
            StartingRowNumber = StartingRowNumber - RecordsPerPage;
        }

        protected void btnRun_Click(object sender, EventArgs e)
        {
            StartingRowNumber = 1;            
        }
        #endregion
    }
}
