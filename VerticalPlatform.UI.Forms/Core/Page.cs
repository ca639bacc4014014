namespace VerticalPlatform.UI.Forms.Core
{
    /// <summary>
    /// A page of a form that shows its elements a page at a time.
    /// </summary>
    public class Page : FormElement
    {
    }
}
