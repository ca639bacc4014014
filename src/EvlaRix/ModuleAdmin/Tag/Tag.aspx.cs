/*
 * Dialog that adds or edits a tag. OnInit reads the query string: a non-empty tgid picks the tag
 * to edit and the Edit title, and cntid gives the content tag id for new tags. On the first
 * request, OnInit also fills the form from the stored tag. OnSave reloads or creates the tag,
 * copies the text box and checkbox into it, saves it through TagService and reports Saved or Error
 * through OnDialogEvent.
 */
using System;
using System.Globalization;
using VerticalPlatform.Admin.Web.UI;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Core.Services;

namespace EvlaRix.ModuleAdmin.Tag
{
    public partial class Tag : DialogBase
    {
        TagService _tagService = ServiceFactory.CreateService<TagService>();
        private string _title;
        private int _tagId = 0;
        private int _contentTagId = 0;

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            if (!string.IsNullOrEmpty(Request.QueryString["tgid"]))
            {
                _tagId = int.Parse(Request.QueryString["tgid"], CultureInfo.InvariantCulture);
                _title = "Edit Tag";
            }
            else
                _title = "Add Tag";

            if (!string.IsNullOrEmpty(Request.QueryString["cntid"]))
            {
                _contentTagId = int.Parse(Request.QueryString["cntid"], CultureInfo.InvariantCulture);
            }

            // Filling the form only on the first request keeps a postback from overwriting what
            // the user typed.
            if (!IsPostBack)
                DisplayTagData();
        }

        private void DisplayTagData()
        {
            if (_tagId > 0)
            {
                VerticalPlatform.Core.Data.Entities.Tag tag = _tagService.GetTag(_tagId);
                if (tag != null)
                {
                    txtTag.Text = tag.TagName;
                    chkEnabled.Checked = tag.Enabled;
                }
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
            VerticalPlatform.Core.Data.Entities.Tag tag = null;

            if (_tagId > 0)
            {
                tag = _tagService.GetTag(_tagId);
            }

            // Reached when adding, or when tgid names no stored tag, so an unknown id saves a new
            // tag instead.
            if (tag == null)
            {
                tag = new VerticalPlatform.Core.Data.Entities.Tag();
                tag.ContentTagId = _contentTagId;
                tag.IsPublicUser = false;
            }

            tag.TagName = txtTag.Text;
            tag.Enabled = chkEnabled.Checked;

            try
            {
                _tagService.SaveTag(tag);
                base.OnDialogEvent(this, DialogEventResult.Saved, "Tag '" + tag.TagName + "' saved.", true);
            }
            catch (VerticalPlatform.Core.Data.DataException dex)
            {
               // A DataException is reported as an Error carrying its message; other exceptions
               // are not caught here.
               base.OnDialogEvent(this, DialogEventResult.Error, dex.Message);
            }
        }
    }
}
