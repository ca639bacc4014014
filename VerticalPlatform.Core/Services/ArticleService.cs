using System;
using System.Data;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Services
{
    /// <summary>
    /// Articles, their types with the types' parameters, and the custom properties of a site's articles.
    /// </summary>
    public class ArticleService
    {
        private const string ArticleTypeColumns = "SELECT article_type_id, site_id, article_type, enabled FROM article_type";

        private const string CustomPropertyColumns = "SELECT custom_property_id, site_id, property_name, property_data_type, is_nullable, enabled FROM custom_property";

        #region Article types

        public ArticleTypeCollection GetArticleTypes(int siteId)
        {
            ArticleTypeCollection articleTypes = new ArticleTypeCollection();
            articleTypes.AddRange(DataAccess.Query(ArticleTypeColumns + " WHERE site_id = @siteId ORDER BY article_type", new { siteId }, ReadArticleType));
            return articleTypes;
        }

        public ArticleType GetArticleType(int articleTypeId)
        {
            return DataAccess.QuerySingle(ArticleTypeColumns + " WHERE article_type_id = @articleTypeId", new { articleTypeId }, ReadArticleType);
        }

        /// <summary>
        /// The article type's parameter of the type (a ParameterType value), or null.
        /// </summary>
        public ArticleTypeParameter GetArticleTypeParameter(int articleTypeId, int parameterTypeId)
        {
            return DataAccess.QuerySingle(
                "SELECT article_type_parameter_id, article_type_id, parameter_type_id, parameter_value FROM article_type_parameter " +
                "WHERE article_type_id = @articleTypeId AND parameter_type_id = @parameterTypeId",
                new { articleTypeId, parameterTypeId },
                r => new ArticleTypeParameter
                {
                    Id = r.Get<int>("article_type_parameter_id"),
                    ArticleTypeId = r.Get<int>("article_type_id"),
                    ParameterType = (ParameterType)r.Get<int>("parameter_type_id"),
                    Value = r.Get<string>("parameter_value")
                });
        }

        #endregion

        #region Custom properties

        public CustomPropertyCollection GetCustomProperties(int siteId)
        {
            CustomPropertyCollection properties = new CustomPropertyCollection();
            properties.AddRange(DataAccess.Query(CustomPropertyColumns + " WHERE site_id = @siteId ORDER BY property_name", new { siteId }, ReadCustomProperty));
            return properties;
        }

        public CustomProperty GetCustomProperty(int customPropertyId)
        {
            return DataAccess.QuerySingle(CustomPropertyColumns + " WHERE custom_property_id = @customPropertyId", new { customPropertyId }, ReadCustomProperty);
        }

        /// <summary>
        /// Saves the property; false (and nothing saved) when another property of the site has its name.
        /// </summary>
        public bool SaveCustomProperty(CustomProperty customProperty)
        {
            try
            {
                if (customProperty.Id > 0)
                {
                    DataAccess.Execute(
                        "UPDATE custom_property SET property_name = @PropertyName, enabled = @Enabled WHERE custom_property_id = @Id", customProperty);
                }
                else
                {
                    customProperty.Id = (int)DataAccess.ExecuteScalar(
                        "INSERT INTO custom_property (site_id, property_name, property_data_type, is_nullable, enabled) " +
                        "VALUES (@SiteId, @PropertyName, @PropertyDataType, @IsNullable, @Enabled) RETURNING custom_property_id",
                        customProperty);
                }
            }
            catch (Data.ConstraintException)
            {
                return false;
            }

            return true;
        }

        public void DeleteCustomProperty(int customPropertyId)
        {
            DataAccess.Execute("DELETE FROM custom_property WHERE custom_property_id = @customPropertyId", new { customPropertyId });
        }

        #endregion

        private static Article ReadArticle(IDataRecord record)
        {
            return new Article
            {
                Id = record.Get<int>("article_id"),
                SiteId = record.Get<int>("site_id"),
                ArticleTypeId = record.Get<int>("article_type_id"),
                Title = record.Get<string>("article_title"),
                IsArticleTemplate = record.Get<bool>("is_article_template"),
                Enabled = record.Get<bool>("enabled")
            };
        }

        private static ArticleType ReadArticleType(IDataRecord record)
        {
            return new ArticleType
            {
                Id = record.Get<int>("article_type_id"),
                SiteId = record.Get<int>("site_id"),
                ArticleTypeName = record.Get<string>("article_type"),
                Enabled = record.Get<bool>("enabled")
            };
        }

        private static CustomProperty ReadCustomProperty(IDataRecord record)
        {
            return new CustomProperty
            {
                Id = record.Get<int>("custom_property_id"),
                SiteId = record.Get<int>("site_id"),
                PropertyName = record.Get<string>("property_name"),
                PropertyDataType = record.Get<string>("property_data_type"),
                IsNullable = record.Get<bool>("is_nullable"),
                Enabled = record.Get<bool>("enabled")
            };
        }

        /// <summary>
        /// The site's articles of the type: its templates, or the articles that are not templates.
        /// </summary>
        public ArticleCollection GetArticles(int siteId, int articleTypeId, bool isArticleTemplate)
        {
            ArticleCollection articles = new ArticleCollection();
            articles.AddRange(DataAccess.Query(
                "SELECT article_id, site_id, article_type_id, article_title, is_article_template, enabled FROM article " +
                "WHERE site_id = @siteId AND article_type_id = @articleTypeId AND is_article_template = @isArticleTemplate ORDER BY article_id",
                new { siteId, articleTypeId, isArticleTemplate },
                ReadArticle));
            return articles;
        }

        /// <summary>
        /// Copies the article as a template of the article type; returns the copy.
        /// </summary>
        public Article CloneArticle(int articleId, int articleTypeId)
        {
            return DataAccess.QuerySingle(
                "INSERT INTO article (site_id, article_type_id, article_title, is_article_template, enabled) " +
                "SELECT site_id, @articleTypeId, article_title, TRUE, enabled FROM article WHERE article_id = @articleId " +
                "RETURNING article_id, site_id, article_type_id, article_title, is_article_template, enabled",
                new { articleId, articleTypeId },
                ReadArticle);
        }

        /// <summary>
        /// The article, or null.
        /// </summary>
        public Article GetArticle(int articleId)
        {
            return DataAccess.QuerySingle(
                "SELECT article_id, site_id, article_type_id, article_title, is_article_template, enabled FROM article WHERE article_id = @articleId",
                new { articleId },
                ReadArticle);
        }
    }
}
