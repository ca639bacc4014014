using System.Collections.Generic;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.Collections
{
    /// <summary>
    /// A list of EmailTemplate entities.
    /// </summary>
    public class EmailTemplateCollection : List<EmailTemplate>
    {
    }
}
