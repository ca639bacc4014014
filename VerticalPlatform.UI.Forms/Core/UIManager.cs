namespace VerticalPlatform.UI.Forms.Core
{
    /// <summary>
    /// Makes the forms that a designer starts from.
    /// </summary>
    public class UIManager
    {
        /// <summary>
        /// A new form without parts.
        /// </summary>
        public Form CreateNewForm()
        {
            return new Form();
        }
    }
}
