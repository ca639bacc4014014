/*
 * Admin page for editing the lead form bound to one content item and lead type, with all its work
 * done in OnPreRender. The query string gives the content type (ctid), content id (cid), lead type
 * (ltid) and logged-in flag (fliu). These are used to load the existing lead form and fill the
 * text fields on every request. A startup script then hands the ids and URLs to client-side
 * globals. On the first request only, it also sets the field-designer link and the header text
 * through SetTitle. Without ctid, none of this runs.
 */
using System;
using System.Web;
using System.Web.UI;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;
using System.Text;
using System.Globalization;
using VerticalPlatform.Admin.Web;

namespace EvlaRix.Platform
{
    public partial class Designer : PageBase
    {
        /// <summary>
        /// Service used both to find the lead form and to load the lead type's action for the
        /// header.
        /// </summary>
        private LeadService _leadService = ServiceFactory.CreateService<LeadService>();

        #region Properties

        /// <summary>
        /// Gets operating subsystem.
        /// </summary>
        /// <value>The subsystem.</value>
        protected override AdminSubsystem Subsystem
        {
            get { return AdminSubsystem.Forms; }
        }

        /// <summary>
        /// Gets current admin operation.
        /// </summary>
        /// <value>The operation.</value>
        protected override AdminOperation Operation
        {
            get { return AdminOperation.Edit; }
        }

        #endregion

        #region Methods


        /// <summary>Called when pre render.</summary>
        /// <param name="e">The <see cref="T:System.EventArgs" /> instance containing the event data.</param>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            Title = "Design Lead Form";

            // Whether any work happens depends on ctid; its integer value is cast to ContentType.
            string contentTypeIdParam = Request.QueryString["ctid"];
            int contentId = 0;
            string leadTypeId = string.Empty;

            if (!string.IsNullOrEmpty(contentTypeIdParam))
            {
                // A non-numeric ctid throws here. Any integer casts without error, even one that
                // is not a defined ContentType member.
                ContentType currentContentType = (ContentType)(int.Parse(contentTypeIdParam, CultureInfo.InvariantCulture));
                // For the site type, the content id is always the current admin site, and cid is
                // ignored.
                if (currentContentType == ContentType.Site)
                {
                    contentId = AdminContext.Current.Site.Id;
                }
                else if (!string.IsNullOrEmpty(Request.QueryString["cid"]))
                {
                    // For other types a missing cid leaves contentId at 0.
                    contentId = int.Parse(Request.QueryString["cid"], CultureInfo.InvariantCulture);
                }

                // ltid is parsed with int.Parse below, so it must be present and numeric; a
                // missing value throws.
                leadTypeId = Request.QueryString["ltid"];

                string isForLoggedInUser = "false";
                bool isForLoggedInUserBool = false;
                string isForLoggedInUserStr = Request.QueryString["fliu"];
                // Only the exact lowercase "true" sets the flag, so "True" or "1" stay false. The
                // string form is kept separately because it is inserted as a bare script literal.
                if (!string.IsNullOrEmpty(isForLoggedInUserStr))
                {
                    if (isForLoggedInUserStr == "true")
                    {
                        isForLoggedInUser = "true";
                        isForLoggedInUserBool = true;
                    }
                }

                LeadForm leadform = _leadService.GetLeadForm(int.Parse(leadTypeId, CultureInfo.InvariantCulture), currentContentType, contentId, isForLoggedInUserBool);
                // Stays 0 when no form exists yet, and the client script then receives formId = 0.
                int leadFormId = 0;
                if (leadform != null)
                {
                    leadFormId = leadform.Id;
                    txtThanksMsg.Text = leadform.ThankMsg;
                    txtBody.Text = leadform.EmailBody;
                    txtSubject.Text = leadform.EmailSubject;
                    chkEnabled.Checked = leadform.Enabled;
                    txtTitle.Text = leadform.Title;
                }

                // Checks the key first so the block is registered under "SetClientIds" only once
                // per page.
                if (!Page.ClientScript.IsStartupScriptRegistered("SetClientIds"))
                {
                    string leadTypePageUrl = Navigation.GetLeadTypePageUrl(currentContentType, contentId);
                    // Ids are emitted as bare numbers and URLs as quoted strings, for example
                    // "formId = 0;siteId = 5;...;isForLoggedInUser = false;". ToString("d") writes
                    // the numeric value of LeadField rather than its name.
                    string script = "<script>formId = " + leadFormId.ToString() + ";siteId = " + AdminContext.Current.Site.Id.ToString() + ";leadTypeId = " + (int.Parse(leadTypeId, CultureInfo.InvariantCulture)).ToString() + ";contentId = " + contentId.ToString() + ";redirectUrl = '" + ResolveUrl(leadTypePageUrl) + "';contentTypeId = " + ((int)currentContentType).ToString() + ";webServiceUrl = '" + ResolveUrl("~/Services/FormService.asmx") + "';fieldContentTypeId = " + ((ContentType)ContentType.LeadField).ToString("d") + ";isForLoggedInUser = " + isForLoggedInUser + ";</script>";

                    Page.ClientScript.RegisterStartupScript(typeof(string), "SetClientIds", script);
                }

                // The link and header are set only on the first request; on postbacks these
                // assignments are skipped.
                if (!IsPostBack)
                {
                    string fieldDesignerUrl = Navigation.GetFieldDesignerUrl(ContentType.LeadField, currentContentType, contentId, int.Parse(leadTypeId, CultureInfo.InvariantCulture));
                    lnkField.NavigateUrl = fieldDesignerUrl;
                    lnkField.ToolTip = "Add new lead fields.";

                    // The action loaded for the lead type supplies the quoted name at the start of
                    // the header.
                    VerticalPlatform.Core.Data.Entities.Action leadForm = _leadService.GetAction(int.Parse(leadTypeId, CultureInfo.InvariantCulture));

                    SetTitle(currentContentType, contentId, leadForm, isForLoggedInUserBool);
                }
            }
        }

