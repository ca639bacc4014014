using System;

namespace VerticalPlatform.Core.Web.Dto.Articles
{
    /// <summary>
    /// A resource (text, image, link ...) of an article section, as the section editor (ArticleEditorService) sends and gets it.
    /// Mono's script services make every resource of a section this type, whatever "__type" the JSON names: Text holds its HTML.
    /// </summary>
    [Serializable]
    public class Resource
    {
        public string Text { get; set; }

        public string CssClass { get; set; }
    }
}
