using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Entities;
using VerticalPlatform.Elastic.Core.Data.CompositeEntities;
using VerticalPlatform.Elastic.Core.QueryBuilders.Document;
using VerticalPlatform.Elastic.Core.QueryBuilders.Parameter;

namespace VerticalPlatform.Core.Services
{
    /// <summary>
    /// The category searches of the site's index (named by Site.Code). No Elasticsearch server can be had here: the results
    /// are computed from the PostgreSQL tables that the index is built from (product, product_to_category, product_vendor,
    /// vendor, product_specification, product_search_option, search_option). A product's natural score is the weight of the
    /// search text's words that it matches (each field weighs as the site's search relevance list says, content_relevancy;
    /// else name 3, catalog number 2, a vendor, a specification value or a search option 1;
    /// a search aspect limits the match to its contents), or 1 without a text; its final score is
    /// natural score * (1 + rank weight + 0.01 * completeness * completeness multiplier + 0.01 * business value * business value
    /// multiplier), where the rank weight is half the product's rank (Standard 0, Featured 1, Premier 2).
    /// </summary>
    public class ElasticsearchService
    {
        private const double RankWeightPerRank = 0.5;

        /// <summary>
        /// Fills the result's product hits: the page (From, Size) of the category's products that match, best first.
        /// </summary>
        public AdminCategorySearchInformation GetAdminCategorySearchInfo(CategorySearchInformation searchInformation, AdminCategorySearchInformation result)
        {
            Search search = new Search(searchInformation, false);
            result.AllProductResults = Run(search, searchInformation.From, searchInformation.Size, null, out long searchTime, out long decodingTime, out long retrievalTime);
            result.AllProductsSearchQuery = search.Describe();
            result.AllProductsElasticSearchTime = searchTime;
            result.AllProductsDecodingTime = decodingTime;
            result.AllProductsRetrievalTime = retrievalTime;
            return result;
        }

        /// <summary>
        /// Fills the result's featured hits: the category's matching products ranked above standard whose score reaches MinScore.
        /// </summary>
        public AdminCategorySearchInformation GetAdminCategorySearchFeaturedInfo(CategorySearchFeaturedProductInformation searchInformation, AdminCategorySearchInformation result)
        {
            Search search = new Search(searchInformation, true);
            result.FeaturedProductsResults = Run(search, searchInformation.From, searchInformation.Size, null, out long searchTime, out long decodingTime, out long retrievalTime);
            result.FeaturedProductsSearchQuery = search.Describe();
            result.FeaturedProductsElasticSearchTime = searchTime;
            result.FeaturedProductsDecodingTime = decodingTime;
            result.FeaturedProductsRetrievalTime = retrievalTime;
            return result;
        }

        /// <summary>
        /// The vendors (manufacturers) of the category's matching products, best product first, at most the count.
        /// </summary>
        public VendorSearchResponse SearchCompressedVendors(CategorySearchInformation searchInformation, int count)
        {
            VendorSearchResponse response = new VendorSearchResponse();
            response.Aggregations.Vendors.Buckets.AddRange(VendorBuckets(new Search(searchInformation, false), count));
            return response;
        }

        /// <summary>
        /// The vendors of the category's matching featured products, best product first, at most the count.
        /// </summary>
        public List<TermBucket> SearchFeaturedCompressedVendors(CategorySearchFeaturedProductInformation searchInformation, int count)
        {
            return VendorBuckets(new Search(searchInformation, true), count);
        }

        /// <summary>
        /// Fills the result's product hits with the best Size products of each vendor, the vendors in their order.
        /// </summary>
        public AdminCategorySearchInformation GetAdminVendorCompressedCategorySearchInfo(CategorySearchInformation searchInformation, AdminCategorySearchInformation result, List<int> vendorIds)
        {
            Search search = new Search(searchInformation, false);
            result.AllProductResults = Run(search, 0, searchInformation.Size, vendorIds, out long searchTime, out long decodingTime, out long retrievalTime);
            result.AllProductsSearchQuery = search.Describe();
            result.AllProductsElasticSearchTime = searchTime;
            result.AllProductsDecodingTime = decodingTime;
            result.AllProductsRetrievalTime = retrievalTime;
            return result;
        }

        /// <summary>
        /// Fills the result's featured hits with the best Size featured products of each vendor, the vendors in their order.
        /// </summary>
        public AdminCategorySearchInformation GetAdminVendorCompressedCategorySearchFeaturedInfo(CategorySearchFeaturedProductInformation searchInformation, AdminCategorySearchInformation result, List<int> vendorIds)
        {
            Search search = new Search(searchInformation, true);
            result.FeaturedProductsResults = Run(search, 0, searchInformation.Size, vendorIds, out long searchTime, out long decodingTime, out long retrievalTime);
            result.FeaturedProductsSearchQuery = search.Describe();
            result.FeaturedProductsElasticSearchTime = searchTime;
            result.FeaturedProductsDecodingTime = decodingTime;
            result.FeaturedProductsRetrievalTime = retrievalTime;
            return result;
        }

