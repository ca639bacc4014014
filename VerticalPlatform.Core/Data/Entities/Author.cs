/*
 * Holds one author row as settable properties. The only computed member is FullName, built from
 * the two name parts.
 */
using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// An author of a site's articles (table author).
    /// </summary>
    [Serializable]
    public class Author
    {
        public int Id { get; set; }

        public int SiteId { get; set; }

        public string Title { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string Organization { get; set; }

        public string Position { get; set; }

        public string Department { get; set; }

        public string ProfileHtml { get; set; }

        public string Email { get; set; }

        public int? CountryId { get; set; }

        public string Degree { get; set; }

        public string SpeakerTitle { get; set; }

        public AuthorType AuthorType { get; set; }

        public bool HasImage { get; set; }

        public bool Enabled { get; set; }

        /// <summary>
        /// Read-only and derived on each call. "First" and a null LastName give "First", since Trim
        /// drops the trailing space. Two nulls give an empty string, never null.
        /// </summary>
        public string FullName
        {
            get { return (FirstName + " " + LastName).Trim(); }
        }
    }
}
