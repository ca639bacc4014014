using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.CompositeEntities
{
    /// <summary>
    /// A user field that a public user filled in, with the options chosen.
    /// </summary>
    public class PublicUserFieldInformation
    {
        public PublicUserField UserField { get; set; }

        public PublicUserFieldOptionCollection UserFieldOptions { get; set; }
    }
}
