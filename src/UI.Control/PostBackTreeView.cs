using System;
using System.Web.UI.WebControls;

namespace EvlaRix
{
    /// <summary>
    /// The site's TreeView (Web.config maps asp:TreeView to it): raises SelectedNodeChanged only when the user selects a node
    /// (a postback), as ASP.NET's TreeView does. Mono's raises it also when code selects a node, and the media pages' handlers
    /// select nodes themselves.
    /// </summary>
    public class PostBackTreeView : TreeView
    {
        private bool _userSelects;

        protected override void RaisePostBackEvent(string eventArgument)
        {
            _userSelects = true;
            try
            {
                base.RaisePostBackEvent(eventArgument);
            }
            finally
            {
                _userSelects = false;
            }
        }

        protected override void OnSelectedNodeChanged(EventArgs e)
        {
            if (_userSelects)
            {
                _userSelects = false;
                base.OnSelectedNodeChanged(e);
            }
        }
    }
}
