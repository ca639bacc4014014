using VerticalPlatform.Elastic.Core.QueryBuilders.Document;

namespace VerticalPlatform.Elastic.Core.Data.CompositeEntities
{
    /// <summary>
    /// What the search simulator shows of a category search: the results, the featured results, the queries and how long each step took (milliseconds).
    /// </summary>
    public class AdminCategorySearchInformation
    {
        public SearchResponse<CategoryProductHitDocument> AllProductResults { get; set; }

        public SearchResponse<CategoryProductHitDocument> FeaturedProductsResults { get; set; }

        public string AllProductsSearchQuery { get; set; }

        public string FeaturedProductsSearchQuery { get; set; }

        public long AllProductsElasticSearchTime { get; set; }

        public long AllProductsDecodingTime { get; set; }

        public long AllProductsRetrievalTime { get; set; }

        public long FeaturedProductsElasticSearchTime { get; set; }

        public long FeaturedProductsDecodingTime { get; set; }

        public long FeaturedProductsRetrievalTime { get; set; }

        public long TotalTime { get; set; }
    }
}
