using System.Collections.Specialized;
using System.Web.UI.WebControls;

namespace EvlaRix
{
    /// <summary>
    /// The site's RadioButton (Web.config maps asp:RadioButton to it): a button whose group posts nothing is unticked without
    /// event validation, as on ASP.NET. Mono's validates the group's missing value and refuses the postback, so a group of its
    /// own in each row of a grid (the actions' Default) could never be left unticked.
    /// </summary>
    public class PostBackRadioButton : RadioButton
    {
        protected override bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            int separator = UniqueID.LastIndexOf(IdSeparator);
            string groupName = string.IsNullOrEmpty(GroupName) ? UniqueID : UniqueID.Substring(0, separator + 1) + GroupName;
            if (postCollection[groupName] == null)
            {
                Checked = false;
                return false;
            }

            return base.LoadPostData(postDataKey, postCollection);
        }
    }
}
