/*
 * Provides a dialog that edits the URL and query string of one fixed URL, chosen by the "fuid"
 * query-string value. OnLoad reads that id into _fixedUrlId on every request, but fills the two
 * text boxes only on the first request. OnSave reloads the entity, copies the box values onto it,
 * and saves it through FixedUrlService. It reports the outcome through OnDialogEvent. If no
 * positive id was supplied, both loading and saving do nothing.
 */
using System;
using System.Globalization;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using EvlaRix.Helpers;

namespace EvlaRix.ModuleAdmin.FixedUrls
{
    public class FixedUrlControl : DialogBase
    {
        #region Fields (6)

        private FixedUrlService _fixedUrlService = ServiceFactory.CreateService<FixedUrlService>();
        /// <summary>
        /// Stays 0 when the query string has no "fuid". A value of 0 or below makes
        /// LoadFixedUrlData and OnSave skip all work.
        /// </summary>
        private int _fixedUrlId;
        protected TextBox txtUrl;
        protected RequiredFieldValidator rfvUrl;
        protected RegularExpressionValidator revUrl;
        protected TextBox txtQueryString;

        #endregion Fields
        #region Properties (1)

        /// <summary>
        /// Gets the title.
        /// </summary>
        /// <value>The title.</value>
        public override string Title
        {
            get
            {
                return "Edit Fixed URL";
            }
        }

        #endregion Properties
        #region Methods (3)

        // Protected methods (1) 

        /// <summary>
        /// Called when [load].
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs"/> object that contains the event data.</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (!string.IsNullOrEmpty(Request.QueryString["fuid"]))
            {
                // Parsed on every request, postbacks included, because the field is not kept
                // between requests and OnSave needs it.
                _fixedUrlId = int.Parse(Request.QueryString["fuid"], CultureInfo.InvariantCulture);
            }
            // On a postback the boxes already hold what the user typed, so loading again would
            // overwrite those edits.
            if (!IsPostBack)
            {
                LoadFixedUrlData();
            }
        }

        // Private methods (1) 

        private void LoadFixedUrlData()
        {
            if (_fixedUrlId > 0)
            {
                FixedUrl fixedUrl = _fixedUrlService.GetFixedUrl(_fixedUrlId);
                if (fixedUrl != null)
                {
                    txtUrl.Text = fixedUrl.Url;
                    txtQueryString.Text = fixedUrl.QueryString;
                }
            }
        }

        // Public methods (1) 

        /// <summary>
        /// Called when [save].
        /// </summary>
        public override void OnSave()
        {
            if (_fixedUrlId > 0)
            {
                // The blank check trims the text, so "   " is rejected. The value stored below is
                // the text as typed.
                if (!string.IsNullOrEmpty(txtUrl.Text.Trim()))
                {
                    // The entity is fetched fresh, so every field except Url and QueryString keeps
                    // its stored value.
                    FixedUrl fixedUrl = _fixedUrlService.GetFixedUrl(_fixedUrlId);
                    if (fixedUrl != null)
                    {
                        fixedUrl.Url = txtUrl.Text;
                        fixedUrl.QueryString = txtQueryString.Text;
                        try
                        {
                            _fixedUrlService.SaveFixedUrl(fixedUrl);
                            OnDialogEvent(this, DialogEventResult.OK, "Fixed url saved", true);
                        }
                        catch (DataException ex)
                        {
                            OnDialogEvent(this, DialogEventResult.Error, "Fixed url save failed.");
                            VerticalPlatform.Core.Log.Error(ex);
                        }
                    }
                }
                else
                {
                    OnDialogEvent(this, DialogEventResult.Error, "Please enter a fixed url.");
                }
            }
        }

        #endregion Methods
    }
}
