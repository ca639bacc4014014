using System;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.CompositeEntities
{
    /// <summary>
    /// A website of a contact with its link and URL.
    /// </summary>
    [Serializable]
    public class WebsiteInformation
    {
        public Website Website { get; set; }

        public ContactWebsite ContactWebsite { get; set; }

        public Url Url { get; set; }
    }
}
