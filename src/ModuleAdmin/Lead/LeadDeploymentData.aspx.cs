/*
 * Admin page that shows and saves the current site's lead deployment settings: sender name and
 * address, subject, body and SMTP server. On the first request it fills the text boxes from the
 * site's stored record, if there is one. On save it fetches that record again, or creates one,
 * copies the form values into it and persists it. The outcome is reported through NotifyHelper.
 */
using System;
using System.Globalization;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;

namespace EvlaRix.ModuleAdmin.Lead
{
    public partial class LeadDeploymentData : PageBase
    {
        LeadService _leadService = ServiceFactory.CreateService<LeadService>();

        protected override AdminSubsystem Subsystem
        {
            get
            {
                return AdminSubsystem.Lead;
            }
        }

        protected override AdminOperation Operation
        {
            get
            {
                return AdminOperation.Maintain;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            Title = "Lead Deployment Data";

            // The fields are filled only on the first request, so posted-back edits are not
            // overwritten before btnSave_Click reads them.
            if (!IsPostBack)
            {
                LeadDeployData leadDeployData = _leadService.GetLeadDeployData(AdminContext.Current.Site.Id);
                if (leadDeployData != null)
                {
                    hdnLeadDeployDataId.Value = leadDeployData.Id.ToString(CultureInfo.InvariantCulture);
                    txtFromName.Text = leadDeployData.FromName;
                    txtFromEmail.Text = leadDeployData.FromEmail;
                    txtSubject.Text = leadDeployData.Subject;
                    txtBody.Text = leadDeployData.Body;
                    txtSmtpServer.Text = leadDeployData.SmtpServer;
                }
            }
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            // If any validator on the page failed, such as a required field, nothing is saved.
            if (!IsValid)
            {
                return;
            }

            try
            {
                // The record is looked up by site, not by the hidden id field, so a site with no
                // stored record gets a new one.
                LeadDeployData leadDeployData = _leadService.GetLeadDeployData(AdminContext.Current.Site.Id);
                if (leadDeployData == null)
                {
                    leadDeployData = new LeadDeployData();
                }
                
                // SiteId is set on every save so that a newly created record is tied to the
                // current site.
                leadDeployData.SiteId = AdminContext.Current.Site.Id;
                leadDeployData.FromName = txtFromName.Text;
                leadDeployData.FromEmail = txtFromEmail.Text;
                leadDeployData.Subject = txtSubject.Text;
                leadDeployData.Body = txtBody.Text;
                leadDeployData.SmtpServer = txtSmtpServer.Text;

                _leadService.SaveLeadDeployData(leadDeployData);
                NotifyHelper.SetMessage("Lead deployment data saved.", "ok");
            }
            catch (DataException)
            {
                // Only a DataException becomes this message; other exceptions are not caught here.
                NotifyHelper.SetMessage("Lead deployment data save failed.", "error");
            }
        }

    }
}