        /// <summary>
        /// Sets the title.
        /// </summary>
        /// <param name="contentType">Content type.</param>
        /// <param name="contentId">Content id.</param>
        /// <param name="action">Action.</param>
        /// <param name="isForLoggedInUser">Flag to figure if it's for logged in user.</param>
        private void SetTitle(ContentType contentType, int contentId, VerticalPlatform.Core.Data.Entities.Action action, bool isForLoggedInUser)
        {
            // Example: action "Quote", Category, category 12 named "Pumps", logged-in flag set
            // gives "\"Quote\" lead form - category(Pumps) - logged-in user". There is no space
            // before the parenthesis.
            StringBuilder title = new StringBuilder("\"" + action.Name + "\" lead form -");

            // Content types without a case add nothing after the dash. If a looked-up item is not
            // found, only the type word is appended.
            switch (contentType)
            {
                case ContentType.Site:
                    title.Append(" site");

                    break;
                case ContentType.Category:
                    title.Append(" category");

                    CategoryService categoryService = ServiceFactory.CreateService<CategoryService>();
                    Category category = categoryService.GetById(contentId);
                    if (category != null)
                    {
                        title.Append("(" + category.Name + ")");
                    }

                    break;
                case ContentType.Product:
                    title.Append(" product");

                    ProductService productService = ServiceFactory.CreateService<ProductService>();
                    Product product = productService.GetProduct(contentId);
                    if (product != null)
                    {
                        title.Append("(" + product.Name + ")");
                    }
                    break;

                case ContentType.Vendor:
                    title.Append(" vendor");

                    // Vendors are read through ProductService.GetVendor.
                    ProductService vendorService = ServiceFactory.CreateService<ProductService>();
                    Vendor vendor = vendorService.GetVendor(contentId);
                    if (vendor != null)
                    {
                        title.Append("(" + vendor.Name + ")");
                    }
                    break;
            }
            // Appended after the content part so the logged-in marker always ends the header.
            if (isForLoggedInUser)
            {
                title.Append(" - logged-in user");
            }
            lblHeader.Text = title.ToString();
        }

        #endregion


    }
}
