using System.Collections.Generic;

namespace VerticalPlatform.BulkEmail
{
    /// <summary>
    /// A list of BulkEmailUser items.
    /// </summary>
    public class BulkEmailUserCollection : List<BulkEmailUser>
    {
    }
}
