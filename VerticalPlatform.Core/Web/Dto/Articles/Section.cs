using System;
using System.Collections.Generic;

namespace VerticalPlatform.Core.Web.Dto.Articles
{
    /// <summary>
    /// A section of an article as the section editor edits it: a title and its resources in order.
    /// </summary>
    [Serializable]
    public class Section
    {
        public Section()
        {
            Resources = new List<Resource>();
        }

        public int Id { get; set; }

        public string Title { get; set; }

        public List<Resource> Resources { get; set; }
    }
}
