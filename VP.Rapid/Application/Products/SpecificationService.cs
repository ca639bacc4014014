/*
 * Maps rows of rapid_specification to Specification objects for RapidRepository, which supplies
 * Retrieve and Count. The select has no task column, so a specification is tied to its staged row
 * only through ContentId and ItemType.
 */
using System.Collections.Generic;
using System.Data;
using VerticalPlatform.Core.Data;
using VP.Rapid.Domain.Products;

namespace VP.Rapid.Application.Products
{
    /// <summary>
    /// Reads the staged specifications (table rapid_specification).
    /// </summary>
    public class SpecificationService : RapidRepository<Specification>, ISpecificationService
    {
        protected override string Select
        {
            get { return "SELECT rapid_specification_id, content_id, item_type, specification_type_id, specification_value FROM rapid_specification"; }
        }

        /// <summary>
        /// Only Id, ContentId and ItemType have column entries; the specification type and value do
        /// not.
        /// </summary>
        protected override IDictionary<string, string> Columns { get; } = new Dictionary<string, string>
        {
            { "Id", "rapid_specification_id" },
            { "ContentId", "content_id" },
            { "ItemType", "item_type" }
        };

        /// <summary>
        /// ItemType stays a plain int holding the RapidSchemaItemType number: 1 for a product, 2
        /// for a model.
        /// </summary>
        protected override Specification Read(IDataRecord record)
        {
            return new Specification
            {
                Id = record.Get<int>("rapid_specification_id"),
                ContentId = record.Get<int>("content_id"),
                ItemType = record.Get<int>("item_type"),
                SpecificationTypeId = record.Get<int>("specification_type_id"),
                SpecificationValue = record.Get<string>("specification_value")
            };
        }
    }
}
