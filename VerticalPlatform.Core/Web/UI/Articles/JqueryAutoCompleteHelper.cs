using System.Globalization;

namespace VerticalPlatform.Core.Web.UI.Articles
{
    /// <summary>
    /// The text that a jQuery autocomplete box shows for a chosen item.
    /// </summary>
    public static class JqueryAutoCompleteHelper
    {
        /// <summary>
        /// "name [id]".
        /// </summary>
        public static string GetTextBoxDisplayString(string name, int id)
        {
            return name + " [" + id.ToString(CultureInfo.InvariantCulture) + "]";
        }
    }
}
