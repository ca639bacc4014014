using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A model of a product (table model).
    /// </summary>
    [Serializable]
    public class Model
    {
        public int Id { get; set; }

        public int ProductId { get; set; }

        public string Name { get; set; }

        public string CatalogNumber { get; set; }

        public int DisplayOrder { get; set; }

        public bool Enabled { get; set; }
    }
}
