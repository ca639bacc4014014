using System;
using System.Collections.Generic;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.CompositeEntities
{
    /// <summary>
    /// An article as the review editor edits it: its rating custom properties, its other custom properties, its mapping
    /// sections (section title, text) and its associations.
    /// </summary>
    public class ArticleInformation
    {
        public ArticleInformation()
        {
            ArticleRatingReviewRatings = new ArticleCustomPropertyCollection();
            ArticleCustomProperties = new ArticleCustomPropertyCollection();
            ArticleMappingSectionResources = new List<Tuple<string, string>>();
            AssociatedContents = new ContentToContentCollection();
        }

        public Article Article { get; set; }

        public ArticleCustomPropertyCollection ArticleRatingReviewRatings { get; private set; }

        public ArticleCustomPropertyCollection ArticleCustomProperties { get; private set; }

        public List<Tuple<string, string>> ArticleMappingSectionResources { get; private set; }

        public ContentToContentCollection AssociatedContents { get; private set; }
    }
}