        /// <summary>
        /// Runs the search: one page (from, size) of the matching products by score, or, for vendorIds, the best size products of
        /// each of those vendors in their order; then reads the products' vendors.
        /// </summary>
        private static SearchResponse<CategoryProductHitDocument> Run(Search search, int from, int size, List<int> vendorIds, out long searchTime, out long decodingTime, out long retrievalTime)
        {
            Stopwatch watch = Stopwatch.StartNew();
            string sql = "SELECT *, count(*) OVER () AS total_count FROM (" + search.Sql + ") AS s";
            if (vendorIds == null)
            {
                sql += " ORDER BY score DESC, product_name, product_id OFFSET @from LIMIT @size";
            }
            else
            {
                sql = "SELECT * FROM (SELECT s.*, count(*) OVER () AS total_count, row_number() OVER (PARTITION BY manufacturer_id ORDER BY score DESC, product_name, product_id) AS n " +
                    "FROM (" + search.Sql + ") AS s WHERE manufacturer_id = ANY (@vendorIds)) AS v WHERE n <= @size " +
                    "ORDER BY array_position(@vendorIds, manufacturer_id), score DESC, product_name, product_id";
            }

            List<object[]> rows = DataAccess.Query(sql, search.Arguments(from, size, vendorIds), r => Enumerable.Range(0, r.FieldCount).Select(r.GetValue).ToArray());
            searchTime = watch.ElapsedMilliseconds;

            watch.Restart();
            SearchResponse<CategoryProductHitDocument> response = new SearchResponse<CategoryProductHitDocument>();
            foreach (object[] row in rows)
            {
                CategoryProductHitDocument hit = new CategoryProductHitDocument
                {
                    Score = Convert.ToDouble(row[9], CultureInfo.InvariantCulture),
                    Fields = new CategoryProductDocument
                    {
                        ContentId = (int)row[0],
                        Name = row[1] as string,
                        Catalog = row[2] as string,
                        Completeness = (int)row[3],
                        BusinessValue = (int)row[4],
                        Rank = (int)row[5],
                        RankWeight = (int)row[5] * RankWeightPerRank,
                        SearchRank = (int)row[6],
                        ManufacturerId = (int)row[7]
                    }
                };
                response.Hits.Hits.Add(hit);
                response.Hits.Total = Convert.ToInt64(row[10], CultureInfo.InvariantCulture);
            }

            decodingTime = watch.ElapsedMilliseconds;

            watch.Restart();
            Dictionary<int, CategoryProductDocument> products = response.Hits.Hits.ToDictionary(h => h.Fields.ContentId, h => h.Fields);
            foreach (var vendor in DataAccess.Query(
                "SELECT pv.product_id, v.vendor_id, v.vendor_name FROM (SELECT product_id, manufacturer_id AS vendor_id FROM product WHERE product_id = ANY (@ids) " +
                "AND manufacturer_id IS NOT NULL UNION SELECT product_id, vendor_id FROM product_vendor WHERE product_id = ANY (@ids) AND enabled) AS pv " +
                "JOIN vendor v ON v.vendor_id = pv.vendor_id ORDER BY pv.product_id, v.vendor_name",
                new { ids = products.Keys.ToArray() },
                r => new { ProductId = r.Get<int>("product_id"), Document = new ProductVendorDocument { Id = r.Get<int>("vendor_id"), Name = r.Get<string>("vendor_name") } }))
            {
                products[vendor.ProductId].Vendors.Add(vendor.Document);
            }

            retrievalTime = watch.ElapsedMilliseconds;
            return response;
        }

        private static List<TermBucket> VendorBuckets(Search search, int count)
        {
            return DataAccess.Query(
                "SELECT manufacturer_id, count(*) AS doc_count, max(score) AS max_score FROM (" + search.Sql + ") AS s WHERE manufacturer_id <> 0 " +
                "GROUP BY manufacturer_id ORDER BY max(score) DESC, manufacturer_id LIMIT @size",
                search.Arguments(0, count, null),
                r => new TermBucket
                {
                    Term = r.Get<int>("manufacturer_id"),
                    DocCount = r.Get<long>("doc_count"),
                    MaxScore = Convert.ToDouble(r["max_score"], CultureInfo.InvariantCulture)
                });
        }

