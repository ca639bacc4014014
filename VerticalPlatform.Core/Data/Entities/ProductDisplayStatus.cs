using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A rank and search rank that a product takes between two dates (table product_display_status).
    /// </summary>
    [Serializable]
    public class ProductDisplayStatus
    {
        public int Id { get; set; }

        public int ProductId { get; set; }

        public Rank? NewRank { get; set; }

        public double SearchRank { get; set; }

        public DateTime? StartDate { get; set; }

        public DateTime? EndDate { get; set; }

        public bool Enabled { get; set; }
    }
}
