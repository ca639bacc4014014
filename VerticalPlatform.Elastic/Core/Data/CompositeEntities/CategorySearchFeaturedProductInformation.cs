namespace VerticalPlatform.Elastic.Core.Data.CompositeEntities
{
    /// <summary>
    /// A search of a category's featured products: those ranked above standard whose score reaches MinScore.
    /// </summary>
    public class CategorySearchFeaturedProductInformation : CategorySearchInformation
    {
        public double MinScore { get; set; }
    }
}
