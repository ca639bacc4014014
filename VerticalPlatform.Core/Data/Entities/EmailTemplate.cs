using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A site's e-mail template (table email_template): HTML whose panes are marked [Pane].
    /// </summary>
    public class EmailTemplate
    {
        public int Id { get; set; }

        public int SiteId { get; set; }

        public string TemplateName { get; set; }

        public string Template { get; set; }

        public bool Enabled { get; set; }

        public DateTime Created { get; set; }

        public DateTime Modified { get; set; }
    }
}
