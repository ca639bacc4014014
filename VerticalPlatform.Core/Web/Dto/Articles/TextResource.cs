using System;

namespace VerticalPlatform.Core.Web.Dto.Articles
{
    /// <summary>
    /// An HTML text resource of an article section (its Text).
    /// </summary>
    [Serializable]
    public class TextResource : Resource
    {
    }
}
