namespace VerticalPlatform.UI.Forms.Core
{
    /// <summary>
    /// A page of a form of several pages, with its panels and fields.
    /// </summary>
    public class Page : FormElement
    {
        public Page()
        {
            this.Children = new FormElement[0];
        }

        public FormElement[] Children { get; set; }
    }
}
