namespace VerticalPlatform.UI.Forms.Core
{
    /// <summary>
    /// A group of fields (or of panels) of a form.
    /// </summary>
    public class Panel : FormElement
    {
        public Panel()
        {
            this.Children = new FormElement[0];
        }

        public FormElement[] Children { get; set; }
    }
}
