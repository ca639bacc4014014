using System;

namespace VerticalPlatform.Web.UI
{
    /// <summary>
    /// A module or control that is set up wrongly (e.g. a content list without a content type it serves).
    /// </summary>
    public class ModuleException : Exception
    {
        public ModuleException(string message)
            : base(message)
        {
        }
    }
}
