/*
 * Reads and saves a site's advertisement types and the slots of each type through DataAccess, with
 * the SQL written inline. The two column constants are the shared SELECT heads: each query appends
 * its own WHERE and ORDER BY clause and maps the rows with ReadType or ReadSlot, which read the
 * columns by name. Each save method picks UPDATE or INSERT from the entity's Id. On insert it
 * writes the new key back onto the entity, so the caller holds the saved Id afterwards.
 */
using System.Data;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Services
{
    /// <summary>
    /// Advertisement types of a site and the vendors' advertisement slots of each type.
    /// </summary>
    public class AdvertisementService
    {
        /// <summary>
        /// Each query appends a clause that begins with a space. Any column that ReadType reads
        /// must stay in this list, since the reader looks columns up by name.
        /// </summary>
        private const string TypeColumns = "SELECT advertisement_type_id, site_id, advertisement_type_name, width, height, enabled FROM advertisement_type";

        /// <summary>
        /// The slot counterpart of TypeColumns, kept in step with the columns that ReadSlot reads.
        /// </summary>
        private const string SlotColumns =
            "SELECT advertisement_slot_id, advertisement_type_id, vendor_id, url_id, description, start_date, end_date, impression_target, enabled FROM advertisement_slot";

        #region Types

        public AdvertisementTypeCollection GetAdvertisementTypeList(int siteId)
        {
            AdvertisementTypeCollection types = new AdvertisementTypeCollection();
            // Types come back sorted by name.
            types.AddRange(DataAccess.Query(TypeColumns + " WHERE site_id = @siteId ORDER BY advertisement_type_name", new { siteId }, ReadType));
            return types;
        }

        /// <summary>
        /// The type, or null.
        /// </summary>
        public AdvertisementType GetAdvertisementType(int advertisementTypeId)
        {
            return DataAccess.QuerySingle(TypeColumns + " WHERE advertisement_type_id = @advertisementTypeId", new { advertisementTypeId }, ReadType);
        }

        /// <summary>
        /// Adds (Id 0) or updates the type.
        /// </summary>
        public void SaveAdvertisementType(AdvertisementType advertisementType)
        {
            // One parameter object serves both statements, so it carries every name that either
            // statement uses: the UPDATE ignores siteId and the INSERT ignores id.
            var args = new
            {
                id = advertisementType.Id,
                siteId = advertisementType.SiteId,
                name = advertisementType.AdvertisementTypeName,
                width = advertisementType.Width,
                height = advertisementType.Height,
                enabled = advertisementType.Enabled
            };
            // An Id of zero or below inserts a new row. The UPDATE leaves site_id alone, so a type
            // stays on the site it was created for. An Id that matches no row updates nothing and
            // leaves the entity unchanged.
            if (advertisementType.Id > 0)
            {
                DataAccess.Execute(
                    "UPDATE advertisement_type SET advertisement_type_name = @name, width = @width, height = @height, enabled = @enabled WHERE advertisement_type_id = @id",
                    args);
            }
            else
            {
                // RETURNING makes the INSERT yield the generated key as its scalar result, which
                // is cast to int and stored on the entity.
                advertisementType.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO advertisement_type (site_id, advertisement_type_name, width, height, enabled) VALUES (@siteId, @name, @width, @height, @enabled) " +
                    "RETURNING advertisement_type_id",
                    args);
            }
        }

        #endregion

        #region Slots

        public AdvertisementSlotCollection GetAdvertisementSlotByAdvertisementType(int advertisementTypeId)
        {
            AdvertisementSlotCollection slots = new AdvertisementSlotCollection();
            // Ordered by start date, with the slot id breaking ties so that slots with the same
            // start keep a fixed order.
            slots.AddRange(DataAccess.Query(SlotColumns + " WHERE advertisement_type_id = @advertisementTypeId ORDER BY start_date, advertisement_slot_id", new { advertisementTypeId }, ReadSlot));
            return slots;
        }

        /// <summary>
        /// The slot, or null.
        /// </summary>
        public AdvertisementSlot GetAdvertisementSlot(int advertisementSlotId)
        {
            return DataAccess.QuerySingle(SlotColumns + " WHERE advertisement_slot_id = @advertisementSlotId", new { advertisementSlotId }, ReadSlot);
        }

        /// <summary>
        /// Adds (Id 0) or updates the slot.
        /// </summary>
        public void SaveAdvertisementSlot(AdvertisementSlot advertisementSlot)
        {
            var args = new
            {
                id = advertisementSlot.Id,
                typeId = advertisementSlot.AdvertisementTypeId,
                vendorId = advertisementSlot.VendorId,
                urlId = advertisementSlot.UrlId,
                description = advertisementSlot.Description,
                startDate = advertisementSlot.StartDate,
                endDate = advertisementSlot.EndDate,
                impressionTarget = advertisementSlot.ImpressionTarget,
                enabled = advertisementSlot.Enabled
            };
            // Unlike the type update, the slot UPDATE also rewrites advertisement_type_id, so
            // saving can move a slot to another type.
            if (advertisementSlot.Id > 0)
            {
                DataAccess.Execute(
                    "UPDATE advertisement_slot SET advertisement_type_id = @typeId, vendor_id = @vendorId, url_id = @urlId, description = @description, " +
                    "start_date = @startDate, end_date = @endDate, impression_target = @impressionTarget, enabled = @enabled WHERE advertisement_slot_id = @id",
                    args);
            }
            else
            {
                // The new key is written back as it is for types, e.g. a slot saved with Id 0 gets
                // the id that the database assigned.
                advertisementSlot.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO advertisement_slot (advertisement_type_id, vendor_id, url_id, description, start_date, end_date, impression_target, enabled) " +
                    "VALUES (@typeId, @vendorId, @urlId, @description, @startDate, @endDate, @impressionTarget, @enabled) RETURNING advertisement_slot_id",
                    args);
            }
        }

        public void DeleteAdSlot(int advertisementSlotId)
        {
            // An id that matches no row deletes nothing.
            DataAccess.Execute("DELETE FROM advertisement_slot WHERE advertisement_slot_id = @advertisementSlotId", new { advertisementSlotId });
        }

        #endregion

        #region Readers

        private static AdvertisementType ReadType(IDataRecord record)
        {
            return new AdvertisementType
            {
                Id = record.Get<int>("advertisement_type_id"),
                SiteId = record.Get<int>("site_id"),
                AdvertisementTypeName = record.Get<string>("advertisement_type_name"),
                Width = record.Get<int>("width"),
                Height = record.Get<int>("height"),
                Enabled = record.Get<bool>("enabled")
            };
        }

        /// <summary>
        /// end_date and impression_target are read as nullable, so those columns may hold NULL; the
        /// other columns are read as plain values.
        /// </summary>
        private static AdvertisementSlot ReadSlot(IDataRecord record)
        {
            return new AdvertisementSlot
            {
                Id = record.Get<int>("advertisement_slot_id"),
                AdvertisementTypeId = record.Get<int>("advertisement_type_id"),
                VendorId = record.Get<int>("vendor_id"),
                UrlId = record.Get<int>("url_id"),
                Description = record.Get<string>("description"),
                StartDate = record.Get<System.DateTime>("start_date"),
                EndDate = record.Get<System.DateTime?>("end_date"),
                ImpressionTarget = record.Get<int?>("impression_target"),
                Enabled = record.Get<bool>("enabled")
            };
        }

        #endregion
    }
}
