/*
 * Creates or edits one vanity URL for the current admin site. On the first request, a numeric
 * "vanid" query value switches the dialog to edit mode: the record is fetched, copied into the
 * form, and the redirect field is locked. Without "vanid" the dialog starts in add mode with
 * Enabled checked. The record id travels between requests in a hidden field, so OnSave keeps that
 * id when the field parses as an integer and otherwise leaves it unassigned. OnSave then builds
 * the record from the form and reports the outcome through OnDialogEvent.
 */
using System;
using System.Globalization;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Data;

namespace EvlaRix.ModuleAdmin.VanityUrls
{
    public partial class AddVanityUrl : DialogBase
    {
        private string _title;
        private FixedUrlService _fixedUrlService = ServiceFactory.CreateService<FixedUrlService>();

        public override string Title { get { return _title; } }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (!Page.IsPostBack)
            {
                if (!string.IsNullOrEmpty(Request.QueryString["vanid"]))
                {
                    int vanityId = 0;
                    // A "vanid" that is present but not an integer matches neither branch, so the
                    // title stays unset and the form stays empty.
                    if (int.TryParse(Request.QueryString["vanid"], out vanityId))
                    {
                        _title = "Edit Vanity Url";
                        this.txtRedirectUrl.Enabled = false;

                        VanityUrl vanityUrl = _fixedUrlService.GetVanityUrl(vanityId);
                        PopulateVanityUrl(vanityUrl);
                    }
                }
                else
                {
                    _title = "Add Vanity Url";
                    this.chkEnabled.Checked = true;
                }

            }
        }

        /// <summary>
        /// A null record leaves every field untouched, including the hidden id, so a later save is
        /// handled as an add.
        /// </summary>
        public void PopulateVanityUrl(VanityUrl vanityUrl)
        {
            if (vanityUrl != null)
            {
                txtShortUrl.Text = vanityUrl.ShortUrl;
                txtRedirectUrl.Text = vanityUrl.RedirectUrl;
                chkEnabled.Checked = vanityUrl.Enabled;
                hdnVanityUrlId.Value = vanityUrl.Id.ToString(CultureInfo.InvariantCulture);
            }
        }

        public override void OnSave()
        {
            VanityUrl vanityUrl = new VanityUrl();
            int id = 0;

            if (int.TryParse(hdnVanityUrlId.Value, out id))
            {
                vanityUrl.Id = id;
            }

            vanityUrl.SiteId = AdminContext.Current.Site.Id;

            string shortUrl = txtShortUrl.Text.Trim();
            // A leading slash is forced, so "promo" is saved as "/promo" while "/promo" is kept
            // unchanged.
            if (!shortUrl.StartsWith("/", StringComparison.OrdinalIgnoreCase))
            {
                shortUrl = "/" + shortUrl;

            }
            vanityUrl.ShortUrl = shortUrl;
            vanityUrl.RedirectUrl = txtRedirectUrl.Text.Trim();
            vanityUrl.Enabled = chkEnabled.Checked;

            string message = string.Empty;
            DialogEventResult result;

            try
            {
                _fixedUrlService.SaveVanityUrl(vanityUrl);
                message = "Vanity url '" + vanityUrl.ShortUrl + "' saved Successfully.";
                result = DialogEventResult.Ok;
            }
            catch (ConstraintException)
            {
                message = "Vanity url '" + vanityUrl.ShortUrl + "' already exists.";
                result = DialogEventResult.Error;
            }

            OnDialogEvent(this, result, message, true);
        }
    }
}
