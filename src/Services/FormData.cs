/*
 * Copies a stored form record into a serializable object: ids and name are copied directly, and
 * the UI form object is rebuilt from the stored definition only when it was saved as XML.
 */
using VerticalPlatform.UI.Forms.Core;
using System;

namespace EvlaRix.Services
{
    [Serializable()]
    public class FormData
    {
        public int FormId { get; set; }
        public VerticalPlatform.UI.Forms.Core.Form UIForm { get; set; }
        
        public int? SiteId { get; set; }
        public int? ContentTypeId { get; set; }
        public int? ContentId { get; set; }

        public string Name { get; set; }

        public FormData() { }
        public FormData(VerticalPlatform.Core.Data.Entities.Form form)
        {
            FormId = form.Id;
            SiteId = form.SiteId;
            // A null ContentType stays null; otherwise its value is cast to int.
            ContentTypeId = form.ContentType == null ? (int?)null : (int)form.ContentType;
            ContentId = form.ContentId;
            Name = form.Name;

            // When the definition was not saved as XML, UIForm stays null.
            if (form.SavedAsXml)
            {
                UIForm = Form.Deserialize(form.Definition);
            }
        }
    }
}
