namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A pane of an e-mail template (table email_template_pane), marked [Pane] in the template.
    /// </summary>
    public class EmailTemplatePane
    {
        public int Id { get; set; }

        public int EmailTemplateId { get; set; }

        public string Pane { get; set; }

        public bool Enabled { get; set; }
    }
}