        /// <summary>
        /// The SQL of a category search (product_id, product_name, catalog_number, completeness, business_value, rank,
        /// search_rank, manufacturer_id, natural_score, score) and its arguments.
        /// </summary>
        private sealed class Search
        {
            private const string Like = " ILIKE '%' || t.term || '%'";

            private readonly CategorySearchInformation _information;
            private readonly bool _featured;
            private readonly string[] _terms;
            private readonly int[] _aspectSpecificationTypeIds;
            private readonly int[] _aspectSearchGroupIds;
            private readonly string[] _aspectProperties;

            public Search(CategorySearchInformation information, bool featured)
            {
                _information = information;
                _featured = featured;
                _terms = (information.SearchText ?? string.Empty).Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
                _aspectSpecificationTypeIds = AspectIds(ContentType.Product_Specifications);
                _aspectSearchGroupIds = AspectIds(ContentType.Product_Search_Groups);
                _aspectProperties = information.AspectContents.Where(c => c.ContentType == ContentType.Product_Properties)
                    .Select(c => ((ProductSearchField)c.ContentId).ToString()).ToArray();
            }

            public string Sql
            {
                get
                {
                    string naturalScore = _terms.Length == 0 ? "1.0" : "(SELECT coalesce(sum(" + TermScore() + "), 0) FROM unnest(@terms) AS t (term))";
                    return
                        "SELECT product_id, product_name, catalog_number, completeness, business_value, rank, search_rank, manufacturer_id, natural_score, " +
                        "natural_score * (1 + rank * " + RankWeightPerRank.ToString(CultureInfo.InvariantCulture) + " + 0.01 * completeness * @completenessMultiplier " +
                        "+ 0.01 * business_value * @businessValueMultiplier) AS score FROM (SELECT p.product_id, p.product_name, p.catalog_number, p.completeness, " +
                        "p.business_value, p.rank, p.search_rank, coalesce(p.manufacturer_id, 0) AS manufacturer_id, " + naturalScore + "::float8 AS natural_score " +
                        "FROM product p JOIN product_to_category pc ON pc.product_id = p.product_id AND pc.enabled WHERE pc.category_id = @categoryId AND p.enabled " +
                        "AND NOT EXISTS (SELECT 1 FROM unnest(@optionIds) AS o (id) WHERE NOT EXISTS (SELECT 1 FROM product_search_option pso " +
                        "WHERE pso.product_id = p.product_id AND pso.search_option_id = o.id)) " +
                        "AND (cardinality(@vendorFilter) = 0 OR p.manufacturer_id = ANY (@vendorFilter) OR EXISTS (SELECT 1 FROM product_vendor pv " +
                        "WHERE pv.product_id = p.product_id AND pv.enabled AND pv.vendor_id = ANY (@vendorFilter)))" +
                        (_featured ? " AND p.rank > 0" : string.Empty) + ") AS m WHERE natural_score > 0" +
                        (_featured ? " AND natural_score * (1 + rank * " + RankWeightPerRank.ToString(CultureInfo.InvariantCulture) +
                            " + 0.01 * completeness * @completenessMultiplier + 0.01 * business_value * @businessValueMultiplier) >= @minScore" : string.Empty);
                }
            }

            public object Arguments(int from, int size, List<int> vendorIds)
            {
                CategorySearchFeaturedProductInformation featured = _information as CategorySearchFeaturedProductInformation;
                return new
                {
                    categoryId = _information.Category == null ? 0 : _information.Category.Id,
                    terms = _terms,
                    optionIds = _information.SearchOptions.Where(o => o != null).Select(o => o.Id).ToArray(),
                    vendorFilter = VerticalPlatform.Core.Helpers.StringHelper.GetIntegerListFromCommaSeparatedList(_information.FilterVendorIds).ToArray(),
                    aspectSpecificationTypeIds = _aspectSpecificationTypeIds,
                    aspectSearchGroupIds = _aspectSearchGroupIds,
                    aspectProperties = _aspectProperties,
                    completenessMultiplier = _information.CompletenessMultiplier,
                    businessValueMultiplier = _information.BusinessValueMultiplier,
                    minScore = featured == null ? 0.0 : featured.MinScore,
                    from,
                    size,
                    vendorIds = (vendorIds ?? new List<int>()).ToArray()
                };
            }

