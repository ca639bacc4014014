using System;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Data.CompositeEntities
{
    /// <summary>
    /// A model of a product with its specifications.
    /// </summary>
    [Serializable]
    public class ModelInformation
    {
        public Model Model { get; set; } = new Model();

        public SpecificationInformationCollection SpecificationsInformation { get; set; } = new SpecificationInformationCollection();
    }
}
