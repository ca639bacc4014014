namespace VerticalPlatform.UI.Forms.Core
{
    /// <summary>
    /// A section heading of a form.
    /// </summary>
    public class Section : FormElement
    {
    }
}
