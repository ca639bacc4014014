using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.CompositeEntities
{
    /// <summary>
    /// An exhibition vendor with the categories of the exhibition that it is in.
    /// </summary>
    public class ExhibitionVendorInformation
    {
        public ExhibitionVendorInformation()
        {
            this.ExhibitionCategoryToExhibitionVendors = new ExhibitionCategoryToExhibitionVendorCollection();
        }

        public int ExhibitionId { get; set; }

        public ExhibitionVendor ExhibitionVendor { get; set; }

        public ExhibitionCategoryToExhibitionVendorCollection ExhibitionCategoryToExhibitionVendors { get; set; }
    }
}
