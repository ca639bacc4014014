/*
 * Adds or edits one product display status inside the product tab's shared in-memory list: a
 * start/end date window with an optional new rank and a search rank. The pdsid query value picks
 * the entry to edit, and a missing or empty value means add, which gets a fresh negative id.
 * OnLoad fills the rank list and, for an edit, the form on first load, and sets the title on every
 * request. OnSave runs Validate before writing the form into the entry; Validate checks required
 * fields, date parsing, date order and overlap with the other entries.
 */
using System;
using System.Linq;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Globalization;

using VerticalPlatform.Core;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using EvlaRix.Helpers;

namespace EvlaRix.ModuleAdmin.Product
{
    public partial class AddEditProductDisplayStatus : DialogBase
    {
        #region Fields

        /// <summary>
        /// Form format for both date boxes, written with the invariant culture; saving and
        /// validation parse with the same culture.
        /// </summary>
        private const string DateFormat = "MM/dd/yyyy";

        #endregion

        #region Properties

        private ProductDisplayStatusCollection ProductDisplayStatusList
        {
            get { return ProductTabInformationModel.ProductDisplayStatusList; }
        }

        public override string Title
        {
            get { return _title; }
        }

        /// <summary>
        /// Id from the pdsid query value, or 0 when it is absent or empty; 0 means add mode
        /// throughout the page.
        /// </summary>
        private int? ProductDisplayStatusId
        {
            get
            {
                if (!String.IsNullOrEmpty(Request.QueryString["pdsid"]))
                {
                    return Convert.ToInt32(Request.QueryString["pdsid"], CultureInfo.InvariantCulture);
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Each read hands out a new temporary id below every existing one and stores it in
        /// ViewState, so later reads keep counting down. The first read scans the list for the
        /// lowest id, starting from 0: ids 5, -1 and -3 give -3, so it returns -4, and the next
        /// read returns -5. Reading this property changes state, so read it once per new entry.
        /// </summary>
        private int NextProductDisplayStatusId
        {
            get
            {
                object idObj = ViewState["CurrentProductDisplayStatusId"];

                int idMin = 0;
                if (idObj != null)
                {
                    idMin = Convert.ToInt32(idObj, CultureInfo.InvariantCulture);
                }
                else
                {

                    foreach (ProductDisplayStatus pl in ProductDisplayStatusList)
                    {
                        if (idMin > pl.Id)
                        {
                            idMin = pl.Id;
                        }
                    }
                }

                ViewState["CurrentProductDisplayStatusId"] = idMin - 1;
                return idMin - 1;
            }
        }

        #endregion

        #region Event Handlers
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Rank options and the edited entry's values are loaded only on the first request, so
            // postbacks keep what the user entered.
            if (!Page.IsPostBack)
            {
                PopulateRanks();
                PopulateProductDisplayStatus();
            }

            // The title is set on every request because _title is not kept between requests.
            if (ProductDisplayStatusId == 0)
            {
                _title = "Add Product Display Status";
            }
            else
            {
                _title = "Edit Product Display Status";
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Adds one option per Rank member after any options already in the list, valued by its
        /// integer and labelled with the site's display name.
        /// </summary>
        private void PopulateRanks()
        {
            foreach (Rank item in Enum.GetValues(typeof(Rank)))
            {
                ddlNewRank.Items.Add(new ListItem(EnumHelper.GetRankDisplayName(item, AdminContext.Current.Site.Id), ((int)item).ToString(CultureInfo.InvariantCulture)));
            }
        }

        private void PopulateProductDisplayStatus()
        {
            // In add mode the lookup uses id 0.
            ProductDisplayStatus displayStatus = ProductDisplayStatusList.FirstOrDefault(p => p.Id == ProductDisplayStatusId);
            if (displayStatus != null)
            {
                if (displayStatus.StartDate.HasValue)
                {
                    this.txtStartDate.Text = displayStatus.StartDate.Value.ToString(DateFormat, CultureInfo.InvariantCulture);
                }
                else
                {
                    this.txtStartDate.Text = string.Empty;
                }
                
                if(displayStatus.EndDate.HasValue)
                {
                    this.txtEndDate.Text = displayStatus.EndDate.Value.ToString(DateFormat, CultureInfo.InvariantCulture);
                }
                else
                {
                    this.txtEndDate.Text = string.Empty;
                }

                // Without a NewRank the list keeps its default selection; a search rank of 0 or
                // less leaves the box empty, matching the 0 stored when the box is left blank on
                // save.
                if (displayStatus.NewRank.HasValue)
                {
                    this.ddlNewRank.SelectedValue = ((int)displayStatus.NewRank.Value).ToString();
                }

                if (displayStatus.SearchRank > 0)
                {
                    this.txtSearchRank.Text = displayStatus.SearchRank.ToString(CultureInfo.InvariantCulture);
                }
            }
        }

        public override void OnSave()
        {
            if (Validate())
            {
                bool isNew = false;
                ProductDisplayStatus displayStatus = null;
                // Edit mode changes the object already in the shared list in place, so only a new
                // entry is appended at the end.
                if (this.ProductDisplayStatusId != 0)
                {
                    displayStatus = this.ProductDisplayStatusList.FirstOrDefault(p => p.Id == this.ProductDisplayStatusId);
                }
                else
                {
                    displayStatus = new ProductDisplayStatus();
                    displayStatus.Id = NextProductDisplayStatusId;
                    isNew = true;
                }

                DateTime newStartDate;
                // Validate has already parsed both dates with the same culture before this point,
                // so these parses succeed.
                if (DateTime.TryParse(this.txtStartDate.Text, CultureInfo.InvariantCulture, DateTimeStyles.None, out newStartDate))
                {
                    displayStatus.StartDate = newStartDate;
                }

                DateTime newEndDate;
                if (DateTime.TryParse(this.txtEndDate.Text, CultureInfo.InvariantCulture, DateTimeStyles.None, out newEndDate))
                {
                    displayStatus.EndDate = newEndDate;
                }

                // The first option counts as no rank and clears NewRank.
                if (ddlNewRank.SelectedIndex != 0)
                {
                    displayStatus.NewRank = (Rank)Enum.Parse(typeof(Rank), ddlNewRank.SelectedValue);
                }
                else
                {
                    displayStatus.NewRank = null;
                }

                // An empty box stores a search rank of 0.
                if (!string.IsNullOrEmpty(txtSearchRank.Text))
                {
                    displayStatus.SearchRank = Convert.ToDouble(txtSearchRank.Text, CultureInfo.InvariantCulture);
                }
                else
                {
                    displayStatus.SearchRank = 0;
                }

                displayStatus.ProductId = ProductTabInformationModel.Product.Id;
                displayStatus.Enabled = true;

                if (isNew)
                {
                    this.ProductDisplayStatusList.Add(displayStatus);
                }
                OnDialogEvent(this, DialogEventResult.Saved, "Product display status saved.", true);
            }
        }

        public override bool Validate()
        {
            bool isValid = true;

            StringBuilder errors = new StringBuilder();

            if (string.IsNullOrEmpty(txtStartDate.Text.Trim()))
            {
                errors.Append("Please enter start date.");
                isValid = false;
            }
            if (string.IsNullOrEmpty(txtEndDate.Text.Trim()))
            {
                errors.Append("Please enter end date.");
                isValid = false;
            }
            // A rank value of -1 with no search rank fails, so at least one of the two must be
            // given.
            if (ddlNewRank.SelectedValue == "-1" && string.IsNullOrEmpty(txtSearchRank.Text.Trim()))
            {
                errors.Append("Please select atleast a New Rank or a Search Rank.");
                isValid = false;
            }

            // Dates are parsed and compared only after all required fields are present.
            if (isValid)
            {
                DateTime newStartDate = new DateTime();
                DateTime newEndDate = new DateTime();
                if (DateTime.TryParse(txtStartDate.Text, CultureInfo.InvariantCulture, DateTimeStyles.None, out newStartDate) &&
                    DateTime.TryParse(txtEndDate.Text, CultureInfo.InvariantCulture, DateTimeStyles.None, out newEndDate))
                {
                    isValid = ValidateDateRange(errors, newStartDate, newEndDate);
                }
                else
                {
                    errors.Append("Invalid date format.");
                    isValid = false;
                }
            }
            // The message is set on every call, and is empty when all checks pass, so any earlier
            // warning is replaced.
            NotifyHelper.SetMessage(errors.ToString(), "warning");
            
            return isValid;
        }

        /// <summary>
        /// Fails when the start is not strictly before the end, so equal dates fail too, or when
        /// the window meets another entry's window. The entry being edited is skipped by its id.
        /// </summary>
        public bool ValidateDateRange(StringBuilder errors, DateTime newStartDate, DateTime newEndDate)
        {
            bool isDateOverlapping = false;
            bool success = true;

            if (newStartDate < newEndDate)
            {
                foreach (ProductDisplayStatus pl in ProductDisplayStatusList)
                {
                    if (ProductDisplayStatusId != pl.Id)
                    {
                        // Inclusive overlap test: new days 10–20 against existing days 15–30 give
                        // 10 <= 30 and 15 <= 20, so they overlap, and windows that share only an
                        // end day also overlap. A null StartDate or EndDate on the other entry
                        // makes the lifted comparison false, so that entry never counts.
                        if (newStartDate <= pl.EndDate && pl.StartDate <= newEndDate)
                        {
                            isDateOverlapping = true;
                            break;
                        }
                    }
                }
            }
            else
            {
                errors.Append("Start date cannot be greater than end date.");
                success = false;
            }

            if (isDateOverlapping)
            {
                errors.Append("Date ranges cannot be overlapped.");
                success = false;
            }

            return success;
        }

        #endregion

        #region Cleanup
        /// <summary>
        /// Title text chosen in OnLoad; it is empty until then.
        /// </summary>
        private string _title = string.Empty;

        #endregion
    }
}
