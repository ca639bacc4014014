using System;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.CompositeEntities
{
    /// <summary>
    /// A lead type (action) with its settings on a content (null: not set).
    /// </summary>
    [Serializable]
    public class ActionContentInformation
    {
        public Entities.Action Action { get; set; }

        public ActionContent ActionContent { get; set; }
    }
}
