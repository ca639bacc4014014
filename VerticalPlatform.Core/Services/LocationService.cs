using System.Data;
using System.Transactions;
using VerticalPlatform.Core.Data;
using VerticalPlatform.Core.Data.Collections;
using VerticalPlatform.Core.Data.Entities;

namespace VerticalPlatform.Core.Services
{
    /// <summary>
    /// Countries, states, regions and the locations of content items.
    /// </summary>
    public class LocationService
    {
        private const string ContentLocationColumns =
            "SELECT content_location_id, site_id, content_type_id, content_id, location_type_id, location_id, exclude, enabled FROM content_location";

        /// <summary>
        /// The country, or null.
        /// </summary>
        public Country GetCountry(int countryId)
        {
            return DataAccess.QuerySingle(
                "SELECT country_id, country_name, culture_name FROM country WHERE country_id = @countryId",
                new { countryId },
                r => new Country { Id = r.Get<int>("country_id"), Name = r.Get<string>("country_name"), CultureName = r.Get<string>("culture_name") });
        }

        /// <summary>
        /// The state, or null.
        /// </summary>
        public State GetState(int stateId)
        {
            return DataAccess.QuerySingle(
                "SELECT state_id, country_id, state_name, enabled FROM state WHERE state_id = @stateId",
                new { stateId },
                r => new State { Id = r.Get<int>("state_id"), CountryId = r.Get<int>("country_id"), Name = r.Get<string>("state_name"), Enabled = r.Get<bool>("enabled") });
        }

        /// <summary>
        /// The region, or null.
        /// </summary>
        public Region GetRegionById(int regionId)
        {
            RegionCollection regions = QueryRegions("WHERE region_id = @regionId", new { regionId });
            return regions.Count > 0 ? regions[0] : null;
        }

        /// <summary>
        /// The site's regions by name.
        /// </summary>
        public RegionCollection GetAllRegionsForSite(int siteId)
        {
            return QueryRegions("WHERE site_id = @siteId ORDER BY region_name", new { siteId });
        }

        /// <summary>
        /// The content item's locations.
        /// </summary>
        public ContentLocationCollection GetContentLocations(ContentType contentType, int contentId)
        {
            ContentLocationCollection locations = new ContentLocationCollection();
            locations.AddRange(DataAccess.Query(
                ContentLocationColumns + " WHERE content_type_id = @contentType AND content_id = @contentId ORDER BY content_location_id",
                new { contentType = (int)contentType, contentId },
                ReadContentLocation));
            return locations;
        }

        /// <summary>
        /// Adds (Id 0) or updates the content location.
        /// </summary>
        public void SaveContentLocation(ContentLocation contentLocation)
        {
            object args = new
            {
                id = contentLocation.Id,
                siteId = contentLocation.SiteId,
                contentType = (int)contentLocation.ContentType,
                contentId = contentLocation.ContentId,
                locationType = (int)contentLocation.LocationType,
                locationId = contentLocation.LocationId,
                exclude = contentLocation.Exclude,
                enabled = contentLocation.Enabled
            };
            if (contentLocation.Id <= 0)
            {
                contentLocation.Id = (int)DataAccess.ExecuteScalar(
                    "INSERT INTO content_location (site_id, content_type_id, content_id, location_type_id, location_id, exclude, enabled) " +
                    "VALUES (@siteId, @contentType, @contentId, @locationType, @locationId, @exclude, @enabled) RETURNING content_location_id",
                    args);
            }
            else
            {
                DataAccess.Execute(
                    "UPDATE content_location SET location_type_id = @locationType, location_id = @locationId, exclude = @exclude, enabled = @enabled " +
                    "WHERE content_location_id = @id",
                    args);
            }
        }

        /// <summary>
        /// Saves the content item's changed locations (given to it) and deletes the deleted ones, in one transaction; either list may be null.
        /// </summary>
        public void SaveContentLocations(ContentType contentType, int contentId, ContentLocationCollection updatedLocations, ContentLocationCollection deletedLocations)
        {
            using (TransactionScope scope = new TransactionScope())
            {
                foreach (ContentLocation location in deletedLocations ?? new ContentLocationCollection())
                {
                    DeleteContentLocation(location.Id);
                }

                foreach (ContentLocation location in updatedLocations ?? new ContentLocationCollection())
                {
                    location.ContentType = contentType;
                    location.ContentId = contentId;
                    SaveContentLocation(location);
                }

                scope.Complete();
            }
        }

        public void DeleteContentLocation(int contentLocationId)
        {
            DataAccess.Execute("DELETE FROM content_location WHERE content_location_id = @contentLocationId", new { contentLocationId });
        }

        private static RegionCollection QueryRegions(string where, object args)
        {
            RegionCollection regions = new RegionCollection();
            regions.AddRange(DataAccess.Query(
                "SELECT region_id, site_id, region_name, region_type_id, enabled FROM region " + where,
                args,
                r => new Region
                {
                    Id = r.Get<int>("region_id"),
                    SiteId = r.Get<int>("site_id"),
                    Name = r.Get<string>("region_name"),
                    Type = (RegionType)r.Get<int>("region_type_id"),
                    Enabled = r.Get<bool>("enabled")
                }));
            return regions;
        }

        private static ContentLocation ReadContentLocation(IDataRecord record)
        {
            return new ContentLocation
            {
                Id = record.Get<int>("content_location_id"),
                SiteId = record.Get<int>("site_id"),
                ContentType = (ContentType)record.Get<int>("content_type_id"),
                ContentId = record.Get<int>("content_id"),
                LocationType = (LocationType)record.Get<int>("location_type_id"),
                LocationId = record.Get<int>("location_id"),
                Exclude = record.Get<bool>("exclude"),
                Enabled = record.Get<bool>("enabled")
            };
        }
    }
}
