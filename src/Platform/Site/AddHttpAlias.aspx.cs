/*
 * Dialog that adds an HTTP alias to the alias collection exposed by an AddSite instance, or edits
 * one already in it; it makes no service call itself. The colIndx query value picks the mode: when
 * it is absent the dialog adds, and when it is present it is the index of the entry to edit. On
 * the first request the form is reset and, in edit mode, filled from that entry. OnSave builds a
 * candidate alias from the form and rejects names that start with a scheme, names that duplicate
 * another entry and a second primary alias. Only after all checks pass does it append the
 * candidate or copy its fields onto the existing entry.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Helpers;
using VerticalPlatform.Core.Services;
using VerticalPlatform.Admin.Web;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Admin.Web.UI;

namespace EvlaRix.Platform.Site
{
    /// <summary>
    /// Summary description for AddHttpAlias
    /// </summary>
    public class AddHttpAlias : DialogBase
    {
        /// <summary>
        /// Every read and write of aliases in this dialog goes through this object's
        /// HttpAliasCollection.
        /// </summary>
        private AddSite _addSite = new AddSite();
        #region Private Properties
        private HttpAliasCollection HttpAliasCollection
        {
            get
            {
                return _addSite.HttpAliasCollection;
            }
        }

        /// <summary>
        /// Null means add mode; otherwise the position in HttpAliasCollection, compared against the
        /// loop index in OnSave. Convert.ToInt32 throws on a non-numeric value.
        /// </summary>
        private int? HttpAliasCollectionIndex
        {
            get
            {
                if (!String.IsNullOrEmpty(Request.QueryString["colIndx"]))
                    return Convert.ToInt32(Request.QueryString["colIndx"], System.Globalization.CultureInfo.InvariantCulture);
                return null;
            }
        }
        #endregion

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (!IsPostBack)
            {
                // Reset first so add mode starts with an empty name and the alias enabled; in edit
                // mode SetHttpAliasDetail then overwrites these values.
                ResetControls();
                SetHttpAliasDetail();
            }
            // _title is a plain field and is not kept between requests, so it is set on every
            // load, postbacks included.
            if (!String.IsNullOrEmpty(Request.QueryString["colIndx"]))
                _title = "Edit http alias";
            else
                _title = "Add http alias";
        }

        #region Protected Controls
        protected TextBox txtHttpAliasName;
        protected RequiredFieldValidator rfvHttpAlias;
        protected CheckBox chkEnableHttpAlias;
        protected CheckBox chkIsPrimary;
        protected Label lblMessage;
        #endregion

        private void SetHttpAliasDetail()
        {           
            if (HttpAliasCollectionIndex != null)
            {
                HttpAlias details = HttpAliasCollection[HttpAliasCollectionIndex.Value];
                txtHttpAliasName.Text = details.HttpAliasName;
                chkEnableHttpAlias.Checked = details.Enabled;
                chkIsPrimary.Checked = details.IsPrimary;
            }
        }

        private void ResetControls()
        {
            txtHttpAliasName.Text = string.Empty;
            chkEnableHttpAlias.Checked = true;
        }

        private string _title;
        public override string Title
        {
            get
            {
                return _title;
            }
        }

        public override string SaveButtonCaption
        {
            get
            {
                // The caption is 'Add' in edit mode as well.
                return "Add";
            }
        }

        public override void OnSave()
        {
            HttpAlias httpalias = null;
            HttpAlias existingAlias = null;
            if (HttpAliasCollectionIndex == null)
            {
                httpalias = new HttpAlias();
            }
            else
            {
                existingAlias = HttpAliasCollection[HttpAliasCollectionIndex.Value];
                // A fresh object is built in edit mode too, so the stored entry stays untouched if
                // any check below rejects the input.
                httpalias = new HttpAlias();
            }
            httpalias.HttpAliasName = txtHttpAliasName.Text;
            httpalias.Enabled = chkEnableHttpAlias.Checked;
            httpalias.IsPrimary = chkIsPrimary.Checked;

            if (txtHttpAliasName.Text.StartsWith("http://", StringComparison.OrdinalIgnoreCase) ||
                  txtHttpAliasName.Text.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                OnDialogEvent(sender: this,
                    result: DialogEventResult.Cancel,
                message: "Please enter a valid alias.");
                return;
            }

            if (AdminContext.Current.Site != null)
                httpalias.SiteId = AdminContext.Current.Site.Id;

            // Checks every other entry; the entry being edited is skipped so it does not clash
            // with itself. Names are compared with string ==, which is case-sensitive, so 'Shop'
            // and 'shop' do not count as duplicates.
            for (int i = 0; i < HttpAliasCollection.Count; i++)
            {
                if (HttpAliasCollectionIndex == null || i != HttpAliasCollectionIndex.Value)
                {
                    if (httpalias.HttpAliasName == HttpAliasCollection[i].HttpAliasName)
                    {
                        OnDialogEvent(sender: this,
                            result: DialogEventResult.Cancel,
                        message: "Http alias already exists.");
                        return;
                    }

                    // At most one primary alias: if this alias is marked primary and any other
                    // entry already is, the save is refused, and the other entry must be unmarked
                    // first.
                    if (httpalias.IsPrimary && HttpAliasCollection[i].IsPrimary == true)
                    {
                        httpalias.IsPrimary = false;                        
                        OnDialogEvent(sender: this,
                            result: DialogEventResult.Cancel,
                        message: "Primary alias already assigned.");
                        return;
                    }
                }
            }
            if (HttpAliasCollectionIndex == null)
            {
                HttpAliasCollection.Add(httpalias);
            }
            else
            {
                // Fields are copied onto the existing object so it keeps its position in the
                // collection.
                existingAlias.HttpAliasName = httpalias.HttpAliasName;
                existingAlias.Enabled = httpalias.Enabled;
                existingAlias.IsPrimary = httpalias.IsPrimary;
                if (AdminContext.Current.Site != null)
                    existingAlias.SiteId = httpalias.SiteId;
            }
            OnDialogEvent(sender: this,
                result: DialogEventResult.OK,
                message: "Http alias '" + httpalias.HttpAliasName + "' added to list.",
                closeDialog: true);
        }
    }
}
