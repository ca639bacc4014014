/*
 * Backs an admin dialog that edits which segments are assigned to one bulk email campaign, chosen
 * by the "cmpid" query string. The assignments are loaded once into session state under a
 * per-campaign key, and adding or removing a segment changes only that session copy. Nothing is
 * stored until OnSave compares the session list with the stored assignments. On the first request
 * OnInit clears the session entry and fills the site, type and status filters. It then binds the
 * grid of assigned segments and the dropdown of candidate segments, which every filter change, add
 * and remove rebuilds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI.WebControls;
using EvlaRix.Helpers;
using VerticalPlatform.Admin.Web.UI;

namespace EvlaRix.ModuleAdmin.BulkEmail
{
    using VerticalPlatform.Core;
    using VerticalPlatform.Core.Data;
    using VerticalPlatform.Core.Data.Collections;
    using VerticalPlatform.Core.Data.Entities;
    using VerticalPlatform.Core.Helpers;
    using VerticalPlatform.Core.Services;
    using VerticalPlatform.Admin.Web;

    public partial class CampaignSegmentList : DialogBase
    {
        private BulkEmailService _bulkEmailService = ServiceFactory.CreateService<BulkEmailService>();
        private SiteService _siteService = ServiceFactory.CreateService<SiteService>();

        /// <summary>
        /// Parses cmpid and loads the campaign again on every access; it is null when cmpid is
        /// missing or not numeric.
        /// </summary>
        private Campaign Campaign
        {
            get
            {
                Campaign c = null;
                string campaignId = Request.QueryString["cmpid"];
                int id = 0;
                if (int.TryParse(campaignId, out id))
                {
                    c = _bulkEmailService.GetCampaign(id);
                }

                return c;
            }
        }

        /// <summary>
        /// Holds the raw cmpid, so each campaign gets its own session entry, e.g. cmpid=42 gives
        /// "CampaignSegmentList.CurrentCampaignSegments.42".
        /// </summary>
        private string CurrentCampaignSegmentsKey
        {
            get { return "CampaignSegmentList.CurrentCampaignSegments." + Request.QueryString["cmpid"]; }
        }

        /// <summary>
        /// Loads the stored assignments on first use and caches them in session, so later postbacks
        /// edit the same collection instance. It returns null when nothing is cached and no
        /// campaign resolves.
        /// </summary>
        public CampaignSegmentCollection CurrentCampaignSegments
        {
            get
            {
                if (this.Session[CurrentCampaignSegmentsKey] != null)
                {
                    return (CampaignSegmentCollection)this.Session[CurrentCampaignSegmentsKey];
                }
                else
                {
                    if (this.Campaign != null)
                    {
                        CampaignSegmentCollection lst = _bulkEmailService.GetCampaignSegments(Campaign.Id);
                        this.Session[CurrentCampaignSegmentsKey] = lst;
                        return lst;
                    }
                    else
                    {
                        return null;
                    }                    
                }
            }
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            if (!IsPostBack)
            {
                if (!AdminContext.IsAuthorized(AdminSubsystem.Campaign, AdminOperation.Add))
                {
                    btnAddSegment.Enabled = false;
                }

                // Dropping the cached list on first load forces a fresh read from the service.
                // Without it, unsaved edits from an earlier opening of this dialog for the same
                // campaign would reappear. It must run before the grid is bound.
                this.Session.Remove(CurrentCampaignSegmentsKey);

                DisplaySites();

                DisplaySegmentTypes();

                DisplayCurrentCampaignSegments();

                // Reads the selected values of ddlSites and ddlSegmentTypes, so it must follow
                // DisplaySites and DisplaySegmentTypes. The status list is still empty here, so
                // its value fails to parse and the default of 1 (Active) applies, which matches
                // the later SelectedIndex of 1.
                DisplaySegmentsList();

                LoadCampaignStatusTypes();
            }
        }

        private void DisplaySites()
        {
            foreach (Site s in _siteService.GetSiteList())
            {
                ddlSites.Items.Add(new ListItem(s.Name, s.Id.ToString()));
            }

            // Preselects the site the admin is currently working in, which becomes the initial
            // site filter.
            ddlSites.SelectedValue = AdminContext.Current.Site.Id.ToString();
        }

        private void DisplaySegmentTypes()
        {
            // Item values are the integer enum values, so DisplaySegmentsList can cast the
            // selection back to SegmentType. Expression is first and therefore selected by
            // default.
            ddlSegmentTypes.Items.Add(new ListItem(EnumHelper.GetSegmentTypeName(SegmentType.Expression), ((int)SegmentType.Expression).ToString()));
            ddlSegmentTypes.Items.Add(new ListItem(EnumHelper.GetSegmentTypeName(SegmentType.Inclusion), ((int)SegmentType.Inclusion).ToString()));
            ddlSegmentTypes.Items.Add(new ListItem(EnumHelper.GetSegmentTypeName(SegmentType.Exclusion), ((int)SegmentType.Exclusion).ToString()));
        }

        private void LoadCampaignStatusTypes()
        {
            // The value -1 (All) is passed unchanged as the status id to GetSegmentsByTypeAndSite.
            segmentStatus.Items.Add(new ListItem("All", "-1"));
            segmentStatus.Items.Add(new ListItem("Active", "1"));
            segmentStatus.Items.Add(new ListItem("Inactive", "2"));
            segmentStatus.SelectedIndex = 1;
        }

        private void DisplayCurrentCampaignSegments()
        {
            gvSegments.DataSource = this.CurrentCampaignSegments;
            gvSegments.DataBind();
        }

        /// <summary>
        /// Each bound row looks up its segment and the segment's site through the services, so a
        /// grid of n rows makes n GetSegment calls plus site lookups.
        /// </summary>
        protected void gvSegments_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            CampaignSegment cs = e.Row.DataItem as CampaignSegment;

            if (cs != null)
            {
                Segment s = _bulkEmailService.GetSegment(cs.SegmentId);

                Literal ltlName = e.Row.FindControl("ltlName") as Literal;
                if (ltlName != null)
                {
                    ltlName.Text = System.Web.HttpUtility.HtmlEncode(s.Name);
                }

                Literal ltlSite = e.Row.FindControl("ltlSite") as Literal;

                if (ltlSite != null)
                {
                    Site site = _siteService.GetSite(s.SiteId);
                    ltlSite.Text = site.Name;
                }

                Literal ltlType = e.Row.FindControl("ltlType") as Literal;

                if (ltlType != null)
                {
                    ltlType.Text = EnumHelper.GetSegmentTypeName(s.Type);
                }

                LinkButton lbtnDelete = e.Row.FindControl("lbtnDelete") as LinkButton;

                if (lbtnDelete != null)
                {
                    if (AdminContext.IsAuthorized(AdminSubsystem.Campaign, AdminOperation.Delete))
                    {   
                        string strJavaScript = "return confirm('Are you sure you want to remove {0} from campaign?');";
                        // JavaScriptStringEncode escapes quotes in the segment name so it cannot
                        // break out of the single-quoted confirm text.
                        string script = string.Format(System.Globalization.CultureInfo.InvariantCulture, strJavaScript, System.Web.HttpUtility.JavaScriptStringEncode(s.Name));
                        lbtnDelete.Attributes.Add("onclick", script);
                        // The row index is used as the command argument because the grid is bound
                        // directly to the session collection in its own order. Row n is therefore
                        // item n for RemoveAt.
                        lbtnDelete.CommandArgument = e.Row.RowIndex.ToString();
                    }
                    else
                    {
                        lbtnDelete.Enabled = false;
                    }
                }
            }
        }

        protected void gvSegments_RowCommand(object sender, CommandEventArgs e)
        {
            // Permission is checked again here because the command comes from a postback,
            // independent of how the row was rendered.
            if (e.CommandName == "DeleteSegment" && AdminContext.IsAuthorized(AdminSubsystem.Campaign, AdminOperation.Delete))
            {
                int index = Convert.ToInt32(e.CommandArgument, System.Globalization.CultureInfo.InvariantCulture);
                // Removes the segment only from the session copy; the stored record is deleted in
                // OnSave. Rebinding the grid afterwards renumbers the row indexes.
                this.CurrentCampaignSegments.RemoveAt(index);
                NotifyHelper.SetMessage("Segment removed successfully.", "ok");
                DisplayCurrentCampaignSegments();
                DisplaySegmentsList();
            }
        }

        private void DisplaySegmentsList()
        {
            int selectedSegmentType = int.Parse(ddlSegmentTypes.SelectedValue, System.Globalization.CultureInfo.InvariantCulture);
            int siteId = int.Parse(ddlSites.SelectedValue, System.Globalization.CultureInfo.InvariantCulture);

            // Falls back to Active (1) when the status dropdown value does not parse.
            int segmentStatusId=1;
            int sId = 0;
            if (int.TryParse(segmentStatus.SelectedValue, out sId))
                segmentStatusId = sId;


            SegmentType selectedType = (SegmentType)selectedSegmentType;
            ddlSegments.Items.Clear();
            foreach (Segment s in _bulkEmailService.GetSegmentsByTypeAndSite(siteId, selectedType, segmentStatusId))
            {
                ddlSegments.Items.Add(new ListItem(s.Name, s.Id.ToString()));
            }

            // With no candidates the add button is always disabled; otherwise it follows the Add
            // permission, which replaces whatever OnInit set.
            if (ddlSegments.Items.Count == 0)
            {
                btnAddSegment.Enabled = false;
            }
            else
            {
                btnAddSegment.Enabled = AdminContext.IsAuthorized(AdminSubsystem.Campaign, AdminOperation.Add);
            }
        }

        public override bool RefreshParentOnClose
        {
            get { return true; }
        }

        protected void btnAddSegment_Click(object sender, EventArgs e)
        {
            int segmentId;

            // A non-numeric value skips the add and reports an error instead.
            if (int.TryParse(ddlSegments.SelectedItem.Value, out segmentId))
            {
                // Matches on SegmentId, so the same segment cannot appear twice in the session
                // list.
                CampaignSegment cs = (from cseg in CurrentCampaignSegments where cseg.SegmentId == segmentId select cseg).FirstOrDefault();
                if (cs == null)
                {
                    Segment segment = _bulkEmailService.GetSegment(segmentId);
                    string errorMessage = string.Empty;

                    // An Expression segment needs at least one field rule, and an Inclusion or
                    // Exclusion segment needs at least one listed email. Any other type is added
                    // without a check.
                    if (segment.Type == SegmentType.Expression)
                    {
                        if (_bulkEmailService.GetSegmentFields(segment.Id).Count == 0)
                        {
                            errorMessage = "Cannot assign the segment since no rules are defined in it.";
                        }
                    }
                    else if (segment.Type == SegmentType.Exclusion || segment.Type == SegmentType.Inclusion)
                    {
                        if (_bulkEmailService.GetSegmentAdditionalEmailsBySegment(segment.Id).Count == 0)
                        {
                            errorMessage = "Cannot assign the segment since no email addresses exist in the list.";
                        }
                    }

                    if (!string.IsNullOrEmpty(errorMessage))
                    {
                        NotifyHelper.SetMessage(errorMessage, "error");
                    }
                    else
                    {
                        // The new assignment exists only in session until OnSave passes it to
                        // SaveCampaignSegment.
                        CampaignSegment newSegment = new CampaignSegment();
                        newSegment.CampaignId = Campaign.Id;
                        newSegment.SegmentId = segmentId;
                        newSegment.Enabled = true;
                        CurrentCampaignSegments.Add(newSegment);
                        NotifyHelper.SetMessage("Segment '" + ddlSegments.SelectedItem.Text + "' added successfully.", "ok");
                    }
                }
                else
                {
                    NotifyHelper.SetMessage("Segment '" + ddlSegments.SelectedItem.Text + "' is already added.", "error");
                }
            }
            else
            {
                NotifyHelper.SetMessage("Segment '" + ddlSegments.SelectedItem.Text + "' could not be added.", "error");
            }

            // Both lists are rebuilt after every outcome, so the message is shown next to the
            // current state.
            this.DisplaySegmentsList();
            this.DisplayCurrentCampaignSegments();
        }

        public override void OnSave()
        {
            // A non-empty list needs at least one non-Exclusion segment. For example, two
            // Exclusion segments give a count of 0, so nothing is saved. An empty list passes, and
            // every stored assignment is then deleted.
            if (CurrentCampaignSegments.Count > 0 && (from cs in CurrentCampaignSegments where _bulkEmailService.GetSegment(cs.SegmentId).Type != SegmentType.Exclusion select cs).Count() == 0)
            {
                NotifyHelper.SetMessage("Please select at least one inclusion or expression type segment.", "error");
                return;
            }

            // The first pass deletes stored assignments whose SegmentId is no longer in the
            // session list. Matching is by SegmentId, so an assignment present in both lists is
            // neither deleted nor saved again.
            CampaignSegmentCollection savedCampaignSegments = _bulkEmailService.GetCampaignSegments(Campaign.Id);
            foreach (CampaignSegment savedCampaignSegment in savedCampaignSegments)
            {
                if ((from cs in CurrentCampaignSegments where cs.SegmentId == savedCampaignSegment.SegmentId select cs).FirstOrDefault() == null)
                {
                    _bulkEmailService.DeleteCampaignSegment(savedCampaignSegment.Id);
                }
            }

            // Reloading after the deletes means the insert pass compares against what is actually
            // stored now, and only saves session entries that are missing from it.
            savedCampaignSegments = _bulkEmailService.GetCampaignSegments(Campaign.Id);
            foreach (CampaignSegment campaignSegment in CurrentCampaignSegments)
            {
                if ((from cs in savedCampaignSegments where cs.SegmentId == campaignSegment.SegmentId select cs).FirstOrDefault() == null)
                {
                    _bulkEmailService.SaveCampaignSegment(campaignSegment);
                }
            }
            // Clearing the cache makes the next opening read the saved state from the service.
            this.Session.Remove(CurrentCampaignSegmentsKey);
            OnDialogEvent(this, DialogEventResult.Info, "Segments saved successfully.", true);
        }

        /// <summary>
        /// Filter changes rebuild only the candidate dropdown; the assigned grid and its session
        /// list are untouched.
        /// </summary>
        protected void ddlSegmentTypes_SelectedIndexChange(object sender, EventArgs e)
        {       
            DisplaySegmentsList();
        }

        protected void segmentStatus_SelectedIndexChanged(object sender, EventArgs e)
        {
            DisplaySegmentsList();
        }

        protected void ddlSites_SelectedIndexChange(object sender, EventArgs e)
        {
            DisplaySegmentsList();
        }

        public override DialogButtons Buttons
        {
            get { return DialogButtons.Save | DialogButtons.Close; }
        }

        public override string Title
        {
            get { return "Campaign Segments"; }
        }
    }
}
