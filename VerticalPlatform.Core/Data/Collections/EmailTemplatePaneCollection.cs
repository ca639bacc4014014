using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of EmailTemplatePane entities.
    /// </summary>
    public class EmailTemplatePaneCollection : List<EmailTemplatePane>
    {
    }
}
