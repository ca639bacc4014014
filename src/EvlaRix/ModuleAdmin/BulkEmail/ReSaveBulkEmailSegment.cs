/*
 * Builds a new bulk-email segment by merging the recipients of existing segments. The admin
 * filters existing segments by site, type and status, then adds them one at a time to a working
 * list kept in session state; the grid shows that list and can remove rows from it. On save, the
 * recipients of the listed segments are resolved through BulkEmailService and stored under a new
 * segment with the chosen name, type and capped flag. The session list is reset only on the first
 * request of the dialog, so every postback in between sees the same working list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.CompositeEntities;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;
using System.Web.UI.HtmlControls;
using System.Globalization;

namespace EvlaRix.ModuleAdmin.BulkEmail
{
    public class ReSaveBulkEmailSegment : DialogBase
    {
        #region Fields
        protected TextBox segmentName;
        protected RequiredFieldValidator segmentNameRequiredFieldValidator;
        protected RegularExpressionValidator segmentNameRegularExpressionValidator;
        protected DropDownList newSegmentTypeDropDownList;
        protected DropDownList sitesDropDownList;
        protected DropDownList segmentTypeDropDownList;
        protected DropDownList segmentStatus;
        protected DropDownList segmentDropDownList;
        protected RequiredFieldValidator segmentRequiredFieldValidator;
        protected CheckBox cappedApplicableCheckBox;
        protected Button addSegmentButton;
        protected GridView segmentsGridView;
        private SiteService _siteService = ServiceFactory.CreateService<SiteService>();
        private BulkEmailService _bulkEmailService = ServiceFactory.CreateService<BulkEmailService>();
        /// <summary>
        /// Filled by RetrieveSegmentRecipients and read by OnSave straight after it, within the
        /// same request.
        /// </summary>
        private StringEntityCollection _emailsEntityCollection = new StringEntityCollection();
        #endregion


        #region Properties

        /// <summary>
        /// The working list of segments picked for the merge, kept in session under a fixed key so
        /// it lives across postbacks; created empty on first access and removed again on each first
        /// load in OnInit.
        /// </summary>
        private SegmentCollection CurrentSegmentCollection
        {
            get
            {
                if (Session["CurrentSegmentCollection"] != null)
                {
                    return (SegmentCollection)Session["CurrentSegmentCollection"];

                }
                else
                {
                    var segmentCollection = new SegmentCollection();
                    Session["CurrentSegmentCollection"] = segmentCollection;
                    return segmentCollection;
                }
            }
        }


        #endregion


        #region Events Methods

        public override string Title
        {
            get
            {
                return "Merge Segments";
            }
        }

        public override bool RefreshParentOnClose
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Each item's value is the site id as an invariant string, which DisplaySegmentsList
        /// parses back; the current admin site is preselected, so the first segment list shown is
        /// for that site.
        /// </summary>
        private void DisplaySites()
        {
            SiteCollection sites = _siteService.GetSiteList();
            foreach (Site site in sites)
            {
                sitesDropDownList.Items.Add(new ListItem(site.Name, site.Id.ToString(CultureInfo.InvariantCulture)));
            }
            var currentSite = AdminContext.Current.Site;
            sitesDropDownList.SelectedValue = currentSite.Id.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Values are the enum's integer as an invariant string so DisplaySegmentsList and OnSave
        /// can parse and cast them back to SegmentType.
        /// </summary>
        private void DisplaySegmentTypes()
        {
            segmentTypeDropDownList.Items.Add(new ListItem(EnumHelper.GetSegmentTypeName(SegmentType.Inclusion), ((int)SegmentType.Inclusion).ToString(CultureInfo.InvariantCulture)));
            segmentTypeDropDownList.Items.Add(new ListItem(EnumHelper.GetSegmentTypeName(SegmentType.Exclusion), ((int)SegmentType.Exclusion).ToString(CultureInfo.InvariantCulture)));
            segmentTypeDropDownList.Items.Add(new ListItem(EnumHelper.GetSegmentTypeName(SegmentType.Expression), ((int)SegmentType.Expression).ToString(CultureInfo.InvariantCulture)));

            // The new-segment type offers only Exclusion and Inclusion, with Exclusion first, so
            // it is the default selection; Expression cannot be the result type.
            newSegmentTypeDropDownList.Items.Add(new ListItem(EnumHelper.GetSegmentTypeName(SegmentType.Exclusion), ((int)SegmentType.Exclusion).ToString(CultureInfo.InvariantCulture)));
            newSegmentTypeDropDownList.Items.Add(new ListItem(EnumHelper.GetSegmentTypeName(SegmentType.Inclusion), ((int)SegmentType.Inclusion).ToString(CultureInfo.InvariantCulture)));
        }

        /// <summary>
        /// The values -1, 1 and 2 are passed unchanged as the status filter to
        /// GetSegmentsByTypeAndSite; index 1 selects Active.
        /// </summary>
        private void LoadCampaignStatusTypes()
        {
            segmentStatus.Items.Add(new ListItem("All", "-1"));
            segmentStatus.Items.Add(new ListItem("Active", "1"));
            segmentStatus.Items.Add(new ListItem("Inactive", "2"));
            segmentStatus.SelectedIndex = 1; // Active
        }

        /// <summary>
        /// Rebuilds the selectable segments from the site, type and status filters; called on first
        /// load, on each filter change and after each add or remove.
        /// </summary>
        private void DisplaySegmentsList()
        {
            int segmentType = int.Parse(segmentTypeDropDownList.SelectedValue, CultureInfo.InvariantCulture);
            int siteId = int.Parse(sitesDropDownList.SelectedValue, CultureInfo.InvariantCulture);
            // Fallback when the status value does not parse: on first load OnInit calls this
            // before LoadCampaignStatusTypes, so segmentStatus is still empty, SelectedValue is
            // "", TryParse fails and the filter stays 1, which matches the Active preselection
            // made just after.
            int statusId = 1;
            int number;
            if (int.TryParse(segmentStatus.SelectedValue, out number))
            {
                statusId = number;
            }

            var type = (SegmentType)segmentType;
            // Cleared first so repeated calls on postbacks do not append the same segments again.
            segmentDropDownList.Items.Clear();
            SegmentCollection segments = _bulkEmailService.GetSegmentsByTypeAndSite(
                siteId, type, statusId);

            foreach (Segment segment in segments)
            {
                segmentDropDownList.Items.Add(new ListItem(segment.Name,
                    segment.Id.ToString(CultureInfo.InvariantCulture)));
            }

            // The add handler reads SelectedItem, so the button is disabled whenever the current
            // filters return no segments.
            if (segmentDropDownList.Items.Count == 0)
            {
                addSegmentButton.Enabled = false;
            }
            else
            {
                addSegmentButton.Enabled = true;
            }
        }



        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // Setup runs only on the first request; postbacks reuse the lists already filled.
            if (!IsPostBack)
            {
                // Dropping the session key makes each fresh opening of the dialog start with an
                // empty working list instead of one left from an earlier visit.
                Session.Remove("CurrentSegmentCollection");
                DisplaySites();
                DisplaySegmentTypes();
                DisplaySegmentsList();
                DisplayCurrentSegments();
                LoadCampaignStatusTypes();
            }
        }

        protected void sitesDropDownList_SelectedIndexChanged(object sender, EventArgs e)
        {
            DisplaySegmentsList();
        }

        protected void segmentStatus_SelectedIndexChanged(object sender, EventArgs e)
        {
            DisplaySegmentsList();
        }

        protected void segmentTypeDropDownList_SelectedIndexChanged(object sender, EventArgs e)
        {
            DisplaySegmentsList();
        }

        /// <summary>
        /// Binds the grid straight to the session list, so grid row indexes equal positions in
        /// CurrentSegmentCollection.
        /// </summary>
        private void DisplayCurrentSegments()
        {
            segmentsGridView.DataSource = CurrentSegmentCollection;
            segmentsGridView.DataBind();
        }

        /// <summary>
        /// The session entries are copies, so the name, site and type shown are re-read from the
        /// service, costing one GetSegment and one GetSite call per row.
        /// </summary>
        protected void segmentsGridView_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            var segment = e.Row.DataItem as Segment;
            if (segment != null)
            {
                Segment existingSegment = _bulkEmailService.GetSegment(segment.Id);
                var name = e.Row.FindControl("nameLiteral") as Literal;
                if (name != null)
                {
                    name.Text = existingSegment.Name;
                }

                var site = e.Row.FindControl("siteLiteral") as Literal;
                if (site != null)
                {
                    Site siteName = _siteService.GetSite(existingSegment.SiteId);
                    site.Text = siteName.Name;
                }

                var type = e.Row.FindControl("typeLiteral") as Literal;
                if (type != null)
                {
                    type.Text = EnumHelper.GetSegmentTypeName(existingSegment.Type);
                }

                var deleteButton = e.Row.FindControl("deleteLinkButton") as LinkButton;
                if (deleteButton != null)
                {
                    // The row index is the only key the remove command gets;
                    // segmentsGridView_RowCommand passes it to RemoveAt on the session list.
                    deleteButton.CommandArgument = e.Row.RowIndex.ToString(CultureInfo.InvariantCulture);
                }

            }
        }

        /// <summary>
        /// Validates the chosen segment before adding it: an id already in the list is rejected, an
        /// Expression segment must have at least one rule, and an Inclusion or Exclusion segment
        /// must have at least one additional email; a segment of any other type passes without a
        /// check.
        /// </summary>
        protected void addSegmentButton_Click(object sender, EventArgs e)
        {
            int segmentId;
            if (int.TryParse(segmentDropDownList.SelectedItem.Value, out segmentId))
            {
                // Duplicates are detected by segment id only.
                Segment addSegment = CurrentSegmentCollection.FirstOrDefault(cs => cs.Id == segmentId);
                if (addSegment == null)
                {
                    var sourceSegment = _bulkEmailService.GetSegment(segmentId);
                    var message = string.Empty;
                    if (sourceSegment.Type == SegmentType.Expression)
                    {
                        var segmentRules = _bulkEmailService.GetSegmentFields(sourceSegment.Id);
                        if (segmentRules.Count == 0)
                        {
                            message = "Cannot assign the segment since no rules are defined in it.";
                        }
                    }
                    else if (sourceSegment.Type == SegmentType.Exclusion || sourceSegment.Type == SegmentType.Inclusion)
                    {
                        var segmentEmails = _bulkEmailService.GetSegmentAdditionalEmailsBySegment(sourceSegment.Id);
                        if (segmentEmails.Count == 0)
                        {
                            message = "Cannot assign the segment since no email addresses exist in the list.";
                        }
                    }

                    if (string.IsNullOrEmpty(message))
                    {
                        // A new Segment copying six fields is stored rather than the fetched
                        // object, so only these fields live in session.
                        var newSegment = new Segment();
                        newSegment.Id = segmentId;
                        newSegment.SiteId = sourceSegment.SiteId;
                        newSegment.Name = sourceSegment.Name;
                        newSegment.Type = sourceSegment.Type;
                        newSegment.CappedApplicable = sourceSegment.CappedApplicable;
                        newSegment.Enabled = sourceSegment.Enabled;
                        CurrentSegmentCollection.Add(newSegment);
                        NotifyHelper.SetMessage("Segment '" + segmentDropDownList.SelectedItem.Text +
                                        "' added successfully.", "ok");
                    }
                    else
                    {
                        NotifyHelper.SetMessage(message, "error");
                    }
                }
                else
                {
                    NotifyHelper.SetMessage("Segment '" + segmentDropDownList.SelectedItem.Text +
                                        "' is already added.", "error");
                }

            }
            else
            {
                NotifyHelper.SetMessage("Segment '" + segmentDropDownList.SelectedItem.Text +
                                        "' could not be added.", "error");
            }
            // Both views are refreshed whatever the outcome, so the dropdown and grid match the
            // session list.
            DisplaySegmentsList();
            DisplayCurrentSegments();
        }

        protected void segmentsGridView_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            if (e.CommandName == "deleteSegment")
            {
                // Relies on the grid still holding the same rows, in the same order, as the
                // session list when the command fires.
                var rowIndex = Convert.ToInt32(e.CommandArgument, CultureInfo.InvariantCulture);
                CurrentSegmentCollection.RemoveAt(rowIndex);
                NotifyHelper.SetMessage("Segment removed successfully.", "ok");
                DisplayCurrentSegments();
                DisplaySegmentsList();
            }
        }

        /// <summary>
        /// Resolves the merge with no campaign and no campaign type, then fetches the recipient
        /// preview for that result into _emailsEntityCollection, passing int.MaxValue as the last
        /// argument.
        /// </summary>
        private void RetrieveSegmentRecipients()
        {
            CampaignSegmentInformation segmentInformation =
                _bulkEmailService.RetrieveSegmentInformation(CurrentSegmentCollection, (Campaign)null, (CampaignType)null);

            _emailsEntityCollection = _bulkEmailService.GetCampaignRecipientsPreview(segmentInformation, 1, string.Empty, int.MaxValue);
        }

        public override void OnSave()
        {
            // Rejects a non-empty list made only of Exclusion segments: with two Exclusion
            // segments the count of non-Exclusion entries is 0, so an error is shown and nothing
            // is saved; each entry's type is re-read from the service. An empty list passes this
            // check and is stopped later when it yields no recipients.
            if (CurrentSegmentCollection.Count > 0
                && CurrentSegmentCollection.Count(cs => _bulkEmailService.GetSegment(cs.Id).Type != SegmentType.Exclusion) == 0)
            {
                NotifyHelper.SetMessage("Please select at least one inclusion or expression type segment.", "error");
                return;
            }
            RetrieveSegmentRecipients();
            // A segment is created only when the merge yields at least one recipient.
            if (_emailsEntityCollection.Any())
            {
                var segment = new Segment();
                // The new segment's type comes from the new-type list (Exclusion or Inclusion),
                // not from the filter list, and its site is the current admin site rather than the
                // one chosen in sitesDropDownList.
                var newSegmentType = Convert.ToInt32(newSegmentTypeDropDownList.SelectedValue, CultureInfo.InvariantCulture);
                segment.Name = segmentName.Text.Trim();
                segment.Type = (SegmentType)newSegmentType;
                segment.SiteId = AdminContext.Current.Site.Id;
                segment.CappedApplicable = cappedApplicableCheckBox.Checked;
                _bulkEmailService.SaveSegmentRecipients(segment, _emailsEntityCollection); 
                // The success event is raised only after SaveSegmentRecipients and base.OnSave
                // have both returned.
                base.OnSave();
                OnDialogEvent(this, DialogEventResult.Closed, "Segment '" + segmentName.Text.Trim()
                                                              + "' saved successfully.", true);
            }
            else
            {
                // Raised when the merge yields no recipients, including the case of an empty
                // working list.
                OnDialogEvent(this, DialogEventResult.Error, "Please select at least one segment that contains email addresses", false);
            }


        }

        /// <summary>
        /// Couples the capped flag to the result type: choosing Exclusion enables and ticks the
        /// checkbox, while choosing Inclusion unticks and disables it, so OnSave stores
        /// CappedApplicable as false for Inclusion segments. A value that does not parse leaves the
        /// checkbox as it is.
        /// </summary>
        protected void newSegmentTypeDropDownList_SelectedIndexChanged(object sender, EventArgs e)
        {
            var selectedType = 0;
            if (int.TryParse(newSegmentTypeDropDownList.SelectedValue, out selectedType))
            {
                if (selectedType == (int)SegmentType.Exclusion)
                {
                    cappedApplicableCheckBox.Enabled = true;
                    cappedApplicableCheckBox.Checked = true;
                }
                else
                {
                    cappedApplicableCheckBox.Checked = false;
                    cappedApplicableCheckBox.Enabled = false;
                }
            }
        }
        #endregion
    }
}
