/*
 * Creates or edits a client token record for the site in the current admin context. On every load
 * the record is fetched by a numeric "ctid" query value, or a new one is created when that value
 * is missing or not a number. The first request copies the record into the form, putting a newly
 * generated token in the box when the record has none. OnSave copies the form back, stamps the
 * current site Id and saves the record. RefreshParentOnClose returns true, so DialogBase is asked
 * to refresh the parent page on close.
 */
using System;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.Security;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using System.Web.UI.WebControls;
using EvlaRix.Helpers;

namespace EvlaRix.Platform.Site
{
    public class AddEditClientToken : DialogBase
    {
        protected TextBox clientName;
        protected RequiredFieldValidator clientNameRequiredValidator;
        protected TextBox clientEmail;
        protected RequiredFieldValidator clientEmailRequiredValidator;
        protected CustomValidator clientEmailValidator;
        protected TextBox clientToken;
        protected CheckBox clientEnabled;
        protected CheckBox siteLogo;


        public ClientToken ClientToken { get; set; }
        private SiteService _siteService = ServiceFactory.CreateService<SiteService>();

        public override bool RefreshParentOnClose
        {
            get
            {
                return true;
            }
        }

        public override string Title
        {
            get { return "Add\\Edit Client"; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // A value assigned before OnLoad is kept and no lookup is done. Otherwise each
            // request, postbacks included, reloads the record from the query string.
            if (ClientToken == null)
            {
                int curId = 0;
                if (!string.IsNullOrEmpty(Request.QueryString["ctid"]) && int.TryParse(Request.QueryString["ctid"],out curId))
                {
                    ClientToken = _siteService.GetClientToken(curId);
                }
                else
                {
                    ClientToken = new ClientToken();
                }
            }

            if (!IsPostBack)
            {
                clientName.Text = ClientToken.Name;
                clientEmail.Text = ClientToken.Email;

                // An empty or null token gets a freshly generated one, so a new record always
                // shows a token before the first save.
                if (!string.IsNullOrEmpty(ClientToken.Token))
                {
                    clientToken.Text = ClientToken.Token;
                }
                else
                {
                    clientToken.Text = GetToken();
                }

                clientEnabled.Checked = ClientToken.Enabled;
                siteLogo.Checked = ClientToken.SiteLogo;
            }
        }

        /// <summary>
        /// When implemented by a derived class triggers the Save method on the page
        /// </summary>
        public override void OnSave()
        {
            base.OnSave();

            if (ClientToken != null)
            {
                ClientToken.Name = clientName.Text;
                ClientToken.Email = clientEmail.Text;
                // The token is taken from the text box, so whatever value it holds at save time is
                // stored.
                ClientToken.Token = clientToken.Text;
                ClientToken.Enabled = clientEnabled.Checked;
                // The record is tied to whatever site the admin context holds at save time, not at
                // load time.
                ClientToken.SiteId = (int)AdminContext.Current.Site.Id;
                ClientToken.SiteLogo = siteLogo.Checked;

                _siteService.SaveClientToken(ClientToken);
                OnDialogEvent(this, DialogEventResult.Ok, "Client saved successfully.", true);
            }
        }

        private string GetToken()
        {
            string key = string.Empty;
            do
            {
                // The GUID with hyphens removed gives 32 hex characters. The loop repeats until no
                // token for the current site already uses that key.
                key = Guid.NewGuid().ToString().Replace("-", string.Empty);
            } while (_siteService.GetClientTokenByTokenAndSiteId(key,AdminContext.Current.Site.Id) != null);

            return key;
        }
    }
}
