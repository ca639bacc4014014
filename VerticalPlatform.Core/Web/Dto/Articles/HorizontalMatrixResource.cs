using System;

namespace VerticalPlatform.Core.Web.Dto.Articles
{
    /// <summary>
    /// A resource of an article section that the section editor keeps as it is given (stored with the section).
    /// </summary>
    [Serializable]
    public class HorizontalMatrixResource : Resource
    {
    }
}
