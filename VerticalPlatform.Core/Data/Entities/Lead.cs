using System;

namespace VerticalPlatform.Core.Data.Entities
{
    /// <summary>
    /// A lead that a public user sent for a vendor (table lead): on a lead type (ActionId), about a product or not, by a public
    /// user; the public sites make them.
    /// </summary>
    public class Lead
    {
        public int Id { get; set; }

        public int SiteId { get; set; }

        public int ActionId { get; set; }

        public int VendorId { get; set; }

        public int? ProductId { get; set; }

        public int? PublicUserId { get; set; }

        public LeadStatus LeadStatus { get; set; }

        public DateTime Created { get; set; }

        /// <summary>
        /// The product that the lead is about (0: none): ProductId under the name that the vendor analytics group the leads by.
        /// </summary>
        public int ContentId
        {
            get { return this.ProductId ?? 0; }
            set { this.ProductId = value; }
        }
    }
}