            /// <summary>
            /// The search as the simulator shows it: the index, what it matches and how it scores.
            /// </summary>
            public string Describe()
            {
                CategorySearchFeaturedProductInformation featured = _information as CategorySearchFeaturedProductInformation;
                StringBuilder text = new StringBuilder();
                text.AppendLine("index: " + _information.Index);
                text.AppendLine("category: " + (_information.Category == null ? string.Empty : _information.Category.Id.ToString(CultureInfo.InvariantCulture)));
                text.AppendLine("text: " + string.Join(" ", _terms));
                text.AppendLine("aspect: specification types [" + string.Join(",", _aspectSpecificationTypeIds) + "], search groups [" +
                    string.Join(",", _aspectSearchGroupIds) + "], properties [" + string.Join(",", _aspectProperties) + "]");
                text.AppendLine("options: [" + string.Join(",", _information.SearchOptions.Where(o => o != null).Select(o => o.Id)) + "], vendors: [" + _information.FilterVendorIds + "]");
                text.AppendLine("multipliers: completeness " + _information.CompletenessMultiplier.ToString(CultureInfo.InvariantCulture) + ", business value " +
                    _information.BusinessValueMultiplier.ToString(CultureInfo.InvariantCulture) + (featured == null ? string.Empty : ", featured min score " +
                    featured.MinScore.ToString(CultureInfo.InvariantCulture)));
                text.Append(this.Sql);
                return text.ToString();
            }

            /// <summary>
            /// The score of the product for a word t.term: the weights of the fields that hold it (the site's search relevance list, else name 3,
            /// catalog number 2, the others 1), or of the aspect's contents.
            /// </summary>
            private string TermScore()
            {
                string specificationValues = "EXISTS (SELECT 1 FROM product_specification ps JOIN specification_type st ON st.specification_type_id = ps.specification_type_id " +
                    "WHERE ps.product_id = p.product_id AND ps.specification_value" + Like;
                string optionNames = "EXISTS (SELECT 1 FROM product_search_option pso JOIN search_option so ON so.search_option_id = pso.search_option_id " +
                    "WHERE pso.product_id = p.product_id AND so.search_option_name" + Like;
                string vendorNames = "EXISTS (SELECT 1 FROM vendor v WHERE v.vendor_name" + Like + " AND (v.vendor_id = p.manufacturer_id OR v.vendor_id IN " +
                    "(SELECT vendor_id FROM product_vendor WHERE product_id = p.product_id AND enabled)))";
                if (_aspectSpecificationTypeIds.Length + _aspectSearchGroupIds.Length + _aspectProperties.Length > 0)
                {
                    return "(CASE WHEN " + specificationValues + " AND (st.specification_type_id = ANY (@aspectSpecificationTypeIds) OR st.spec_type = ANY (@aspectProperties))) THEN 1 ELSE 0 END " +
                        "+ CASE WHEN " + optionNames + " AND so.search_group_id = ANY (@aspectSearchGroupIds)) THEN 1 ELSE 0 END " +
                        "+ CASE WHEN 'Brand' = ANY (@aspectProperties) AND " + vendorNames + " THEN 1 ELSE 0 END)";
                }

                return "(CASE WHEN p.product_name" + Like + " THEN " + Relevancy("'name'", 3) + " ELSE 0 END + CASE WHEN p.catalog_number" + Like + " THEN " +
                    Relevancy("'catalog'", 2) + " ELSE 0 END + CASE WHEN " + vendorNames + " THEN " + Relevancy("'vendor_name'", 1) + " ELSE 0 END " +
                    "+ coalesce((SELECT max(coalesce(r.relevancy_score, 1)) FROM product_specification ps LEFT JOIN content_relevancy r ON r.site_id = p.site_id " +
                    "AND r.content_type_id = " + (int)ContentType.Specification + " AND r.content_property_id = ps.specification_type_id AND r.enabled WHERE ps.product_id = p.product_id " +
                    "AND ps.specification_value" + Like + "), 0) " +
                    "+ coalesce((SELECT max(coalesce(r.relevancy_score, 1)) FROM product_search_option pso JOIN search_option so ON so.search_option_id = pso.search_option_id " +
                    "LEFT JOIN content_relevancy r ON r.site_id = p.site_id AND r.content_type_id = " + (int)ContentType.SearchGroup + " AND r.content_property_id = so.search_group_id AND r.enabled " +
                    "WHERE pso.product_id = p.product_id AND so.search_option_name" + Like + "), 0))";
            }

            /// <summary>
            /// The weight of a product column (by its name in the search relevance list) on the product's site, or the default.
            /// </summary>
            private static string Relevancy(string propertyName, int defaultScore)
            {
                return "coalesce((SELECT relevancy_score FROM content_relevancy WHERE site_id = p.site_id AND content_type_id = " + (int)ContentType.Product + " AND content_property_name = " +
                    propertyName + " AND enabled), " + defaultScore.ToString(CultureInfo.InvariantCulture) + ")";
            }

            private int[] AspectIds(ContentType contentType)
            {
                return _information.AspectContents.Where(c => c.ContentType == contentType).Select(c => c.ContentId).ToArray();
            }
        }
    }
}
