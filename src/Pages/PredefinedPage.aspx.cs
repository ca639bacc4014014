/*
 * Dialog for adding or editing a predefined page's name and enabled flag. OnInit reads ppid on
 * every request, so the id is set again before OnSave runs on a postback; a missing ppid means add
 * mode with id 0. On first load the form is filled from the stored record, and OnSave writes the
 * form back through PageService and reports the result through OnDialogEvent.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;
using System.Globalization;

namespace EvlaRix.Platform
{
    public class PredefinedPage : DialogBase
    {
        PageService _pageService = ServiceFactory.CreateService<PageService>();
        private int _predefinedPageId;
        private string _title;
        protected TextBox txtName;
        protected RequiredFieldValidator rfvName;
        protected CheckBox chkEnabled;

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            if (!string.IsNullOrEmpty(Request.QueryString["ppid"]))
            {
                // When ppid is present it must be an integer, or int.Parse throws.
                this._predefinedPageId = int.Parse(Request.QueryString["ppid"], CultureInfo.InvariantCulture);
                this._title = "Edit Predefined Page";
            }
            else
            {
                this._title = "Add Predefined Page";
            }

            if (!IsPostBack)
            {
                DisplayPredefinePageData();
            }
        }
        private void DisplayPredefinePageData()
        {
            // In add mode the id is 0, so the form starts empty.
            if (this._predefinedPageId > 0)
            {
                VerticalPlatform.Core.Data.Entities.PredefinedPage page = this._pageService.GetPredefinedPage(this._predefinedPageId);
                txtName.Text = page.Name;
                chkEnabled.Checked = page.Enabled;
            }
        }
        public override string Title
        {
            get
            {
                return _title;
            }
        }

        public override void OnSave()
        {
            // Editing starts from the stored record, so its properties not set on this form keep
            // their values; a new record gets Id 0 below.
            VerticalPlatform.Core.Data.Entities.PredefinedPage predefinedPage = (this._predefinedPageId > 0) ? this._pageService.GetPredefinedPage(this._predefinedPageId) : new VerticalPlatform.Core.Data.Entities.PredefinedPage();

            predefinedPage.Id = this._predefinedPageId;
            predefinedPage.Name = txtName.Text;
            predefinedPage.Enabled = chkEnabled.Checked;

            try
            {
                this._pageService.SavePredefinedPage(predefinedPage);
                // The message quotes the entered name, for example Predefined page 'Main' saved.
                this.OnDialogEvent(this, DialogEventResult.Save, "Predefined page '" + txtName.Text + "' saved.", true);
            }
            catch (DataException dataex)
            {
                // Only a DataException becomes a Failed event and is logged; other exceptions
                // leave the method.
                this.OnDialogEvent(this, DialogEventResult.Failed, "Predefined page '" + txtName.Text + "' save failed.");
                Log.Error(dataex);
            }
        }
    }
}
